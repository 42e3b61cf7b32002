/*
 * Checks the MSAPINET catalogue against the fixture's content server. A temporary card folder with
 * a phone.txt gives one phone and one drive, and the catalogue for that drive is downloaded into a
 * list of root items. All flattens that tree so the test can pick a map area that has children and
 * collect its leaves. get_download_size is then asked for the area together with one of its own
 * leaves, and must answer with each leaf once and the sums of their sizes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MSAPINET;
using NUnit.Framework;

namespace MapLoader.Tests
{
	[TestFixture, NonParallelizable]
	public class MSAPINETTests
	{
		static IEnumerable<DownloadItem> All(IEnumerable<DownloadItem> items)
		{
			// Walks depth first, each item before its sub items; an item with no sub items yields
			// only itself, so the recursion ends at the leaves.
			return items.SelectMany(i => new[] { i }.Concat(All(i.sub_items())));
		}

		// MSAPINET builds the catalogue's tree from the parent ids and sums the sizes of the packages asked for
		[Test]
		public void CatalogueTreeAndSizesOfPackageAndLeaves()
		{
			MSAPI api = new MSAPI();
			MapsService.Settings.ContentServer = ContentServerFixture.Start() + "shop/ml/";
			string card = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(card);
			File.WriteAllText(Path.Combine(card, "phone.txt"), "model=Test\nclient_id=maps2.0\nclient_version=2.0.1\n");
			MapsService.Settings.Cards = card;
			List<Phone> phones = new List<Phone>();
			List<PhoneDrive> drives = new List<PhoneDrive>();
			List<DownloadItem> roots = new List<DownloadItem>();
			api.get_phones(phones);
			phones[0].get_drives(drives);
			Assert.AreEqual(MSAPI.Result.rOK, api.download_catalog(drives[0], "10", roots));
			Directory.Delete(card, true);

			// The first map item that has children, in depth-first order; its leaves are checked
			// to be maps that carry a parent id.
			DownloadItem area = All(roots).First(i => i.type() == DownloadItem.ItemType.ITEM_MAP && i.sub_items().Count > 0);
			List<DownloadItem> leaves = All(area.sub_items()).Where(i => i.sub_items().Count == 0).ToList();
			Assert.IsTrue(leaves.All(l => l.type() == DownloadItem.ItemType.ITEM_MAP && l.parent_id() != 0));
			Assert.IsTrue(All(roots).Any(i => i.type() == DownloadItem.ItemType.ITEM_VOICE));

			ulong size = 0, bytes = 0;
			List<DownloadItem> items = new List<DownloadItem>();
			// The leaf is asked for next to its own area, so the expected answer (each leaf once)
			// shows the repeat is dropped; e.g. leaves of 3 and 5 bytes give bytes 8, not 11.
			Assert.AreEqual(MSAPI.Result.rOK, api.get_download_size(new List<uint> { area.id(), leaves[0].id() }, ref size, ref bytes, items));
			CollectionAssert.AreEquivalent(leaves.Select(l => l.id()), items.Select(i => i.id()));
			// bytes is checked against the leaves' content sizes and size against their download
			// sizes.
			Assert.AreEqual(leaves.Aggregate(0UL, (s, l) => s + l.content_size()), bytes);
			Assert.AreEqual(leaves.Aggregate(0UL, (s, l) => s + l.download_size()), size);
		}
	}
}
