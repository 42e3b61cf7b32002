using NUnit.Framework;
using LanleFen;

namespace MapLoader.Tests
{
	[TestFixture]
	public class AppHelpersTest
	{
		[Test]
		public void GetFileName()
		{
			Assert.AreEqual(AppHelpers.GetFileName("path/filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("path/"), "");
			Assert.AreEqual(AppHelpers.GetFileName("path\\filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("path\\"), "");
			
			Assert.AreEqual(AppHelpers.GetFileName("/path/filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("/path/"), "");
			Assert.AreEqual(AppHelpers.GetFileName("\\path\\filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("\\path\\"), "");

			Assert.AreEqual(AppHelpers.GetFileName("path/path/filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("path/path/"), "");
			Assert.AreEqual(AppHelpers.GetFileName("path\\path\\filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("path\\path\\"), "");

			Assert.AreEqual(AppHelpers.GetFileName("/filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("/"), "");
			Assert.AreEqual(AppHelpers.GetFileName("\\filename.file"), "filename.file");
			Assert.AreEqual(AppHelpers.GetFileName("\\"), "");

			Assert.AreEqual(AppHelpers.GetFileName("filename"), "filename");
			Assert.AreEqual(AppHelpers.GetFileName(""), "");
		}

		[Test]
		public void FormatDouble()
		{
			Assert.AreEqual("1.8", AppHelpers.format_double(1.8, '.', 1));
			Assert.AreEqual("-1.8", AppHelpers.format_double(-1.8, '.', 1));
			Assert.AreEqual("-0.5", AppHelpers.format_double(-0.5, '.', 1));
		}

		[Test]
		public void FormPath()
		{
			Assert.AreEqual(AppHelpers.FormPath("dir", "file"), "dir\\file");
			Assert.AreEqual(AppHelpers.FormPath("dir/", "file"), "dir/file");
			Assert.AreEqual(AppHelpers.FormPath("dir\\", "file"), "dir\\file");
			Assert.AreEqual(AppHelpers.FormPath("", "file"), "file");
			Assert.AreEqual(AppHelpers.FormPath("/", "file"), "/file");
			Assert.AreEqual(AppHelpers.FormPath("\\", "file"), "\\file");

		}
	}
}
