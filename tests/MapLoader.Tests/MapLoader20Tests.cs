/*
 * Drives MapLoader20 end to end from NUnit. Start prepares a private config folder, a copied
 * content server and two card folders, then runs Main on an STA thread and records the first
 * screen before any test runs. Each test hands its steps to Ui, which blocks until the timer's
 * Answer has posted them to the main form. WaitFor polls for effects on disk, in the recorded
 * dialog texts or in the program's static state. The static answers, shown and work are shared by
 * the test thread and the UI thread, and tests that change answers or settings put them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MapLoader20;
using MapLoader20.UIElements;
using MLCustomList;
using MSAPINET;
using NUnit.Framework;
using Prodige.Drawing;
using Path = System.IO.Path;

namespace MapLoader.Tests
{
	// MapLoader20 runs through Program.Main on its own UI thread for the whole fixture, against its
	// own content server and card folders. Its modal dialogs are answered from a timer on the UI
	// thread: the dialog's drawn text is recorded, then the answer registered for it (by resource
	// key) runs, else the dialog is closed (Cancel). The same timer hands the tests' work (Ui) to
	// the UI thread, so it runs there as the program's own event handlers do.
	[TestFixture, NonParallelizable]
	public partial class MapLoader20Tests
	{
		/// <summary>
		/// Drawn text of every modal dialog Answer has met; locked because the UI thread adds to it
		/// while tests read it.
		/// </summary>
		static readonly List<string> shown = new List<string>();
		/// <summary>
		/// Resource key to the handler for a dialog whose text contains that key's string; entries
		/// live for the whole fixture, so tests that change them remove or restore them.
		/// </summary>
		static readonly Dictionary<string, Action<Form>> answers = new Dictionary<string, Action<Form>>();
		/// <summary>
		/// Enter, which these answers use for yes or OK.
		/// </summary>
		static readonly Action<Form> Yes = f => Key(f, '\r');
		/// <summary>
		/// Steps that Ui enqueues and Answer drains onto the UI thread.
		/// </summary>
		static readonly Queue<Action> work = new Queue<Action>();
		/// <summary>
		/// The start fields keep what the first screen showed, since later tests change the current
		/// card and the dialogs seen.
		/// </summary>
		string data, card1, card2, startCard, startText;
		List<string> startTabs;
		bool startHelp;
		Thread ui;

		[OneTimeSetUp]
		public void Start()
		{
			// One fresh folder per run holds the config home, the server data, the cards and the
			// lock file.
			string tmp = Path.Combine(Path.GetTempPath(), "ml20-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", tmp);
			// the shop's HttpUtility would start Mono's HttpRuntime, whose config system does not read this process's .config
			System.Web.Util.HttpEncoder.Current = System.Web.Util.HttpEncoder.Default;
			data = StartServer(tmp);
			card1 = NewCard(tmp, "card1", "2.0.1");
			card2 = NewCard(tmp, "card2", "2.0.1");
			MapsService.Settings.Cards = card1 + ";" + card2;
			// A lock still held in this process would make Main refuse to start, as
			// ASecondInstanceIsRefused shows.
			ReleaseInstanceLock();
			MapsService.Host.LockPath = Path.Combine(tmp, "lock");
			// The drive chooser takes its first entry, card1.
			answers["CHOOSEDRIVE"] = f => { Key(f, '1'); Key(f, '\r'); };
			// The help dialog ticks its first check box and closes;
			// HelpStaysAwayAfterDoNotShowAgain checks that the tick was stored.
			answers["HELP"] = f => { Element box = Find<MapLoader20.UIElements.CheckBox>(((TranslucentForm)f).Picture).First().Elements.First(); box.OnClick(new InputEventArgs()); f.Close(); };
			// The timer is created on this thread so its Tick runs inside the message loop Main
			// starts; without it no dialog is answered and no Ui step runs.
			ui = new Thread(() =>
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += Answer;
				timer.Start();
				// Main is non-public, so it is called by reflection; Stop closes the main form and
				// then joins this thread.
				typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
			});
			// WinForms needs a single-threaded apartment.
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			// Tabs goes through Ui, which can only run once Main's loop is turning, so this also
			// waits for the loop.
			WaitFor(() => Program.MainForm != null && Program.MainForm.Visible && Tabs().Count > 0);
			startCard = Form1.CurrentDrive.Drive.home_path();
			Ui(() => startText = Texts(Canvas().Picture));
			startTabs = Tabs().Select(t => t.Text).ToList();
			// shown is still unclear at this point (SetUp runs later), so it still holds the
			// dialogs of the start.
			startHelp = Shown("HELP");
		}

		[SetUp]
		public void ForgetMessages()
		{
			// Each test sees only the dialogs shown while it runs.
			lock (shown)
				shown.Clear();
		}

		[OneTimeTearDown]
		public void Stop()
		{
			// Closing goes through the UI thread; the join below fails the teardown if Main has
			// not returned within 10 s.
			Ui(() => Program.MainForm.Close());
			Assert.IsTrue(ui.Join(10000));
			// Frees the lock so a later Main in this process can take it.
			ReleaseInstanceLock();
		}

		[Test]
		public void StartShowsTheCardAndOneTabPerCatalogueRoot()
		{
			Assert.AreEqual(card1, startCard);
			// The model and version are the values NewCard writes.
			StringAssert.Contains(Program.FormatString("_CURRENT_DRIVE", "Example Phone 100", "2.0.1"), startText);
			CollectionAssert.AreEqual(new[] { "Europe", "North America", "Voices", "Services" }, startTabs);
		}

		[Test]
		public void ChoosingTheSecondCardMakesItCurrent()
		{
			// Not put back, so the chooser keeps taking the second entry until a test sets another
			// answer.
			answers["CHOOSEDRIVE"] = f => { Key(f, '2'); Key(f, '\r'); };
			Ui(() => Program.MainForm.OnSelectDrive());
			Assert.AreEqual(card2, Form1.CurrentDrive.Drive.home_path());
		}

		[Test]
		public void MakingATabActiveLeavesThePreviouslyActiveTab()
		{
			Page_ML europe = null, voices = null;
			Ui(() =>
			{
				Tab("Europe");
				// Active is set directly, not by a click, to check that the setter alone hides the
				// page of the tab that was active.
				TopButton.Active = Find<TopButton>(Canvas().Picture).Single(t => t.Text == "Voices");
				europe = Find<TopButton>(Canvas().Picture).Single(t => t.Text == "Europe").Page;
				voices = TopButton.Active.Page;
			});
			Assert.IsFalse(europe.Visible || europe.ControlVisible);
			Assert.IsTrue(voices.Visible && voices.ControlVisible);
		}

		[Test]
		public void ADownloadPageCanBeBuiltWithoutAnId()
		{
			Ui(() => new PageDownload().Dispose());
		}

		[Test]
		public void AddingAChildOfAListedItemOrAnItemTwiceIsRefused()
		{
			Ui(() =>
			{
				// ListDownload is static, so items left by other tests are cleared first.
				PageDownload.ListDownload.Items.Clear();
				Tab("Europe");
				Pick("Germany", true);
				Pick("France", true);
				// The second France is the duplicate.
				Pick("France", true);
				// Opens Germany so its child Berlin is listed; adding Berlin while Germany is
				// listed is refused.
				Pick("Germany", false);
				Pick("Berlin", true);
			});
			Assert.IsTrue(Shown("EMAPDUPLICATE") && Shown("ALREADYCONTAINED"));
			Assert.AreEqual(2, PageDownload.ListDownload.Items.Count);
		}

		[Test]
		public void DownloadingTwoRegionsAndAVoicePutsThemOnTheCard()
		{
			Ui(() =>
			{
				PageDownload.ListDownload.Items.Clear();
				Tab("Europe");
				Pick("France", true);
				Pick("Germany", false);
				Pick("Berlin", true);
				Tab("Voices");
				Pick("English", true);
				// Adds France, Berlin and the English voice, then starts the download.
				Program.MainForm.OnDownload(PageDownload.ListDownload);
			});
			WaitFor(() => Shown("DOWNLOADSUCCESS"));
			string card = Form1.CurrentDrive.Drive.home_path();
			Assert.IsTrue(File.Exists(Path.Combine(card, "maps/France/roads.txt")) && File.Exists(Path.Combine(card, "maps/Berlin/roads.txt")));
			Assert.IsTrue(File.Exists(Path.Combine(card, "voices/English_US/prompts.txt")));
			// A successful download empties the list.
			Assert.AreEqual(0, PageDownload.ListDownload.Items.Count);
		}

		[Test]
		public void DownloadingAnEmptyListSaysNoMapsSelected()
		{
			Ui(() => { PageDownload.ListDownload.Items.Clear(); Program.MainForm.OnDownload(PageDownload.ListDownload); });
			Assert.IsTrue(Shown("ENOMAPSSELECTED"));
		}

		// the download is held until the cancel question is answered, or (late) until the question is open
		[TestCase(false, "Canada")]
		[TestCase(true, "USA")]
		public void ACancelTakesTheItemOffTheCardUnlessTheDownloadHasEnded(bool late, string region)
		{
			// started marks the first content progress; go releases the download thread held in
			// the progress delegate.
			ManualResetEvent started = new ManualResetEvent(false), go = new ManualResetEvent(false);
			// Blocks the progress sender, for up to 10 s, so the download cannot end before the
			// test cancels; once go is set, later progress passes straight through.
			Form1.ProgressDelegate hold = m => { if (m.m_progress_type == ML_Message.ProgressType.PST_CONTENT_PROGRESS && started.Set()) go.WaitOne(10000); };
			Form question = null;
			// The question is not answered but kept open, and its form is stored so the test
			// decides when to answer it.
			answers["CANCELDOWNLOADQUESTION"] = f => question = f;
			Program.MainForm.OnDownloadProgressDelegate += hold;
			try
			{
				// Picks region on the North America tab and starts its download on the UI thread.
				Ui(() => { PageDownload.ListDownload.Items.Clear(); Tab("North America"); Pick(region, true); Program.MainForm.OnDownload(PageDownload.ListDownload); });
				Assert.IsTrue(started.WaitOne(10000));
				// Escape on the progress box asks to cancel; this uses BeginInvoke, not Ui,
				// because Ui would block until the modal question closed.
				Program.MainForm.BeginInvoke(new MethodInvoker(() => Application.OpenForms.OfType<ProgressMessageBox>().Single().progressMsgBoxView.HandleKey((char)27)));
				WaitFor(() => question != null);
				// Late: the download is allowed to finish while the question is still open.
				if (late)
				{
					go.Set();
					WaitFor(() => Shown("DOWNLOADSUCCESS"));
				}
				// Enter answers yes to the cancel.
				Ui(() => Key(question, '\r'));
				Ui(() => go.Set());	// runs after AskCancel has taken the answer
				WaitFor(() => Shown(late ? "DOWNLOADSUCCESS" : "DOWNLOADBEINGCANCELLED") && Idle());
			}
			finally
			{
				// Removed in finally so later downloads are not held.
				Program.MainForm.OnDownloadProgressDelegate -= hold;
				answers.Remove("CANCELDOWNLOADQUESTION");
			}
			// A cancel before the end leaves neither the region's folder nor its line in
			// installed.txt; a late one keeps both.
			Assert.AreEqual(late, Directory.Exists(Path.Combine(Form1.CurrentDrive.Drive.home_path(), "maps", region)));
			string installed = Path.Combine(Form1.CurrentDrive.Drive.home_path(), "installed.txt");
			Assert.AreEqual(late, File.Exists(installed) && File.ReadAllText(installed).Contains(region));
		}

		[Test]
		public void ClearMapsEmptiesTheCardsMaps()
		{
			string card = Form1.CurrentDrive.Drive.home_path();
			Directory.CreateDirectory(Path.Combine(card, "maps/Berlin"));
			// One tab-separated record naming the Berlin folder, so the program has maps to clear.
			File.WriteAllText(Path.Combine(card, "installed.txt"), "1\tRegion\t1.2.0\t1\t\tmaps/Berlin\tBerlin\n");
			answers["DELETEMAPSQUESTION"] = Yes;
			Ui(() => Program.MainForm.OnClearMaps());
			WaitFor(() => Shown("MAPSDELETED"));
			Assert.IsFalse(Directory.Exists(Path.Combine(card, "maps/Berlin")));
		}

		[Test]
		public void OldMapDataIsUpdatedAndItsRegionsComeBack()
		{
			// France's catalogue id, so the old card's record names a region the catalogue has.
			uint france = Form1.CurrentDrive.Downloaditems.Single(i => i.title() == "Europe").sub_items().Single(i => i.title() == "France").id();
			// card3 reports maps_version 1.0.0, against 2.0.1 on the other cards.
			string card3 = NewCard(Path.GetDirectoryName(card1), "card3", "1.0.0");
			File.WriteAllText(Path.Combine(card3, "installed.txt"), france + "\tRegion\t1.0.0\t77\t\tmaps/France\tFrance\n");
			MapsService.Settings.Cards = card1 + ";" + card2 + ";" + card3;
			// card3 is third in Cards, so the chooser answers '3'.
			answers["CHOOSEDRIVE"] = f => { Key(f, '3'); Key(f, '\r'); };
			answers["MAPDATAUPDATE"] = Yes;
			Ui(() => Program.MainForm.OnSelectDrive());
			WaitFor(() => Shown("NEWFEATURES"));
			// After the update, phone.txt carries the new version and the listed region is on the
			// card again.
			StringAssert.Contains("maps_version=2.0.1", File.ReadAllText(Path.Combine(card3, "phone.txt")));
			Assert.IsTrue(File.Exists(Path.Combine(card3, "maps/France/roads.txt")));
		}

		// the card cannot be read while its space is checked (the worker's read meets a sharing violation)
		[Test]
		public void ASpaceCheckThatFailsStillEndsTheCheck()
		{
			// A DriveInfo of its own on the current card; _worker is read by reflection to see
			// when its check stops.
			MapLoader20.DriveInfo drive = new MapLoader20.DriveInfo(Form1.CurrentDrive.Drive);
			System.ComponentModel.BackgroundWorker worker = (System.ComponentModel.BackgroundWorker)typeof(MapLoader20.DriveInfo).GetField("_worker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(drive);
			FileStream busy = null;
			try
			{
				Ui(() =>
				{
					// Start and the open run under Card.Sync, so a worker that takes the same lock
					// reaches the card only after phone.txt is held with FileShare.None.
					lock (MapsService.Card.Sync)
					{
						drive.Start();
						busy = File.Open(Path.Combine(drive.Drive.home_path(), "phone.txt"), FileMode.Open, FileAccess.Read, FileShare.None);
					}
				});
				// IsBusy is read through Ui; the file is released in finally only after the worker
				// has stopped.
				WaitFor(() => { bool running = true; Ui(() => running = worker.IsBusy); return !running; });
			}
			finally { if (busy != null) busy.Dispose(); }
			// Even after the failed read, Wait returns in time and the drive counts as checked.
			Assert.IsTrue(drive.Wait(5000));
			Assert.IsTrue(drive.IsChecked);
		}

		// the card's voice record cannot be read, so the voice data update fails
		[Test]
		public void AFailedVoiceUpdateIsReportedAndNotOfferedAgain()
		{
			string card4 = NewCard(Path.GetDirectoryName(card1), "card4", "2.0.1"), cards = MapsService.Settings.Cards;
			// Appends a second voices_version line to what NewCard wrote.
			File.AppendAllText(Path.Combine(card4, "phone.txt"), "voices_version=1.0.0\n");
			File.WriteAllText(Path.Combine(card4, "installed.txt"), "x\tVoice\t1.0.0\t1\t\tvoices/English_US\tEnglish\n");
			Action<Form> choose = answers["CHOOSEDRIVE"];
			int asked = 0;
			// The chooser lists only online drives, so the key is card4's place among them counted
			// from '1'; e.g. index 2 gives '3'.
			answers["CHOOSEDRIVE"] = f =>
			{
				List<MapLoader20.DriveInfo> online = new List<MapLoader20.DriveInfo>();
				foreach (MapLoader20.DriveInfo d in Program.MainForm.Drives)
					if (d.is_online)
						online.Add(d);
				Key(f, (char)('1' + online.FindIndex(d => d.Drive.home_path() == card4)));
				Key(f, '\r');
			};
			// asked again only when the failure passed as success: the card is mended so that the loop ends
			answers["VOICEDATAUPDATE"] = f => { if (++asked > 1) File.Delete(Path.Combine(card4, "installed.txt")); Yes(f); };
			MapsService.Settings.Cards = cards + ";" + card4;
			try
			{
				Ui(() => Program.MainForm.OnSelectDrive());
				// Ends on either error box, or on a second question.
				WaitFor(() => Shown("EMMC") || Shown("_ERR_DOWNLOAD_GUIDE") || asked > 1);
				// Three Idle checks in a row, each its own Ui round, so a box that opens between
				// rounds is not missed.
				WaitFor(() => Enumerable.Range(0, 3).All(i => Idle()));
				Assert.AreEqual(1, asked);
				Assert.IsFalse(Shown("RESTART"));
			}
			finally
			{
				answers.Remove("VOICEDATAUPDATE");
				// card4 is taken away and the first entry chosen, so the current card leaves card4
				// before the old chooser answer comes back.
				File.Delete(Path.Combine(card4, "phone.txt"));
				MapsService.Settings.Cards = cards;
				answers["CHOOSEDRIVE"] = f => { Key(f, '1'); Key(f, '\r'); };
				Ui(() => Program.MainForm.OnSelectDrive());
				answers["CHOOSEDRIVE"] = choose;
			}
		}

		// a new box shows no tick until it is clicked; each click flips it
		[Test]
		public void ACheckBoxShowsItsTickOnlyWhileChecked()
		{
			List<bool> ticks = new List<bool>();
			Ui(() =>
			{
				MapLoader20.UIElements.CheckBox box = new MapLoader20.UIElements.CheckBox();
				Polyline tick = box.Elements.OfType<Polyline>().Single();
				// The tick is read before each click: new, after one click, after two.
				for (int i = 0; i < 3; i++, box.Elements.First().OnClick(new InputEventArgs()))
					ticks.Add(tick.Visible);
			});
			CollectionAssert.AreEqual(new[] { false, true, false }, ticks);
		}

		[Test]
		public void HelpStaysAwayAfterDoNotShowAgain()
		{
			// At start the help dialog was shown and answered by ticking its box (see Start).
			Assert.IsTrue(startHelp);
			// A fresh Prefs read from the store shows that the tick was saved.
			Prefs.Instance = new Prefs();
			Prefs.Load();
			Assert.IsFalse(Prefs.Instance.ShowAtStartup);
		}

		[Test]
		public void MassStorageModeIsStoredAndLoadedWithThePreferences()
		{
			// An int field; this test sets it to 1 and writes -1 back afterwards.
			FieldInfo mode = typeof(Prefs).GetField("_massstoragemode", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			Prefs.Load();
			try
			{
				mode.SetValue(Prefs.Instance, 1);
				Prefs.Store();
				Prefs.Instance = new Prefs();
				Prefs.Load();
				Assert.IsTrue(Prefs.Instance.MassStorageMode);
			}
			finally { mode.SetValue(Prefs.Instance, -1); Prefs.Store(); }
		}

		[Test]
		public void VerboseTracingKeepsMessagesWithPlaceholders()
		{
			// The program's trace switch, raised to Verbose for this one call.
			System.Diagnostics.TraceSwitch level = (System.Diagnostics.TraceSwitch)typeof(Program).GetField("trace_level", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			System.Diagnostics.TraceLevel was = level.Level;
			level.Level = System.Diagnostics.TraceLevel.Verbose;
			// The recorded box text must hold the resource string formatted with the result.
			try { Ui(() => Program.ShowResMsgBox("_ERR_MSAPI", MSAPI.Result.failed)); }
			finally { level.Level = was; }
			lock (shown)
				Assert.IsTrue(shown.Any(t => t.Contains(string.Format(Program.GetString("_ERR_MSAPI"), MSAPI.Result.failed))));
		}

		// the download is refused for lacking the "MZ" mark or a trusted signature
		[TestCase("not a program")]
		[TestCase("MZ, but not signed")]
		public void ANewerVersionIsOfferedAndAnOlderOneIsNot(string program)
		{
			// data is the folder the fixture's server serves, so the update files are offered from
			// there.
			Directory.CreateDirectory(Path.Combine(data, "update"));
			File.WriteAllText(Path.Combine(data, "update/MapLoader20.exe"), program);
			// Both start as Updated, so each assert shows a value that Update returned.
			AutoUpdate.UpdateStatus newer = AutoUpdate.UpdateStatus.Updated, older = newer;
			answers["UPDATEQUESTION"] = Yes;
			try
			{
				// 9.0.0 is offered as newer and answered yes; the download then fails for the file
				// written above.
				File.WriteAllText(Path.Combine(data, "update/info.txt"), "version=9.0.0\ndescription=Faster\n");
				Ui(() => newer = AutoUpdate.Update());
				File.WriteAllText(Path.Combine(data, "update/info.txt"), "version=1.0.0\n");
				Ui(() => older = AutoUpdate.Update());
			}
			finally { Directory.Delete(Path.Combine(data, "update"), true); Ui(Splash.CloseSplash); }
			Assert.AreEqual(AutoUpdate.UpdateStatus.DownloadFailed, newer);
			Assert.IsTrue(Shown("UPDATEQUESTION") && Shown("DOWNLOADFILECORRUPT"));
			Assert.AreEqual(AutoUpdate.UpdateStatus.NoUpdateNeeded, older);
		}

		[Test]
		public void TheOfflinePromptClearsTheFlagOnOkAndKeepsItOnCancel()
		{
			// The per-user Internet Settings key; SetIEOnline asks about GlobalUserOffline when it
			// is 1.
			const string key = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings";
			MethodInfo setOnline = typeof(Program).GetMethod("SetIEOnline", BindingFlags.NonPublic | BindingFlags.Static);
			bool ok = false, cancel = true;
			try
			{
				Microsoft.Win32.Registry.SetValue(key, "GlobalUserOffline", 1);
				answers["IEOFFLINE"] = Yes;
				Ui(() => ok = (bool)setOnline.Invoke(null, null));
				Assert.AreEqual(0, Microsoft.Win32.Registry.GetValue(key, "GlobalUserOffline", null));
				Microsoft.Win32.Registry.SetValue(key, "GlobalUserOffline", 1);
				// With no answer the timer closes the dialog, which is the Cancel case.
				answers.Remove("IEOFFLINE");
				Ui(() => cancel = (bool)setOnline.Invoke(null, null));
				Assert.AreEqual(1, Microsoft.Win32.Registry.GetValue(key, "GlobalUserOffline", null));
			}
			finally { Microsoft.Win32.Registry.SetValue(key, "GlobalUserOffline", 0); Ui(Splash.CloseSplash); }
			Assert.IsTrue(ok && !cancel && Shown("IEDENIED"));
		}

		[Test]
		public void ASecondInstanceIsRefused()
		{
			// A second Main runs on the test thread itself; it must return without replacing
			// MainForm.
			Form1 running = Program.MainForm;
			bool refused = false;
			// Created on the test thread, this timer ticks inside the second Main's message loop;
			// any modal form other than the program's translucent dialogs counts as the refusal.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is TranslucentForm)).ToList())
				{
					refused = true;
					f.Close();
				}
			};
			timer.Start();
			typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
			timer.Dispose();
			Assert.IsTrue(refused);
			Assert.AreSame(running, Program.MainForm);
		}

		// the seam: answers the modal dialogs that are open; hands the tests' work to the UI thread
		static void Answer(object sender, EventArgs e)
		{
			// Tag marks a dialog as handled, so each one is recorded and answered once even if it
			// stays open across ticks.
			foreach (TranslucentForm f in Application.OpenForms.OfType<TranslucentForm>().Where(f => f.Modal && f.Visible && f.Tag == null).ToList())
			{
				string text = Texts(f.Picture);
				f.Tag = text;
				Action<Form> answer;
				lock (shown)
				{
					shown.Add(text);
					// The first key whose string the text contains; when several keys match, the
					// dictionary's order decides; with no match the dialog is closed, as Cancel.
					answer = answers.Where(a => text.Contains(Program.GetString(a.Key))).Select(a => a.Value).FirstOrDefault();
				}
				(answer ?? (x => x.Close()))(f);
			}
			// Posted with BeginInvoke, so a step that opens a modal box does not hold up this tick
			// and a later tick can answer it.
			lock (work)
				while (work.Count > 0)
					Program.MainForm.BeginInvoke(work.Dequeue());
		}

		/// <summary>
		/// Matches the resource string in the program's current language anywhere in a recorded
		/// text.
		/// </summary>
		static bool Shown(string key)
		{
			lock (shown)
				return shown.Any(t => t.Contains(Program.GetString(key)));
		}

		static void Key(Form f, char c)
		{
			// OnKeyPress is protected, so it is invoked by reflection to reach the form's key
			// handling without a real key event.
			typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { new KeyPressEventArgs(c) });
		}

		static void Ui(Action action)
		{
			// An exception from the step is carried back and rethrown here so NUnit reports it on
			// the test thread.
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			lock (work)
				work.Enqueue(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
			Assert.IsTrue(done.WaitOne(60000));
			if (error != null)
				throw error;
		}

		static void WaitFor(Func<bool> condition)
		{
			// Polls every 50 ms, at most 600 times (about 30 s), then asserts once more so a
			// timeout fails on the condition's last value.
			for (int i = 0; i < 600 && !condition(); i++)
				Thread.Sleep(50);
			Assert.IsTrue(condition());
		}

		static Canvas Canvas()
		{
			return Program.MainForm.Controls.OfType<Canvas>().Single();
		}

		static List<TopButton> Tabs()
		{
			List<TopButton> tabs = null;
			// Ordered by Index so the list follows the tabs' order, not the drawing tree's.
			Ui(() => tabs = Find<TopButton>(Canvas().Picture).OrderBy(t => t.Index).ToList());
			return tabs;
		}

		// shows the tab's page at its first level
		static void Tab(string caption)
		{
			Find<TopButton>(Canvas().Picture).Single(t => t.Text == caption).OnClick(new InputEventArgs());
			while (Explorer().Items.Count > 0 && Explorer().Items[0].GetType() != typeof(MLItemList))
				Pick("\u25C4", false);
		}

		static MLCustomList.MLCustomList Explorer()
		{
			return Canvas().Controls.OfType<MLExplorer>().Single().Controls.OfType<MLCustomList.MLCustomList>().Single();
		}

		// selects the explorer row starting with text; runs its plus icon or opens it
		static void Pick(string text, bool plus)
		{
			MLCustomList.MLCustomList list = Explorer();
			// The first row whose text starts with the prefix, so a name also matches longer rows
			// that begin with it.
			list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(o => ((MLItemList)o)._text.StartsWith(text));
			(plus ? list.IconClickEventHandler : list.ItemClickEventHandler)(list, EventArgs.Empty);
		}

		static IEnumerable<T> Find<T>(Composite c) where T : Element
		{
			// Depth first: direct elements of type T, then those inside nested Composites.
			return c.Elements.OfType<T>().Concat(c.Elements.OfType<Composite>().SelectMany(Find<T>));
		}

		static string Texts(Composite c)
		{
			// Shape texts, nulls skipped, one per line; this is what Answer records and Shown
			// searches.
			return string.Join("\n", Find<Shape>(c).Select(s => s.Text).Where(t => t != null));
		}

		static string NewCard(string folder, string name, string mapsVersion)
		{
			string card = Path.Combine(folder, name);
			Directory.CreateDirectory(card);
			// imei 1 and imsi 2 are the values the shop URL test expects.
			File.WriteAllText(Path.Combine(card, "phone.txt"), "model=Example Phone 100\nimei=1\nimsi=2\niccid=3\nclient_id=maps2.0\nclient_version=2.0.1\n"
				+ "connection=bt\ndevice=s60\nmaps_version=" + mapsVersion + "\nvoices_version=2.0.1\n");
			return card;
		}

		// a content server of the fixture's own, on a copy of the shipped data
		static string StartServer(string tmp)
		{
			// The program is served from a copy, so tests that write update files leave the
			// shipped data alone.
			ContentServerFixture.Start();
			string copy = Path.Combine(tmp, "data");
			foreach (string f in Directory.GetFiles(ContentServerFixture.DataFolder, "*", SearchOption.AllDirectories))
			{
				// The path relative to DataFolder, with its leading '/' trimmed so Combine does
				// not treat it as rooted.
				string to = Path.Combine(copy, f.Substring(ContentServerFixture.DataFolder.Length).TrimStart('/'));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
			// Port 0 lets the system pick a free port; the listener is stopped so the server can
			// bind it.
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			ContentServer.Program.Start(url, copy);
			MapsService.Settings.ContentServer = url + "shop/ml/";
			return copy;
		}

		// the maps service keeps its one-instance lock for the process; the fixture starts from none
		static void ReleaseInstanceLock()
		{
			// s_lock holds the lock; disposing it frees the lock, and setting it to null lets the
			// next Main take it afresh.
			FieldInfo lockFile = typeof(MapsService.Host).GetField("s_lock", BindingFlags.NonPublic | BindingFlags.Static);
			if (lockFile.GetValue(null) != null)
				((IDisposable)lockFile.GetValue(null)).Dispose();
			lockFile.SetValue(null, null);
		}
	}
}
