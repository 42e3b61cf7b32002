// Stand-in for the native maps-service library's transfer engine: downloads catalogue leaves
// from the content server, unpacks them onto the card and records them; deletes and updates
// what is recorded. Progress is reported on the calling thread; cancel_operation is honoured.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;

namespace MapsService
{
	public enum Channel { Download, Unzip, Delete }
	public enum Step { PackageStarted, ItemStarted, ContentProgress, ItemFinished, PackageFinished }
	public delegate void ProgressHandler(Channel channel, Step step, uint id, ulong bytes1, double percent1, ulong bytes2, double percent2);

	public static class Engine
	{
		public static event ProgressHandler Progress;
		static readonly object s_op = new object();
		static volatile bool s_cancel;
		static Card s_current;

		// the selected card, else the first listed one
		public static Card Current
		{
			get { Card c = s_current; return c != null && c.Online ? c : Card.All().FirstOrDefault(); }
			set { s_current = value; }
		}

		public static void Cancel() { s_cancel = true; }

		static void Raise(Channel c, Step s, uint id, ulong b1, ulong total1, ulong b2, ulong total2)
		{
			ProgressHandler h = Progress;
			if (h != null) h(c, s, id, b1, total1 == 0 ? 100 : 100.0 * b1 / total1, b2, total2 == 0 ? 100 : 100.0 * b2 / total2);
		}

		static Status Run(Func<Status> op)
		{
			lock (s_op)
			{
				s_cancel = false;
				try { return Current == null ? Status.Failed : op(); }
				catch (WebException) { return Status.InternetError; }
				catch (InvalidDataException) { return Status.CorruptDownload; }
				catch (UnauthorizedAccessException) { return Status.WriteProtected; }
				catch (IOException e) { return (e.HResult & 0xffff) == 0x70 || (e.HResult & 0xffff) == 0x27 ? Status.DiskFull : Status.CardWriteError; }
			}
		}

		public static Status Download(List<uint> ids)
		{
			return Run(() => Download(Current, Catalogue.Leaves(ids)));
		}

		static Status Download(Card card, List<Dictionary<string, string>> leaves)
		{
			ulong total = 0, content = 0, used, free, capacity, done = 0;
			foreach (var leaf in leaves) { total += Catalogue.Size(leaf, "size"); content += Catalogue.Size(leaf, "contentsize"); }
			card.Space(out used, out free, out capacity);
			if (content > free) return Status.DiskFull;
			List<string> temp = new List<string>();
			try
			{
				Raise(Channel.Download, Step.PackageStarted, 0, total, total, 0, total);
				foreach (var leaf in leaves)
				{
					uint id = Catalogue.U(leaf, "id");
					ulong size = Catalogue.Size(leaf, "size"), got = 0;
					Raise(Channel.Download, Step.ItemStarted, id, 0, size, done, total);
					string file = Path.GetTempFileName();
					temp.Add(file);
					using (HttpWebResponse resp = Catalogue.Get(leaf["url"]))
					using (Stream src = resp.GetResponseStream())
					using (FileStream dst = File.Create(file))
					{
						byte[] buf = new byte[65536];
						for (int n; (n = src.Read(buf, 0, buf.Length)) > 0; )
						{
							if (s_cancel) return Status.Cancelled;
							dst.Write(buf, 0, n);
							got += (ulong)n; done += (ulong)n;
							Raise(Channel.Download, Step.ContentProgress, id, got, Math.Max(size, got), done, Math.Max(total, done));
						}
					}
					Raise(Channel.Download, Step.ItemFinished, id, got, got, done, Math.Max(total, done));
				}
				Raise(Channel.Download, Step.PackageFinished, 0, total, total, done, done);
				Raise(Channel.Unzip, Step.PackageStarted, 0, content, content, 0, content);
				for (int i = 0; i < leaves.Count; i++)
				{
					if (s_cancel) return Status.Cancelled;
					uint id = Catalogue.U(leaves[i], "id");
					Raise(Channel.Unzip, Step.ItemStarted, id, 0, 1, 0, 1);
					Unpack(card, leaves[i], temp[i]);
					Raise(Channel.Unzip, Step.ItemFinished, id, 1, 1, 1, 1);
				}
				Raise(Channel.Unzip, Step.PackageFinished, 0, content, content, content, content);
				return Status.OK;
			}
			finally
			{
				foreach (string file in temp) File.Delete(file);
			}
		}

		// unpacks into <card>/maps|voices (zip entries are <region or voice folder>/<file>) and
		// records the leaf and its folder in installed.txt
		static void Unpack(Card card, Dictionary<string, string> leaf, string zip)
		{
			uint id = Catalogue.U(leaf, "id");
			string type = leaf["type"], name = leaf["name"], top = null;
			string kind = type.Equals("Voice", StringComparison.OrdinalIgnoreCase) ? "voices" : "maps";
			string root = Path.Combine(card.Folder, kind) + Path.DirectorySeparatorChar;
			using (ZipArchive archive = ZipFile.OpenRead(zip))
			{
				int n = 0;
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string rel = entry.FullName.Replace('\\', '/');
					if (!rel.Contains("/")) rel = new string(name.Select(ch => Path.GetInvalidFileNameChars().Contains(ch) ? '_' : ch).ToArray()) + "/" + rel;
					top = top ?? rel.Substring(0, rel.IndexOf('/'));
					string path = Path.GetFullPath(Path.Combine(root, rel));
					if (!path.StartsWith(root)) throw new InvalidDataException(entry.FullName);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					if (entry.Name.Length > 0) entry.ExtractToFile(path, true);
					Raise(Channel.Unzip, Step.ContentProgress, id, (ulong)++n, (ulong)archive.Entries.Count, 0, 1);
				}
			}
			string folder = kind + "/" + (top ?? id.ToString());
			string version = leaf.ContainsKey("version") && leaf["version"].Length > 0 ? leaf["version"] : card.Get("client_version");
			List<Installed> records = card.Installed().Where(r => r.Id != id).ToList();
			records.Add(new Installed { Id = id, Type = type, Version = version, Bytes = Catalogue.Size(leaf, "contentsize"), Language = leaf.ContainsKey("language") ? leaf["language"] : "", Folder = folder, Name = name });
			card.Save(records);
		}

		// removes what installed.txt lists, item by item
		public static Status DeleteAll()
		{
			return Run(() =>
			{
				Card card = Current;
				List<Installed> records = card.Installed();
				ulong total = 0, done = 0;
				foreach (Installed r in records) total += r.Bytes;
				Raise(Channel.Delete, Step.PackageStarted, 0, total, total, 0, total);
				while (records.Count > 0)
				{
					if (s_cancel) return Status.Cancelled;
					Installed r = records[0];
					Raise(Channel.Delete, Step.ItemStarted, r.Id, done, total, done, total);
					string path = Path.Combine(card.Folder, r.Folder);
					if (Directory.Exists(path)) Directory.Delete(path, true);
					records.RemoveAt(0);
					card.Save(records);
					done += r.Bytes;
					Raise(Channel.Delete, Step.ContentProgress, r.Id, done, total, done, total);
					Raise(Channel.Delete, Step.ItemFinished, r.Id, done, total, done, total);
				}
				Raise(Channel.Delete, Step.PackageFinished, 0, total, total, total, total);
				return Status.OK;
			});
		}

		// rewrites the recorded maps (or voices) and phone.txt to the client's version
		public static Status UpdateVersion(bool voices)
		{
			return Run(() =>
			{
				Card card = Current;
				string version = card.Get("client_version");
				List<Installed> records = card.Installed();
				List<Installed> items = records.Where(r => r.IsVoice == voices).ToList();
				ulong total = (ulong)items.Count, done = 0;
				Raise(Channel.Delete, Step.PackageStarted, 0, total, total, 0, total);
				foreach (Installed r in items)
				{
					r.Version = version;
					Raise(Channel.Delete, Step.ContentProgress, r.Id, ++done, total, done, total);
				}
				card.Save(records);
				card.Set(voices ? "voices_version" : "maps_version", version);
				Raise(Channel.Delete, Step.PackageFinished, 0, total, total, total, total);
				return Status.OK;
			});
		}
	}
}
