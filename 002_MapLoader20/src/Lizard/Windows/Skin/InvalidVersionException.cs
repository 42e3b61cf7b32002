/*
 * Carries the file's actual schema version and the expected one, both kept exactly as given and
 * also formatted into the exception message.
 */
using System;

namespace Lizard.Windows.Skin
{
	public class InvalidVersionException : Exception
	{
		private string _actualVersion;
		private string _expectedVersion;

		public InvalidVersionException(string actualVersion, string expectedVersion) 
			: base(String.Format("Invalid schema version for form skin file. File version is {0} and expecting version {1}.", actualVersion, expectedVersion))
		{
			_actualVersion = actualVersion;
			_expectedVersion = expectedVersion;
		}

		public string ActualVersion
		{
			get { return _actualVersion; }
		}

		public string ExpectedVersion
		{
			get { return _expectedVersion; }
		}
	}
}
