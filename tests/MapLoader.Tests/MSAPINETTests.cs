using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MSAPINET;
using NUnit.Framework;

namespace MapLoader.Tests
{
	[TestFixture, NonParallelizable]
	public class MSAPINETTests
	{
		MSAPI api = new MSAPI();
		string card;
		List<DownloadItem> roots;
		List<string> seen;
		ML_Message first;
		Action<ML_Message> onDownload, onUnzip, onDelete;

		[SetUp]
		public void SetUp()
		{
			roots = new List<DownloadItem>();
			seen = new List<string>();
			first = null;
			MapsService.Settings.ContentServer = ContentServerFixture.Start() + "shop/ml/";
			card = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(card);
			File.WriteAllText(Path.Combine(card, "phone.txt"), "model=Test\nimsi=1\nimei=2\nclient_id=maps2.0\nclient_version=2.0.1\ndevice=s60\nconnection=bt\n");
			MapsService.Settings.Cards = card;
			List<Phone> phones = new List<Phone>();
			List<PhoneDrive> drives = new List<PhoneDrive>();
			api.get_phones(phones);
			phones[0].get_drives(drives);
			api.select_drive(drives[0]);
			Assert.AreEqual(MSAPI.Result.rOK, api.download_catalog(drives[0], "en", roots));
			int thread = Thread.CurrentThread.ManagedThreadId;
			onDownload = m => Record("D", m, thread);
			onUnzip = m => Record("U", m, thread);
			onDelete = m => Record("X", m, thread);
			MSAPI.OnDownloadProgress += onDownload;
			MSAPI.OnUnzipProgress += onUnzip;
			MSAPI.OnDeleteProgress += onDelete;
		}

		[TearDown]
		public void TearDown()
		{
			MSAPI.OnDownloadProgress -= onDownload;
			MSAPI.OnUnzipProgress -= onUnzip;
			MSAPI.OnDeleteProgress -= onDelete;
			Directory.Delete(card, true);
		}

		void Record(string channel, ML_Message m, int thread)
		{
			Assert.AreEqual(thread, Thread.CurrentThread.ManagedThreadId);
			if (first == null) first = m;
			string s = channel + ":" + m.m_progress_type;
			if (seen.Count == 0 || seen[seen.Count - 1] != s) seen.Add(s);
		}

		static IEnumerable<DownloadItem> All(IEnumerable<DownloadItem> items)
		{
			return items.SelectMany(i => new[] { i }.Concat(All(i.sub_items())));
		}

		DownloadItem Find(DownloadItem.ItemType type, bool leaf)
		{
			return All(roots).First(i => i.type() == type && (i.sub_items().Count == 0) == leaf);
		}

		[Test]
		public void CatalogueTreeAndSizesOfPackageAndLeaves()
		{
			DownloadItem area = Find(DownloadItem.ItemType.ITEM_MAP, false);
			List<DownloadItem> leaves = All(area.sub_items()).Where(i => i.sub_items().Count == 0).ToList();
			Assert.IsTrue(leaves.All(l => l.type() == DownloadItem.ItemType.ITEM_MAP && l.content_size() > 0));
			Assert.IsTrue(All(roots).Any(i => i.type() == DownloadItem.ItemType.ITEM_VOICE));

			ulong size = 0, bytes = 0;
			List<DownloadItem> items = new List<DownloadItem>();
			List<uint> ids = new List<uint> { area.id(), leaves[0].id() };
			Assert.AreEqual(MSAPI.Result.rOK, api.get_download_size(ids, ref size, ref bytes, items));
			CollectionAssert.AreEquivalent(leaves.Select(l => l.id()), items.Select(i => i.id()));
			Assert.AreEqual(leaves.Aggregate(0UL, (s, l) => s + l.content_size()), bytes);
			Assert.AreEqual(leaves.Aggregate(0UL, (s, l) => s + l.download_size()), size);
		}

		[Test]
		public void DownloadUnpacksRecordsAndReportsProgress()
		{
			DownloadItem region = Find(DownloadItem.ItemType.ITEM_MAP, true);
			DownloadItem voice = Find(DownloadItem.ItemType.ITEM_VOICE, true);
			Assert.AreEqual(MSAPI.Result.rOK, api.download(new List<uint> { region.id() }));
			CollectionAssert.AreEqual(new[] { "D:PST_PACKAGE_STARTED", "D:PST_ITEM_STARTED", "D:PST_CONTENT_PROGRESS", "D:PST_ITEM_FINISHED", "D:PST_PACKAGE_FINISHED",
				"U:PST_PACKAGE_STARTED", "U:PST_ITEM_STARTED", "U:PST_CONTENT_PROGRESS", "U:PST_ITEM_FINISHED", "U:PST_PACKAGE_FINISHED" }, seen);
			Assert.AreEqual(region.download_size(), first.m_bytes_1);
			Assert.IsNotEmpty(Directory.GetFiles(Path.Combine(card, "maps"), "*", SearchOption.AllDirectories));

			Assert.AreEqual(MSAPI.Result.rOK, api.download(new List<uint> { voice.id() }));
			List<uint> regions = new List<uint>();
			List<VoiceItem> voices = new List<VoiceItem>();
			api.GetRegionList(regions);
			api.GetVoicesList(voices);
			CollectionAssert.AreEqual(new[] { region.id() }, regions);
			Assert.AreEqual(voice.id(), voices.Single().id);
			Assert.IsTrue(voices[0].fvalid);
			Assert.AreEqual(voice.title(), voices[0].voice);
		}

		[Test]
		public void DeleteAllMapsEmptiesWhatWasRecorded()
		{
			DownloadItem area = Find(DownloadItem.ItemType.ITEM_MAP, false);
			Assert.AreEqual(MSAPI.Result.rOK, api.download(new List<uint> { area.id() }));
			seen.Clear();
			Assert.AreEqual(MSAPI.Result.rOK, MSAPI.delete_all_maps());
			Assert.AreEqual("X:PST_PACKAGE_STARTED", seen.First());
			Assert.AreEqual("X:PST_PACKAGE_FINISHED", seen.Last());
			Assert.IsEmpty(Directory.GetFiles(Path.Combine(card, "maps"), "*", SearchOption.AllDirectories));
			List<uint> regions = new List<uint>();
			api.GetRegionList(regions);
			Assert.IsEmpty(regions);
		}

		[Test]
		public void CancelledDownloadStopsAndReportsIt()
		{
			Action<ML_Message> cancel = m => api.cancel_operation();
			MSAPI.OnDownloadProgress += cancel;
			MSAPI.Result result = api.download(new List<uint> { Find(DownloadItem.ItemType.ITEM_MAP, false).id() });
			MSAPI.OnDownloadProgress -= cancel;
			Assert.AreEqual(MSAPI.Result.rCancelled, result);
			Assert.IsFalse(seen.Any(s => s.StartsWith("U:")));
			Assert.IsFalse(Directory.Exists(Path.Combine(card, "maps")));
		}

		[Test]
		public void NoServerIsAConnectionError()
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			MapsService.Settings.ContentServer = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/shop/ml/";
			probe.Stop();
			Assert.AreEqual(MSAPI.Result.rConnection_Error, api.initialize());
		}

		[Test]
		public void LockFileRefusesASecondInstance()
		{
			MapsService.Host.LockPath = Path.Combine(card, "lock");
			Assert.IsFalse(new MSAPIAlreadyRunning().AlreadyRunning());
			Assert.IsTrue(new MSAPIAlreadyRunning().AlreadyRunning());
		}
	}
}
