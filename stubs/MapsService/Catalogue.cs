// Stand-in for the native maps-service library's catalogue client: fetches the content
// server's tab-separated catalogue over HTTP and keeps the last loaded tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace MapsService
{
	public static class Catalogue
	{
		static Dictionary<uint, Dictionary<string, string>> s_records = new Dictionary<uint, Dictionary<string, string>>();

		public static HttpWebResponse Get(string url)
		{
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Proxy = null;
			req.UserAgent = Settings.UserAgent;
			req.Timeout = 30000;
			return (HttpWebResponse)req.GetResponse();
		}

		public static uint U(Dictionary<string, string> rec, string key)
		{
			string v; uint n;
			return rec.TryGetValue(key, out v) && uint.TryParse(v, out n) ? n : 0;
		}

		public static ulong Size(Dictionary<string, string> rec, string key)
		{
			string v; ulong n;
			return rec.TryGetValue(key, out v) && ulong.TryParse(v, out n) ? n : 0;
		}

		// GET <server>catalog?pkg=&lang=&ver=&os=; throws WebException when the server doesn't answer
		public static List<Dictionary<string, string>> Fetch(string pkg, string lang, string ver, string os)
		{
			string url = Settings.ContentServer + "catalog?pkg=" + Uri.EscapeDataString(pkg ?? "") + "&lang=" + Uri.EscapeDataString(lang ?? "")
				+ "&ver=" + Uri.EscapeDataString(ver ?? "") + "&os=" + Uri.EscapeDataString(os ?? "");
			string text;
			using (HttpWebResponse resp = Get(url))
			using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
				text = reader.ReadToEnd();
			string[] lines = text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();
			List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
			if (lines.Length == 0) return list;
			string[] names = lines[0].Split('\t');
			foreach (string line in lines.Skip(1))
			{
				string[] f = line.Split('\t');
				Dictionary<string, string> rec = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < names.Length; i++) rec[names[i]] = i < f.Length ? f[i] : "";
				list.Add(rec);
			}
			return list;
		}

		// maps and voices for the card's client; replaces the kept tree
		public static List<Dictionary<string, string>> Load(Card card, string lang)
		{
			List<Dictionary<string, string>> list = Fetch("maploaderzippkg", lang, card.Get("client_version"), card.Get("device"));
			list.AddRange(Fetch("maploadervoicepkg", lang, card.Get("client_version"), card.Get("device")));
			lock (s_records)
				s_records = list.GroupBy(r => U(r, "id")).ToDictionary(g => g.Key, g => g.First());
			return list;
		}

		// ids expanded to their leaves, each once, in the order asked
		public static List<Dictionary<string, string>> Leaves(IEnumerable<uint> ids)
		{
			List<Dictionary<string, string>> leaves = new List<Dictionary<string, string>>();
			lock (s_records)
				foreach (uint id in ids) AddLeaves(id, leaves, 0);
			return leaves;
		}

		static void AddLeaves(uint id, List<Dictionary<string, string>> leaves, int depth)
		{
			Dictionary<string, string> rec;
			if (depth > 32 || !s_records.TryGetValue(id, out rec)) return;
			List<uint> children = s_records.Values.Where(r => U(r, "parent") == id).Select(r => U(r, "id")).ToList();
			if (children.Count == 0 && !leaves.Contains(rec)) leaves.Add(rec);
			foreach (uint child in children) AddLeaves(child, leaves, depth + 1);
		}
	}
}
