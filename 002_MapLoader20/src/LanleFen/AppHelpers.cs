/*
 * Static helpers for the program: formatting byte sizes, decimals and durations, building and
 * splitting paths, measuring and cleaning directories, HTTP downloads, and ZIP extraction. The
 * downloads and the unzip share static flags and counters, so only one of each should run at a
 * time. Another caller can poll GetLastBytesDownloaded and can set a flag with CancelDownload or
 * CancelUnzip, which the running loop checks after each chunk or entry and then clears. Extraction
 * writes each entry to a temp path first, copies it over the destination, and reports failures
 * through ExtractionException codes that the public wrapper turns into return values.
 */
using System;
using System.IO;
using System.Text;
using System.Net;

using ICSharpCode.SharpZipLib.Zip;

namespace LanleFen
{
	class AppHelpers
	{
		/// <summary>
		/// Localized unit words, loaded on the first call to format_time_span and then reused.
		/// </summary>
		private static string hoursString;
		private static string minutesString;
		private static string secondsString;

		public static string format_byte_size(long num_bytes)
		{		
			// 1048576 bytes per unit, so 1572864 bytes gives 1.5 and returns "1.5".
			return format_double( num_bytes / 1048576.0, '.', 1);
		}
		public static string format_double(double v, char delim, int frac_length)
		{
			if (v < 0)
				return "-" + format_double(-v, delim, frac_length);
			double intpart = Math.Floor(v);
			// The fraction is cut off, not rounded: with frac_length 1, 2.75 gives
			// floor(0.75*10)=7 and returns "2.7".
			return intpart.ToString() + delim + 
				Math.Floor((v - intpart)*(double)frac_length*10.0).ToString();
		}
		public static string format_time_span(long seconds)
		{
			if( hoursString == null || minutesString == null || secondsString == null)
			{
			    hoursString = Program.GetString("HOURS");
				minutesString = Program.GetString("MINUTES");
				secondsString = Program.GetString("SECONDS");
			}
			
			// 3661 seconds splits into 1 hour, 1 minute and 1 second; zero parts are left out, so
			// 3600 gives only the hours part with a trailing space.
			long theHours = seconds/3600;
			long theMinutes = (seconds/60)%60;
			long theSeconds = seconds%60;
			string strHours = theHours == 0 ? "" : theHours.ToString()+" "+hoursString+" ";
			string strMinutes = theMinutes == 0 ? "" : theMinutes.ToString()+" "+minutesString+" ";
			// Seconds are shown when they are non-zero, or when every part is zero so that 0 still
			// yields "0" plus the seconds word.
			string strSeconds = ((theSeconds == 0 && theHours == 0 && theMinutes == 0)|| 
				(theSeconds != 0))? theSeconds.ToString()+" "+secondsString : "";

			return strHours+strMinutes+strSeconds;
		}
		public static string FormPath(string directory, string file_name)
		{
			// An empty directory yields the bare file name, with no separator added.
			if(directory.Length == 0)
				return file_name;
             
			string d = directory;
			// A backslash is added only when the directory does not already end in either kind of
			// separator.
			if( !directory.EndsWith("/") && !directory.EndsWith("\\"))
				d += "\\";
			d += file_name;
			return d;
		}
		public static string GetFileName(string path)
		{
			char[] separators = new char[]{'/', '\\'};
			// Splits on both slash kinds, so URLs and Windows paths both give their last segment;
			// a path ending in a separator gives "".
			int index = path.LastIndexOfAny(separators);
			if(index == -1)
				return path;
			return path.Substring(index+1, path.Length - (index+1));
		}
				
		public enum ExtractFilesFromZipReturn
		{
			Success,
			TargetMemoryFailure,
			ZipFileFailure,
			DiskFull
		}

		/// <summary>
		/// Carries a result code out of the private extraction steps up to ExtractFilesFromZip.
		/// </summary>
		private class ExtractionException : System.Exception
		{
			private ExtractFilesFromZipReturn _type;
			
			public ExtractFilesFromZipReturn Type
			{
				get
				{
					return _type;
				}
			}

			public ExtractionException(ExtractFilesFromZipReturn type)
			{
				_type = type;
			}

			public ExtractionException(ExtractFilesFromZipReturn type, string message)
				: base("Extraction exception of type "+type+" ("+message+")")
			{
				_type = type;
			}
		}

		/// <summary>
		/// Returns -1 for a missing directory, otherwise the total file length of the whole tree,
		/// summed by recursing into each subdirectory.
		/// </summary>
		public static long GetDirSize(string dir_name)
		{
			long size = 0;
			if (!Directory.Exists(dir_name)){
			    return -1;
			}
			
			DirectoryInfo di = new DirectoryInfo(dir_name);
		    
			DirectoryInfo[] dirs = di.GetDirectories();
			foreach (DirectoryInfo dir in dirs){
				size += GetDirSize(dir_name + "\\" + dir.Name);
			}
				
			FileInfo[] files = di.GetFiles();
			foreach (FileInfo f in files){
				size += f.Length;
			}				

			return size;
		}

		/// <summary>
		/// Shared by both DownloadFile overloads; reset at the start of each download and read by
		/// GetLastBytesDownloaded while it runs.
		/// </summary>
		private static ulong _bytes_downloaded = 0;
		private static bool _cancelDownload = false;

		/// <summary>
		/// Saves the response under the URL's last path segment in the given directory; returns
		/// false on a non-OK status, on any exception, or on cancellation.
		/// </summary>
		public static bool DownloadFile(string url, string directory)
		{
			try
			{
				_bytes_downloaded = 0;

				HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
				wr.Proxy = WebRequest.DefaultWebProxy;
				
				HttpWebResponse response = (HttpWebResponse)wr.GetResponse();

				if(response.StatusCode != HttpStatusCode.OK)
					return false;

				Stream receiveStream = response.GetResponseStream();
				
				byte[] buffer = new byte[4096];


				string file_name = FormPath(directory, GetFileName(url));

				using(Stream stream = response.GetResponseStream(), target = new FileStream(file_name, System.IO.FileMode.Create))
				{
					int readBytes = 0;
					// Read returns 0 at the end of the stream; the loop also stops after the chunk
					// during which cancellation was requested.
					do
					{
						readBytes = stream.Read(buffer, 0, buffer.Length);
						target.Write(buffer, 0, readBytes);
						_bytes_downloaded += (ulong)readBytes;
					}while(readBytes > 0 && !_cancelDownload);
				}
				// A cancelled download leaves no partial file, and the flag is cleared so that the
				// next download is not stopped at once.
				if(_cancelDownload)
				{
					_cancelDownload = false;
					File.Delete(file_name);
					return false;
				}
			}
			catch
			{
				return false;
			}
			_cancelDownload = false;
			return true;
		}
		
		public static bool DownloadFile(string url, ref byte[] data)
		{
			try
			{
				// Any exception from the request or the read becomes a false result.
				return _DownloadFile(url, ref data);
			}
			catch
			{
				return false;
			}
		}
		
		private static bool _DownloadFile(string url, ref byte[] data)
		{
				_bytes_downloaded = 0;

				HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
				// The user agent carries the version string, or only "Map Loader " when it is not
				// found.
				wr.UserAgent = "Map Loader " + Program.GetStringOrEmpty("VERSION");
				wr.Proxy = WebRequest.DefaultWebProxy;
				
				HttpWebResponse response = (HttpWebResponse)wr.GetResponse();

				if(response.StatusCode != HttpStatusCode.OK)
					return false;

				Stream receiveStream = response.GetResponseStream();
				
				byte[] buffer = new byte[4096];

				using(Stream stream = response.GetResponseStream())
				using(MemoryStream target = new MemoryStream())
				{
					int readBytes = 0;
					do
					{
						readBytes = stream.Read(buffer, 0, buffer.Length);
						target.Write(buffer, 0, readBytes);
						_bytes_downloaded += (ulong)readBytes;
					}while(readBytes > 0 && !_cancelDownload);

					// data is filled even when cancelled, but then holds only the bytes read so
					// far and the method returns false.
					data = target.ToArray();
				}
				bool cancelled = _cancelDownload;
				_cancelDownload = false;
			return !cancelled;
		}
		
		public static ulong GetLastBytesDownloaded()
		{
			return _bytes_downloaded;
		}

		public static void CancelDownload()
		{
			_cancelDownload = true;
		}

		public static bool DeleteFiles(string dir, string extension, bool recursive)
		{
			if (!Directory.Exists(dir)){
				return false;
			}
			DirectoryInfo di = new DirectoryInfo(dir);
			if(recursive){
				DirectoryInfo[] dirs = di.GetDirectories();
				foreach (DirectoryInfo dii in dirs){
					// Recursion stops and returns false at the first subdirectory that no longer
					// exists; files already deleted stay deleted.
					if(!DeleteFiles(dii.FullName,extension,recursive)){
						return false;
					}
				}
			}

			FileInfo[] files = di.GetFiles();

			foreach (FileInfo f in files){
				// A case-sensitive suffix match on the full name, so "map" also matches "bitmap".
				if(f.FullName.EndsWith(extension)) File.Delete(f.FullName);
			}				
			return true;
		}
		private static bool _cancelUnzip = false;
		
		public static void CancelUnzip()
		{
			_cancelUnzip = true;
		}
		public enum OverwriteMode {Always, IfSmaller, IfGreater, IfDifferentSize, Never};
		/// <summary>
		/// transferred_bytes is increased by the decompressed bytes written, so a caller can show
		/// progress across calls.
		/// </summary>
		public static ExtractFilesFromZipReturn ExtractFilesFromZip( string zipFilename, string destFolder, string ttfFolder,
			string tempFolder, ref long transferred_bytes, OverwriteMode om)
		{
			try
			{
				_ExtractFilesFromZip( zipFilename, destFolder, ttfFolder, tempFolder, ref transferred_bytes, om);
				return ExtractFilesFromZipReturn.Success;
			}
			catch(ExtractionException e)
			{
				//exception could be one same as in return list
				//or something random (e.g. out of memory)
				Program.DebugShowException(e);
				// An ExtractionException that carries Success is reported as TargetMemoryFailure.
				switch(e.Type)
				{
					case ExtractFilesFromZipReturn.TargetMemoryFailure:
					case ExtractFilesFromZipReturn.ZipFileFailure:
					case ExtractFilesFromZipReturn.DiskFull:
						return e.Type;
					default:
						return ExtractFilesFromZipReturn.TargetMemoryFailure;
				}
			}
			catch(Exception e)
			{
				// Any other exception, including those rethrown by CreateFolder with
				// throwException set, is reported as ZipFileFailure.
				Program.DebugShowException(e);
				return ExtractFilesFromZipReturn.ZipFileFailure;
			}
		}

		/// <summary>
		/// Resolves folder+entryName and rejects entries that resolve outside folder; with folder
		/// "C:\maps\" the name "../x" resolves to "C:\x" and throws ZipFileFailure.
		/// </summary>
		private static string EntryPath(string folder, string entryName)
		{
			string baseFull = Path.GetFullPath(folder);
			string full = Path.GetFullPath(folder + entryName);
			if(!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
				throw new ExtractionException(ExtractFilesFromZipReturn.ZipFileFailure, "entry "+entryName+" points outside "+folder);
			return full;
		}

		private static bool OverwriteCheck(OverwriteMode om, long size_old, long size_new)
		{
			if(om == OverwriteMode.Always)
				return true;
			if(om == OverwriteMode.IfDifferentSize)
				return ( size_old != size_new);
			if(om == OverwriteMode.IfGreater)
				return (size_new > size_old);
			// Never, and any mode whose condition fails, gives false.
			return (om == OverwriteMode.IfSmaller && size_new < size_old);
		}
		
		private static void _ExtractFilesFromZip( string zipFilename, string destFolder, string ttfFolder,
			string tempFolder, ref long unzipped_bytes, OverwriteMode om)
		{
			// EntryPath joins folder and entry name by plain concatenation, so each folder needs
			// its trailing separator first.
			if(!destFolder.EndsWith("\\"))
				destFolder+='\\';
			if(!tempFolder.EndsWith("\\"))
				tempFolder+='\\';
			// With ttfFolder null, .ttf entries are skipped and not written anywhere.
			if(ttfFolder != null)
				if(!ttfFolder.EndsWith("\\"))
				ttfFolder+='\\';
				
			ZipInputStream zipStream;

			try
			{
				zipStream = new ZipInputStream(new FileStream(zipFilename, FileMode.Open));
			}
			catch(Exception e)
			{
				Program.DebugShowException(e);
				throw new ExtractionException(ExtractFilesFromZipReturn.ZipFileFailure, "ZIP file open failed");
			}

			try
			{
				zipStream.Password = "";
				ZipEntry theEntry;

				// Cancellation is checked before each entry; the entry being written is finished
				// or stopped by UnzipFile and SaveFile.
				while( (theEntry = zipStream.GetNextEntry()) != null && !_cancelUnzip)
				{
					if(theEntry.IsDirectory)
					{
						string extr_folder = EntryPath(destFolder, theEntry.Name.TrimStart(new char[]{'/'}));
						if(!CreateFolder(extr_folder))
							throw new ExtractionException(ExtractFilesFromZipReturn.TargetMemoryFailure, "create folder "+extr_folder+" failed");
						extr_folder = EntryPath(tempFolder, theEntry.Name.TrimStart(new char[]{'/'}));
						if(!CreateFolder(extr_folder, true))
							throw new ExtractionException(ExtractFilesFromZipReturn.DiskFull, "disk full in creating "+extr_folder);
					}
					else
					{
						// Lowercased, so ".TTF" is routed to the font folder too.
						string ext = Path.GetExtension(theEntry.Name).ToLower();
						if(ext == ".ttf")
						{
							if(ttfFolder != null)
							{
								string ttfFile = EntryPath(ttfFolder, theEntry.Name.TrimStart(new char[]{'/'}));
								FileInfo f = new FileInfo(ttfFile);
								UnzipFile(zipStream, EntryPath(ttfFolder, theEntry.Name), EntryPath(tempFolder, theEntry.Name),theEntry.Size, ref unzipped_bytes);
							}
						}
						else
						{
							string file_name = EntryPath(destFolder, theEntry.Name.TrimStart(new char[]{'/'}));
							FileInfo file = new FileInfo(file_name);

							// A new file is always written; an existing one only when
							// OverwriteCheck allows it for the current and the entry's sizes.
							if(!File.Exists(file_name) || OverwriteCheck(om, file.Length, theEntry.Size))
							{
								string to = destFolder+theEntry.Name;
                    			string temp_to = tempFolder+theEntry.Name;
								UnzipFile(zipStream, EntryPath(destFolder, theEntry.Name), EntryPath(tempFolder, theEntry.Name), theEntry.Size, ref unzipped_bytes);
							}
						}
					}
				}
			}
			finally
			{
				// Clearing the flag here lets a cancelled run leave the next extraction
				// unaffected.
				zipStream.Close();
				_cancelUnzip = false;
			}
		}

		private static void UnzipFile(ZipInputStream zipStream, string destFileName, string tempFileName, long fileSize, ref long unzipped_bytes)
		{
			string extr_folder = Path.GetDirectoryName(destFileName);
			string temp_folder = Path.GetDirectoryName(tempFileName);
			if(!CreateFolder(extr_folder))
				throw new ExtractionException(ExtractFilesFromZipReturn.TargetMemoryFailure, "create folder "+extr_folder+" failed");
			if( !CreateFolder( temp_folder, true))
				throw new ExtractionException(ExtractFilesFromZipReturn.DiskFull, "disk full in creating "+temp_folder);

			// The temp file is deleted below whether or not it was written and copied.
			if(!_cancelUnzip)
			{
				SaveFile(zipStream, tempFileName, fileSize, ref unzipped_bytes);
				try
				{
					// Copying over the destination with overwrite set replaces an existing file
					// only after the whole entry is on disk.
					File.Copy(tempFileName, destFileName, true);
				}
				catch
				{
					throw new ExtractionException(ExtractFilesFromZipReturn.TargetMemoryFailure, " copy temp file to "+destFileName+" failed");
				}
			}
			File.Delete(tempFileName);
		}

		private static void SaveFile(Stream stream, string fullName, long uncompressedSize, ref long transferred_bytes)
		{
			if(_cancelUnzip)
				return;
			if( !stream.CanRead)
				return;

			FileStream streamWriter = null;
			try
			{
				byte[] localBuffer = new byte[65536];
				streamWriter = new FileStream(fullName, FileMode.Create);
				
				// A size of 0 creates an empty file without reading; otherwise reading runs until
				// the entry's data ends.
				if(uncompressedSize != 0)	// -1: size unknown until the entry's data is read
				{
					int size;				
					while((size = stream.Read(localBuffer, 0, localBuffer.Length)) > 0)
					{
						streamWriter.Write(localBuffer, 0, size);
						transferred_bytes += size;
					}
				}
			}
			catch
			{
				// Any failure while creating or writing the file is reported as DiskFull.
				throw new ExtractionException(ExtractFilesFromZipReturn.DiskFull, "disk full while saving "+fullName);
			}
			finally
			{
				if(streamWriter != null)
					streamWriter.Close();
			}
		}


		public static bool DeleteFolder(string folder_name)
		{
			try
			{
				// A missing folder counts as success; an existing one is removed with all its
				// contents.
				if(Directory.Exists(folder_name))
				{
					Directory.Delete(folder_name, true);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// With throwException false, a failure returns false; with it true, the caught exception
		/// is thrown again after being shown.
		/// </summary>
		public static bool CreateFolder(string folder_name, bool throwException)
		{
			try
			{
				if(!Directory.Exists(folder_name))
				{
					Directory.CreateDirectory(folder_name);
				}
			}
			catch(Exception e)
			{
				Program.DebugShowException(e);
				if(throwException)
					throw e;
				return false;
			}
			return true;
		}

		public static bool CreateFolder(string folder_name)
		{
			return CreateFolder(folder_name, false);
		}		
	}
}
