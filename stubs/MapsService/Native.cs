// Stand-in for the native maps-service library that MSAPINET wrapped: its settings, the
// unmanaged structs MSAPINET reads, the single-instance lock and the offline check.
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;

namespace MapsService
{
	public static class Settings
	{
		// content server base URL and the card folders (';'-separated); tests set them directly
		public static string ContentServer = ConfigurationManager.AppSettings["ContentServer"] ?? "http://127.0.0.1:8717/shop/ml/";
		public static string Cards = ConfigurationManager.AppSettings["Cards"] ?? "";
		public static string UserAgent = "MapsService";
	}

	public enum Status { OK, Failed, ConnectionError, Offline, Cancelled, InternetError, CardWriteError, DiskFull, WriteProtected, CorruptDownload }

	public unsafe struct wstring
	{
		public char* p;
		public char* c_str() { return p; }
		public static wstring From(string s) { wstring w; w.p = (char*)Marshal.StringToHGlobalUni(s ?? ""); return w; }
		public void Free() { Marshal.FreeHGlobal((IntPtr)p); }
	}

	public struct VersionInfo
	{
		public uint major, minor, feature, build;
		public static VersionInfo Parse(string s)
		{
			VersionInfo v = new VersionInfo();
			string[] parts = (s ?? "").Split('.');
			uint.TryParse(parts[0], out v.major);
			if (parts.Length > 1) uint.TryParse(parts[1], out v.minor);
			if (parts.Length > 2) uint.TryParse(parts[2], out v.feature);
			if (parts.Length > 3) uint.TryParse(parts[3], out v.build);
			return v;
		}
	}

	public unsafe struct VoiceItem
	{
		public uint id;
		public wstring path;
		public bool fvalid;
		public ulong size;
		public VersionInfo version;
		public wstring language_id;
		public wstring voice;

		public static VoiceItem* Alloc(Card card, Installed rec)
		{
			VoiceItem* v = (VoiceItem*)Marshal.AllocHGlobal(sizeof(VoiceItem));
			string full = Path.Combine(card.Folder, rec.Folder);
			v->id = rec.Id;
			v->path = wstring.From(full);
			v->fvalid = Directory.Exists(full);
			v->size = rec.Bytes;
			v->version = VersionInfo.Parse(rec.Version);
			v->language_id = wstring.From(rec.Language);
			v->voice = wstring.From(rec.Name);
			return v;
		}

		public static void Free(VoiceItem* v)
		{
			v->path.Free(); v->language_id.Free(); v->voice.Free();
			Marshal.FreeHGlobal((IntPtr)v);
		}
	}

	public static class Host
	{
		// lock file instead of a named mutex (Mono's are not shared between processes)
		public static string LockPath = Path.Combine(Path.GetTempPath(), "maploader20.lock");
		static FileStream s_lock;
		static object s_owner;

		public static bool AlreadyRunning(object owner)
		{
			lock (typeof(Host))
			{
				if (s_lock != null)
					return s_owner != owner;
				FileStream fs = null;
				try
				{
					fs = new FileStream(LockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
					fs.Lock(0, 1);
					s_lock = fs;
					s_owner = owner;
					return false;
				}
				catch (IOException)
				{
					if (fs != null) fs.Close();
					return true;
				}
			}
		}

		public static bool Offline()
		{
			try
			{
				object v = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "GlobalUserOffline", 0);
				return v is int && (int)v != 0;
			}
			catch (Exception) { return false; }
		}
	}
}
