/*
 * NUnit checks of the AppHelpers utilities: taking the file name from a path with either slash,
 * formatting a double with a chosen separator, joining a folder and a file name, and unpacking a
 * zip into a card folder. The zip test builds a one-entry archive in memory, saves it to a
 * temporary folder, extracts it and reads the file back.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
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
			// Either slash marks the last path part; a trailing slash leaves an empty name, and a
			// string without one comes back whole.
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
			// With '.' and 1, 1.8 prints as "1.8"; -0.5 checks that the minus sign is kept when
			// the whole part is zero.
			Assert.AreEqual("1.8", AppHelpers.format_double(1.8, '.', 1));
			Assert.AreEqual("-1.8", AppHelpers.format_double(-1.8, '.', 1));
			Assert.AreEqual("-0.5", AppHelpers.format_double(-0.5, '.', 1));
		}

		[Test]
		public void FormPath()
		{
			// A backslash is added only when the folder does not already end in / or \; an empty
			// folder gives the file name alone.
			Assert.AreEqual(AppHelpers.FormPath("dir", "file"), "dir\\file");
			Assert.AreEqual(AppHelpers.FormPath("dir/", "file"), "dir/file");
			Assert.AreEqual(AppHelpers.FormPath("dir\\", "file"), "dir\\file");
			Assert.AreEqual(AppHelpers.FormPath("", "file"), "file");
			Assert.AreEqual(AppHelpers.FormPath("/", "file"), "/file");
			Assert.AreEqual(AppHelpers.FormPath("\\", "file"), "\\file");

		}

		// Each entry becomes a file, an empty one too; a zip written to a stream that cannot seek
		// gives its entries' sizes only after their data.
		[TestCase("roads", false)]
		[TestCase("", false)]
		[TestCase("", true)]
		public void ExtractFilesFromZipWritesEntries(string text, bool seekable)
		{
			// A unique folder per case keeps the three cases apart; zip, card and temp folders all
			// live in it and go with the final delete.
			string dir = Path.Combine(Path.GetTempPath(), "unzip-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string zip = Path.Combine(dir, "package.zip");
			using (MemoryStream ms = seekable ? new MemoryStream() : new OneWay())
			{
				// With IsStreamOwner false, disposing z finishes the archive without closing ms,
				// which is still read below.
				using (ZipOutputStream z = new ZipOutputStream(ms) { IsStreamOwner = false })
				{
					byte[] data = Encoding.ASCII.GetBytes(text);
					z.PutNextEntry(new ZipEntry("Berlin/roads.txt"));
					z.Write(data, 0, data.Length);
				}
				File.WriteAllBytes(zip, ms.ToArray());
			}
			long transferred = 0;
			Assert.That(AppHelpers.ExtractFilesFromZip(zip, Path.Combine(dir, "card"), null, Path.Combine(dir, "temp"), ref transferred, AppHelpers.OverwriteMode.IfGreater),
				Is.EqualTo(AppHelpers.ExtractFilesFromZipReturn.Success));
			Assert.That(File.ReadAllText(Path.Combine(dir, "card", "Berlin", "roads.txt")), Is.EqualTo(text));
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Only CanSeek changes; it is still a MemoryStream, so ToArray returns what was written.
		/// </summary>
		class OneWay : MemoryStream { public override bool CanSeek { get { return false; } } }
	}
}
