// Stand-in for the native maps-service library's phone and memory-card access: a card is a
// folder holding phone.txt (the phone and its maps client), maps/ and voices/ and installed.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MapsService
{
	// one line of installed.txt: id, type, version, bytes, language, folder (card-relative), name
	public class Installed
	{
		public uint Id;
		public string Type = "", Version = "", Language = "", Folder = "", Name = "";
		public ulong Bytes;

		public bool IsVoice { get { return Type.Equals("Voice", StringComparison.OrdinalIgnoreCase); } }

		public static Installed Parse(string line)
		{
			string[] f = line.Split('\t');
			if (f.Length < 7) return null;
			return new Installed { Id = uint.Parse(f[0]), Type = f[1], Version = f[2], Bytes = ulong.Parse(f[3]), Language = f[4], Folder = f[5], Name = f[6] };
		}

		public override string ToString()
		{
			return string.Join("\t", Id, Type, Version, Bytes, Language, Folder, Name);
		}
	}

	public class Card
	{
		public static readonly object Sync = new object();
		public readonly string Folder;

		public Card(string folder) { Folder = Path.GetFullPath(folder); }

		// the cards listed in Settings.Cards that hold a phone.txt
		public static List<Card> All()
		{
			List<Card> cards = new List<Card>();
			foreach (string f in (Settings.Cards ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Card c = new Card(f.Trim());
				if (c.Online && !cards.Any(x => x.Id == c.Id)) cards.Add(c);
			}
			return cards;
		}

		public bool Online { get { return File.Exists(Path.Combine(Folder, "phone.txt")); } }

		public uint Id
		{
			get
			{
				uint h = 2166136261;
				foreach (char ch in Folder) h = (h ^ ch) * 16777619;
				return h & 0x7fffffff;
			}
		}

		Dictionary<string, string> ReadPhone()
		{
			Dictionary<string, string> d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			lock (Sync)
			{
				string file = Path.Combine(Folder, "phone.txt");
				if (!File.Exists(file)) return d;
				foreach (string line in File.ReadAllLines(file))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && !line.StartsWith("#")) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
			return d;
		}

		public string Get(string key)
		{
			string v;
			return ReadPhone().TryGetValue(key, out v) ? v : "";
		}

		public void Set(string key, string value)
		{
			lock (Sync)
			{
				string file = Path.Combine(Folder, "phone.txt");
				List<string> lines = File.ReadAllLines(file).Where(l => !l.StartsWith(key + "=")).ToList();
				lines.Add(key + "=" + value);
				File.WriteAllLines(file, lines);
			}
		}

		public List<Installed> Installed()
		{
			lock (Sync)
			{
				string file = Path.Combine(Folder, "installed.txt");
				if (!File.Exists(file)) return new List<Installed>();
				return File.ReadAllLines(file, Encoding.UTF8).Select(MapsService.Installed.Parse).Where(r => r != null).ToList();
			}
		}

		public void Save(List<Installed> records)
		{
			lock (Sync)
				File.WriteAllLines(Path.Combine(Folder, "installed.txt"), records.Select(r => r.ToString()), Encoding.UTF8);
		}

		// used = recorded maps and voices; capacity = quota or the file system's; free likewise
		public void Space(out ulong used, out ulong free, out ulong capacity)
		{
			used = 0;
			foreach (Installed r in Installed()) used += r.Bytes;
			ulong quota;
			if (ulong.TryParse(Get("quota"), out quota))
			{
				ulong all = 0;
				foreach (FileInfo f in new DirectoryInfo(Folder).GetFiles("*", SearchOption.AllDirectories)) all += (ulong)f.Length;
				capacity = quota;
				free = quota > all ? quota - all : 0;
				return;
			}
			System.IO.DriveInfo drive = System.IO.DriveInfo.GetDrives()
				.Where(d => Folder.StartsWith(d.RootDirectory.FullName))
				.OrderByDescending(d => d.RootDirectory.FullName.Length).FirstOrDefault();
			capacity = drive != null ? (ulong)drive.TotalSize : 0;
			free = drive != null ? (ulong)drive.AvailableFreeSpace : 0;
		}
	}
}
