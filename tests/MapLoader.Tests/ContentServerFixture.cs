using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace MapLoader.Tests
{
	// Starts the content server stand-in once per test run on 127.0.0.1 and returns its base URL
	// (e.g. http://127.0.0.1:PORT/). It serves the shipped data folder in place; with copyData
	// (on the first call) it serves a temporary copy that tests may change (DataFolder).
	public static class ContentServerFixture
	{
		static HttpListener s_listener;
		static string s_url;
		public static string DataFolder { get; private set; }

		public static string Start(bool copyData = false)
		{
			lock (typeof(ContentServerFixture))
			{
				if (s_url != null) return s_url;
				string data = ShippedData();
				if (copyData)
				{
					string copy = Path.Combine(Path.GetTempPath(), "cs-data-" + Guid.NewGuid().ToString("N"));
					foreach (string f in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
					{
						string to = Path.Combine(copy, f.Substring(data.Length).TrimStart('/', '\\'));
						Directory.CreateDirectory(Path.GetDirectoryName(to));
						File.Copy(f, to);
					}
					data = copy;
				}
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				string url = "http://127.0.0.1:" + port + "/";
				s_listener = ContentServer.Program.Start(url, data);
				DataFolder = data;
				AppDomain.CurrentDomain.DomainUnload += (s, e) => s_listener.Close();
				return s_url = url;
			}
		}

		// the data folder beside ContentServer.exe, else stubs/ContentServer/data above the tests
		static string ShippedData()
		{
			string beside = Path.Combine(Path.GetDirectoryName(typeof(ContentServer.Program).Assembly.Location), "data");
			if (Directory.Exists(beside)) return beside;
			for (DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(typeof(ContentServerFixture).Assembly.Location)); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "stubs", "ContentServer", "data");
				if (Directory.Exists(p)) return p;
			}
			throw new DirectoryNotFoundException("stubs/ContentServer/data");
		}
	}
}
