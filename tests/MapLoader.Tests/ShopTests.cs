using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MapLoader20;
using MapLoader20.UIElements;
using NUnit.Framework;
using Prodige.Drawing;
using Path = System.IO.Path;

namespace MapLoader.Tests
{
	// The shop tab, in MapLoader20Tests' running program with its dialog answers. The browser has no
	// engine here, so the tests call the handlers that the page loading and its script would call.
	public partial class MapLoader20Tests
	{
		static string Server { get { return MapsService.Settings.ContentServer.Replace("shop/ml/", ""); } }

		[Test]
		public void ShopTabGoesToTheShopPageForThePhone()
		{
			LogShows("start navigate to " + Server + "shop/ml/src_20/main.html?lang=" + Program.LanguageCode() + "&version=v2.0.1&imsi=2&imei=1", () => OpenShop());
		}

		[Test]
		public void ShopBuyNeedingMoreSpaceThanTheCardHasIsRefused()
		{
			OpenShop();
			Assert.AreEqual(1, Buy(Server + "package/1.zip", 1L << 50));
			Assert.IsTrue(Shown(Form1.S40 ? "ENOTENOUGHSPACES40" : "ENOTENOUGHSPACE"));
			Assert.IsFalse(Shown("_DISCLAIMER_PURCHASE") || Directory.Exists(Path.Combine(Form1.CurrentDrive.Drive.home_path(), "guides")));
		}

		[Test]
		public void ShopBuyThatFitsLoadsTheItemAfterTheDisclaimerThenGoesToThePurchasePage()
		{
			PageShop page = OpenShop();
			JS_Connector js = null;
			Ui(() => js = Script());
			string card = Form1.CurrentDrive.Drive.home_path();
			uint france = Form1.CurrentDrive.Downloaditems.Single(i => i.title() == "Europe").sub_items().Single(i => i.title() == "France").id();
			answers["_DISCLAIMER_PURCHASE"] = Yes;
			try
			{
				// the purchase page is not shown (no engine); the program's log says where it goes
				LogShows("start navigate to " + Server + "MapLoader/index.jsp?", () =>
				{
					Assert.AreEqual(0, Buy(Server + "package/" + france + ".zip", 1000));
					WaitFor(() => Shown("DOWNLOADSUCCESS"));
				});
				// the purchase page's reply to ?op=download: the licence server refuses
				MethodInfo navigating = typeof(PageShop).GetMethod("_web_control_Navigating", BindingFlags.NonPublic | BindingFlags.Instance);
				Ui(() => navigating.Invoke(page, new object[] { null, new WebBrowserNavigatingEventArgs(new Uri(Server + "MapLoader/index.jsp?op=download"), "") }));
				WaitFor(() => Shown("_NOLICENSE"));
			}
			finally
			{
				answers.Remove("_DISCLAIMER_PURCHASE");
				Ui(() => js.OnPurchase(1));
			}
			Assert.IsTrue(Shown("_DISCLAIMER_PURCHASE") && File.Exists(Path.Combine(card, "guides", france + ".zip")));
		}

		[Test]
		public void ShopLocalisedNamesComeFromListXmlWithAFallbackVersion()
		{
			Serve();
			Assert.AreEqual("Drive & Walk Europe", LocalizedAID.GetLocalizedName("DW-EUR", "10", "v2.0", "DriveWalk"));
			Assert.AreEqual("Drive Europe", LocalizedAID.GetLocalizedName("DW-EUR", "10", "v1.0", "drivewalk"));
			Assert.AreEqual("City guide Berlin", LocalizedAID.GetLocalizedName("GD-BER", "10", "v2.0", "Guide"));
			Assert.IsNull(LocalizedAID.GetLocalizedName("GD-XX", "10", "v2.0", "Guide"));
		}

		// points the program's content and licence server settings at the fixture's server
		static void Serve()
		{
			typeof(Program).GetField("_content_server", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Server + "shop/ml/");
			typeof(Program).GetField("_pelvatia_server", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Server);
		}

		// enters the shop tab; the page it goes to would read the licence list when loaded (no engine here)
		static PageShop OpenShop()
		{
			Serve();
			// an earlier test's work (e.g. a catalogue reload) may still run: wait until no box stays open
			WaitFor(() => Enumerable.Range(0, 3).All(i => Idle()));
			PageShop page = null;
			Ui(() =>
			{
				Find<TopButton>(Canvas().Picture).Single(t => t.Text == Program.GetString("_SERVICES")).OnClick(new InputEventArgs());
				page = Find<PageShop>(Canvas().Picture).Single();
			});
			typeof(PageShop).GetField("ob_licenses", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(page, new PelvatiaLicenses(Server + "MapLoader/MapLoaderServlet", "1", "2", "3", Program.LanguageCode(), "v2.0.1"));
			return page;
		}

		// the program logs the text while or soon after the action runs
		static void LogShows(string text, Action action)
		{
			StringWriter log = new StringWriter();
			TextWriter shared = TextWriter.Synchronized(log);	// the program logs from several threads
			TextWriterTraceListener listener = new TextWriterTraceListener(shared);
			TraceSwitch level = (TraceSwitch)typeof(Program).GetField("trace_level", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			TraceLevel before = level.Level;
			level.Level = TraceLevel.Info;
			Trace.Listeners.Add(listener);
			try
			{
				action();
				WaitFor(() => { lock (shared) return log.ToString().Contains(text); });
			}
			finally
			{
				Trace.Listeners.Remove(listener);
				level.Level = before;
			}
		}

		static bool Idle()
		{
			bool idle = false;
			Ui(() => idle = !Application.OpenForms.OfType<TranslucentForm>().Any(f => f.Visible));
			return idle;
		}

		static JS_Connector Script()
		{
			return (JS_Connector)Canvas().Controls.OfType<WebBrowser>().Single().ObjectForScripting;
		}

		// the page's buy button: a guide with its file
		static int Buy(string uri, long size)
		{
			int result = -1;
			Ui(() =>
			{
				JS_Connector js = Script();
				js.setBuyParameter("feature", "guides", 1);
				js.setBuyParameter("lmaid", "GD-BER", 0);
				js.setBuyParameter("name", "City guide Berlin", 0);
				js.setBuyParameter("uri", uri, 0);
				result = js.setBuyParameter("filesize", size.ToString(), 2);
			});
			return result;
		}
	}
}
