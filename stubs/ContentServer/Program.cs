// Stand-in for the content server (catalogue, map/voice packages, program update, localised list.xml,
// shop page) and the licence server (MapLoader/MapLoaderServlet, MapLoader/index.jsp) on 127.0.0.1.
// Everything is served from a data folder of plain text files:
//   maps/<area>/.../<region>/*   a folder with sub-folders is an Area, one without is a Region
//   voices/<voice>/*             one Voice per folder, all under one root (an Area) for voices/
//   update/info.txt + one file   the program update (only when present)
//   lists/<lang>/<version>/<feature>/list.xml, shop/main.html, shop/refused.html
// An optional info.txt in a folder holds key=value lines (name, version, description, language);
// version and language are inherited from parent folders. info.txt is never part of a package.
// The licence server grants no licence, ever.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace ContentServer
{
	public static class Program
	{
		const string Header = "id\tparent\ttype\tname\turl\tversion\tdescription\tlanguage\tmd5\tsize\tcontentsize";
		const string NoLicenses = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<license-list></license-list>\n";

		class Node
		{
			public int Id, Parent;
			public string Dir, Type;
		}

		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8717;
			string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			string prefix = "http://127.0.0.1:" + port + "/";
			Start(prefix, data);
			Console.WriteLine("ContentServer: serving {0} on {1}", Path.GetFullPath(data), prefix);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		public static HttpListener Start(string prefix, string dataFolder)
		{
			string data = Path.GetFullPath(dataFolder);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Thread t = new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = listener.GetContext(); }
					catch { break; }
					ThreadPool.QueueUserWorkItem(_ => Handle(ctx, data));
				}
			});
			t.IsBackground = true;
			t.Start();
			return listener;
		}

		static void Handle(HttpListenerContext ctx, string data)
		{
			HttpListenerResponse res = ctx.Response;
			try
			{
				string[] seg = ctx.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(Uri.UnescapeDataString).ToArray();
				if (seg.Any(s => s == ".." || s.IndexOfAny(new[] { '/', '\\' }) >= 0))
				{
					Send(res, 404, "text/plain", "not found");
					return;
				}
				string last = seg.Length > 0 ? seg[seg.Length - 1] : "";
				string prev = seg.Length > 1 ? seg[seg.Length - 2] : "";
				string host = "http://" + ctx.Request.Headers["Host"] + "/";
				if (last == "catalog")
					Send(res, 200, "text/plain; charset=utf-8", Catalog(data, ctx.Request.QueryString["pkg"], host));
				else if (prev == "package" && last.EndsWith(".zip"))
				{
					Node n = AllNodes(data).FirstOrDefault(x => x.Id.ToString() + ".zip" == last);
					if (n == null)
						Send(res, 404, "text/plain", "no such package");
					else
						Send(res, 200, "application/zip", Zip(n));
				}
				else if (prev == "update" && UpdateFile(data) != null && Path.GetFileName(UpdateFile(data)) == last)
					Send(res, 200, "application/octet-stream", File.ReadAllBytes(UpdateFile(data)));
				else if (last == "list.xml" && seg.Length >= 4 && File.Exists(ListFile(data, seg)))
					Send(res, 200, "application/xml", File.ReadAllBytes(ListFile(data, seg)));
				else if (prev == "src_20" && last == "main.html")
					Send(res, 200, "text/html; charset=utf-8", Shop(data, ctx.Request.QueryString["lang"], ctx.Request.QueryString["version"], host));
				else if (prev == "MapLoader" && last == "MapLoaderServlet" && ctx.Request.HttpMethod == "POST")
					Send(res, 200, "application/xml", NoLicenses);
				else if (prev == "MapLoader" && last == "index.jsp")
					Send(res, 200, "text/html; charset=utf-8", File.ReadAllBytes(Path.Combine(data, "shop", "refused.html")));
				else
					Send(res, 404, "text/plain", "not found");
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("ContentServer: {0} {1}", ctx.Request.Url, e);
				try { Send(res, 500, "text/plain", e.Message); } catch { }
			}
		}

		static string ListFile(string data, string[] seg)
		{
			return Path.Combine(data, "lists", seg[seg.Length - 4], seg[seg.Length - 3], seg[seg.Length - 2], "list.xml");
		}

		static void Send(HttpListenerResponse res, int status, string type, string body)
		{
			Send(res, status, type, Encoding.UTF8.GetBytes(body));
		}

		static void Send(HttpListenerResponse res, int status, string type, byte[] body)
		{
			res.StatusCode = status;
			res.ContentType = type;
			res.ContentLength64 = body.Length;
			res.OutputStream.Write(body, 0, body.Length);
			res.Close();
		}

		// Stable positive 31-bit id from the path relative to the data folder (FNV-1a).
		static int Id(string data, string dir)
		{
			string rel = dir.Substring(data.Length).Replace('\\', '/').Trim('/');
			uint h = 2166136261;
			foreach (char c in rel)
				h = (h ^ c) * 16777619;
			int id = (int)(h & 0x7FFFFFFF);
			return id == 0 ? 1 : id;
		}

		static List<Node> Nodes(string data, string kind)
		{
			List<Node> list = new List<Node>();
			if (kind == "maploaderzippkg")
				AddNodes(data, Path.Combine(data, "maps"), 0, true, list);
			else if (kind == "maploadervoicepkg" && Directory.Exists(Path.Combine(data, "voices")))
			{
				// one root that groups the voices
				Node voices = new Node { Id = Id(data, Path.Combine(data, "voices")), Dir = Path.Combine(data, "voices"), Type = "Area" };
				list.Add(voices);
				AddNodes(data, voices.Dir, voices.Id, false, list);
			}
			return list;
		}

		static List<Node> AllNodes(string data)
		{
			return Nodes(data, "maploaderzippkg").Concat(Nodes(data, "maploadervoicepkg")).ToList();
		}

		static void AddNodes(string data, string dir, int parent, bool maps, List<Node> list)
		{
			if (!Directory.Exists(dir))
				return;
			foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
			{
				bool area = maps && Directory.GetDirectories(sub).Length > 0;
				Node n = new Node { Id = Id(data, sub), Parent = parent, Dir = sub, Type = area ? "Area" : maps ? "Region" : "Voice" };
				list.Add(n);
				if (area)
					AddNodes(data, sub, n.Id, maps, list);
			}
		}

		static string Info(string dir, string key, bool inherit, string data)
		{
			for (string d = dir; d != null && d.Length >= data.Length; d = inherit ? Path.GetDirectoryName(d) : null)
			{
				string f = Path.Combine(d, "info.txt");
				if (!File.Exists(f))
					continue;
				foreach (string line in File.ReadAllLines(f))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && line.Substring(0, eq).Trim() == key)
						return line.Substring(eq + 1).Trim();
				}
			}
			return null;
		}

		static string[] Files(string dir)
		{
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Where(f => Path.GetFileName(f) != "info.txt").OrderBy(f => f, StringComparer.Ordinal).ToArray();
		}

		// Entries are <region or voice folder>/<file>, so unpacking into <card>/maps or <card>/voices
		// gives <card>/maps/<region folder>/...; an area's zip holds all its regions.
		static byte[] Zip(Node n)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string f in Files(n.Dir))
					zip.CreateEntryFromFile(f, Path.GetFileName(Path.GetDirectoryName(f)) + "/" + Path.GetFileName(f));
			return ms.ToArray();
		}

		static string Md5(byte[] bytes)
		{
			using (MD5 md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
		}

		static string Clean(string s)
		{
			return (s ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
		}

		static string Line(params object[] values)
		{
			return string.Join("\t", values.Select(v => Clean(Convert.ToString(v)))) + "\n";
		}

		// The update is the one file beside update/info.txt, or null when there is none.
		static string UpdateFile(string data)
		{
			string dir = Path.Combine(data, "update");
			return Directory.Exists(dir) ? Files(dir).FirstOrDefault() : null;
		}

		static string Catalog(string data, string kind, string host)
		{
			StringBuilder sb = new StringBuilder(Header + "\n");
			foreach (Node n in Nodes(data, kind))
			{
				byte[] zip = Zip(n);
				string name = Info(n.Dir, "name", false, data) ?? Path.GetFileName(n.Dir).Replace('_', ' ');
				sb.Append(Line(n.Id, n.Parent, n.Type, name, host + "package/" + n.Id + ".zip",
					Info(n.Dir, "version", true, data) ?? "1.0.0", Info(n.Dir, "description", false, data),
					Info(n.Dir, "language", true, data), Md5(zip), zip.Length, Files(n.Dir).Sum(f => new FileInfo(f).Length)));
			}
			string update = kind == "maploaderpkg" ? UpdateFile(data) : null;
			if (update != null)
			{
				string dir = Path.GetDirectoryName(update);
				byte[] bytes = File.ReadAllBytes(update);
				sb.Append(Line(Id(data, dir), 0, "Update", Info(dir, "name", false, data) ?? Path.GetFileName(update),
					host + "update/" + Path.GetFileName(update), Info(dir, "version", false, data),
					Info(dir, "description", false, data), Info(dir, "language", false, data), Md5(bytes), bytes.Length, bytes.Length));
			}
			return sb.ToString();
		}

		static string Js(string s)
		{
			return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("<", "\\x3c").Replace("\n", " ") + "\"";
		}

		// The shop offers the items of lists/<lang>/<version>/*/list.xml (lang falls back to 10, English,
		// version to the last one there is), each as [feature, lmaid, name, uri, file size, package id]: an item's
		// <package> names the data folder (e.g. maps/Europe) whose package is its file.
		static string Shop(string data, string lang, string version, string host)
		{
			string lists = Path.Combine(data, "lists");
			string langDir = Path.Combine(lists, lang ?? "");
			if (string.IsNullOrEmpty(lang) || !Directory.Exists(langDir))
				langDir = Path.Combine(lists, "10");
			string verDir = Path.Combine(langDir, version ?? "");
			if (string.IsNullOrEmpty(version) || !Directory.Exists(verDir))
				verDir = Directory.Exists(langDir) ? Directory.GetDirectories(langDir).OrderBy(d => d, StringComparer.Ordinal).LastOrDefault() : null;
			List<string> items = new List<string>();
			if (verDir != null)
				foreach (string featDir in Directory.GetDirectories(verDir).OrderBy(d => d, StringComparer.Ordinal))
				{
					string file = Path.Combine(featDir, "list.xml");
					if (!File.Exists(file))
						continue;
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(file);
					foreach (XmlNode lmaid in doc.GetElementsByTagName("lmaid"))
					{
						XmlNode name = lmaid.ParentNode["name"], package = lmaid.ParentNode["package"];
						string dir = package == null ? null : Path.Combine(data, package.InnerText.Trim());
						items.Add("[" + Js(Path.GetFileName(featDir)) + ", " + Js(lmaid.InnerText.Trim()) + ", " + Js(name != null ? name.InnerText : lmaid.InnerText)
							+ (dir == null ? "" : ", " + Js(host + "package/" + Id(data, dir) + ".zip") + ", " + Js(Zip(new Node { Dir = dir }).Length.ToString()) + ", " + Js("v" + Id(data, dir))) + "]");
					}
				}
			return File.ReadAllText(Path.Combine(data, "shop", "main.html")).Replace("/*ITEMS*/", string.Join(",\n\t", items));
		}
	}
}
