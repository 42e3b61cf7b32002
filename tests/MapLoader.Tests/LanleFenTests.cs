using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using LanleFen;
using LanleFen.UIElements;
using NUnit.Framework;
using Prodige.Drawing;
using MainForm = LanleFen.MainForm;
using Path = System.IO.Path;

namespace MapLoader.Tests
{
	// LanleFen's MainForm against the content server stand-in and card folders served by stubs/mlapi
	// (MLAPI_CONFIG names its settings). Modal dialogs are answered from a timer on the test thread:
	// each dialog's text is recorded in Shown, then it gets the answer registered for its resource
	// key (default: Enter); boxes without a button (UPDATINGMMC, DELETINGMAPS) close themselves.
	// STA: NUnit runs the fixture on its own thread, after the MTA fixtures (MapLoader20Tests runs
	// its program on another UI thread; under Mono a UI thread used before it keeps it from showing).
	[TestFixture, NonParallelizable, Apartment(System.Threading.ApartmentState.STA)]
	public class LanleFenTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static readonly string[] SelfClosing = { "UPDATINGMMC", "DELETINGMAPS" };
		readonly List<string> Shown = new List<string>();
		readonly Dictionary<string, Action<Form>> answers = new Dictionary<string, Action<Form>>();
		readonly HashSet<Form> seen = new HashSet<Form>();
		string tmp, updates;
		Timer timer;
		MainForm form;

		[OneTimeSetUp]
		public void Start()
		{
			tmp = Path.Combine(Path.GetTempPath(), "lanlefen-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", tmp);	// Prefs' prefs.xml
			updates = Path.Combine(tmp, "updates");
			Directory.CreateDirectory(Path.Combine(updates, "update"));
			ContentServer.Program.Start(ConfigurationManager.AppSettings["MapServer"], Path.Combine(Path.GetDirectoryName(typeof(ContentServer.Program).Assembly.Location), "data"));
			ContentServer.Program.Start(ConfigurationManager.AppSettings["UpdateServer"], updates);
			typeof(LanleFen.Program).GetField("_res", Any).SetValue(null, new ResourceManager(typeof(AppRes)));
		}

		[SetUp]
		public void Answerer()
		{
			Shown.Clear();
			answers.Clear();
			// Mono's WinForms context posts through one control made on the first UI thread (another
			// fixture's); the workers' completions must come back to this thread instead.
			Control marshal = new Control();
			marshal.CreateControl();
			FieldInfo post = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", Any);
			if (post != null)
				post.SetValue(null, marshal);
			timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms.OfType<TranslucentForm>().Where(f => f.Visible && !(f is ProgressMessageBox) && seen.Add(f)).ToArray())
				{
					string text = Text(f);
					Shown.Add(text);
					string key = Keys().FirstOrDefault(k => LanleFen.Program.GetString(k) == text);
					if (!SelfClosing.Contains(key))
						(key != null && answers.ContainsKey(key) ? answers[key] : f2 => Key(f2, '\r'))(f);
				}
			};
			timer.Start();
		}

		[TearDown]
		public void Close()
		{
			timer.Dispose();
			form = null;
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Dispose();
		}

		[Test]
		public void StartUpShowsCatalogueRootsAsTopButtonsAndFirstRootsItems()
		{
			Open(Card("card"));
			Assert.That(TopButtons(), Is.EqualTo(new[] { "Europe", "North America", "Voices" }));
			Assert.That(Rows(), Has.Some.StartsWith("Germany"));
		}

		// A click makes its top button the active one (underlined), also when none was made active.
		[Test]
		public void ClickedTopButtonBecomesActiveWhenNoneWasActive()
		{
			typeof(TopButton).GetField("_active", Any).SetValue(null, null);	// as at start
			TopButton button = new TopButton(new MLAPI.URLInfo { _name = "Europe" }, false, 0);
			button.OnClick(new InputEventArgs());
			Assert.That(button.Elements.OfType<Polyline>().Single().Visible, Is.True);
		}

		// The background fills the window and takes top buttons, whether or not it may be resized.
		[TestCase(true)]
		[TestCase(false)]
		public void BackgroundFitsTheWindowAndTakesTopButtons(bool resizeEnabled)
		{
			FormBackground background = new FormBackground(resizeEnabled);
			using (Canvas canvas = new Canvas { Size = new System.Drawing.Size(900, 700), Picture = background })
			{
				background.FitToCanvas();
				background.AddTopButton(new MLAPI.URLInfo { _name = "Europe" }, delegate { }, true);
				Assert.That(background.Width, Is.EqualTo(900));
				Assert.That(((Composite)Field(background, "_topRegionContainer")).Elements.OfType<TopButton>().Count(), Is.EqualTo(1));
			}
		}

		// The tick shows exactly when the box is checked: new, and after each click.
		[TestCase(0)]
		[TestCase(1)]
		[TestCase(2)]
		public void CheckBoxShowsItsTickOnlyWhenChecked(int clicks)
		{
			LanleFen.UIElements.CheckBox box = new LanleFen.UIElements.CheckBox();
			for (int i = 0; i < clicks; i++)
				box.Elements.First().OnClick(new InputEventArgs());
			Assert.That(box.Checked, Is.EqualTo(clicks % 2 == 1));
			Assert.That(box.Elements.OfType<Polyline>().Single().Visible, Is.EqualTo(box.Checked));
		}

		[Test]
		public void SecondOfTwoCardsBecomesCurrent()
		{
			string card2 = Card("card2");
			answers["CHOOSEDRIVE"] = f =>
			{
				((TranslucentForm)f).Picture.Elements.OfType<LanleFen.UIElements.CheckBox>().Last().OnClick(new InputEventArgs());
				Key(f, '\r');
			};
			Open(Card("card1"), card2);
			Assert.That(Shown, Does.Contain(Res("CHOOSEDRIVE")));
			Assert.That(MLAPI.GetDataPath("diskcache"), Is.EqualTo(Path.Combine(card2, "maps")));
		}

		[Test]
		public void ChildOfListedRegionIsRefused()
		{
			Open(Card("card"));
			Row("Germany", true);
			Row("Germany", false);
			Row("Berlin", true);
			Assert.That(Shown.Last(), Is.EqualTo(Res("ALREADYCONTAINED")));
			Assert.That(Download().Items.Count, Is.EqualTo(1));
		}

		[Test]
		public void DownloadPutsRegionsAndVoiceOnCard()
		{
			string card = Card("card");
			Open(card);
			Row("France", true);
			Row("Germany", false);
			Row("Berlin", true);
			TopButton("Voices");
			Row("English", true);
			Background().downloadButton.OnClick(new InputEventArgs());
			Assert.That(Shown.Last(), Is.EqualTo(Res("DOWNLOADSUCCESS")));
			Assert.That(Download().Items.Count, Is.EqualTo(0));
			foreach (string dir in new[] { "maps/France", "maps/Berlin", "voices/English_US" })
				Assert.That(Directory.GetFiles(Path.Combine(card, dir)), Is.Not.Empty, dir);
		}

		[Test]
		public void EmptyListIsNotDownloaded()
		{
			Open(Card("card"));
			Background().downloadButton.OnClick(new InputEventArgs());
			Assert.That(Shown.Last(), Is.EqualTo(Res("ENOMAPSSELECTED")));
		}

		[Test]
		public void ClearMapsRemovesTheCardsMaps()
		{
			string card = Card("card");
			Directory.CreateDirectory(Path.Combine(card, "maps", "Berlin"));
			File.WriteAllText(Path.Combine(card, "maps", "Berlin", "roads.txt"), "roads");
			Open(card);
			Background().clearMapsButton.OnClick(new InputEventArgs());
			Assert.That(Shown, Does.Contain(Res("DELETEMAPSQUESTION")));
			Assert.That(Shown.Last(), Is.EqualTo(Res("MAPSDELETED")));
			Assert.That(Directory.Exists(Path.Combine(card, "maps")), Is.False);
			Assert.That(File.Exists(Path.Combine(card, "phone.txt")));
		}

		// The worker that clears the maps, as OnClearMaps starts it, when the card fails after the
		// question was answered: its box must close so that OnClearMaps can report the card.
		[Test]
		public void ClearMapsWorkerClosesItsBoxWhenTheCardFails()
		{
			string card = Card("card");
			Open(card);
			Directory.Delete(card, true);
			LanleFen.MessageBox box = new LanleFen.MessageBox(form, Res("DELETINGMAPS"), false, true);
			typeof(MainForm).GetField("_msgBox", Any).SetValue(form, box);
			((System.Threading.ManualResetEvent)Field(form, "_msgBoxCreatedEvent")).Set();
			bool stuck = false;
			Timer late = new Timer { Interval = 10000 };
			late.Tick += (s, e) => { late.Stop(); stuck = true; box.Close(); };
			late.Start();
			((System.ComponentModel.BackgroundWorker)Field(form, "backgroundWorkerClearMaps")).RunWorkerAsync();
			box.ShowDialog(form);
			late.Dispose();
			Assert.That(stuck, Is.False, "the worker left its box open");
			Assert.That(Shown, Does.Not.Contain(Res("EMMC")), "the worker showed an error box");
		}

		// Elements added with their sizes are laid out when the container's bounds are set; the
		// newest comes first and the last one takes what the cells before it leave.
		[Test]
		public void FlowLayoutPlacesElementsAddedWithTheirSizes()
		{
			FlowLayoutContainer bar = new FlowLayoutContainer(3, true);
			Prodige.Drawing.Rectangle first = new Prodige.Drawing.Rectangle(), second = new Prodige.Drawing.Rectangle();
			bar.AddElement(first, default(FlowLayoutContainer.SizeInfo));
			bar.AddElement(second, default(FlowLayoutContainer.SizeInfo));
			bar.Bounds = new FRectangle(10, 5, 200, 30);
			Assert.That(second.Bounds, Is.EqualTo(new FRectangle(10, 5, 0, 30)));
			Assert.That(first.Bounds, Is.EqualTo(new FRectangle(10, 5, 200, 30)));
		}

		// The offer is accepted; the download is then refused for lacking the "MZ" mark or a trusted
		// signature, or fails when the update has gone from the server by the time it is fetched.
		[TestCase("9.9.9", true, "not a program", "DOWNLOADFILECORRUPT")]
		[TestCase("9.9.9", true, "MZ, but not signed", "DOWNLOADFILECORRUPT")]
		[TestCase("9.9.9", true, null, "DOWNLOADINTERNETERROR")]
		[TestCase("0.9.0", false, "not a program", "DOWNLOADFILECORRUPT")]
		public void UpdateIsOfferedOnlyWhenNewer(string version, bool offered, string program, string refusal)
		{
			string setup = Path.Combine(updates, "update", "setup.exe");
			File.WriteAllText(Path.Combine(updates, "update", "info.txt"), "version=" + version + "\ndescription=Fixes\n");
			File.WriteAllText(setup, program ?? "gone");
			if (program == null)
				timer.Tick += (s, e) => { if (Shown.Count > 0) File.Delete(setup); };
			Assert.That(AutoUpdate.Update(), Is.False);
			Assert.That(MLAPI.URLArray(0).Single()._version, Is.EqualTo(version), "the update server answered");
			Assert.That(Shown.Any(s => s.Contains(version) && s.Contains("Fixes")), Is.EqualTo(offered));
			Assert.That(Shown.Contains(Res(refusal)), Is.EqualTo(offered));
		}

		[Test]
		public void CancelAnsweredAfterTheDownloadEndedIsNoCancel()
		{
			HeldItem item = new HeldItem();
			Downloader downloader = new Downloader(new DownloadItem[] { item }, null, false);
			Form question = null;
			answers["CANCELDOWNLOADQUESTION"] = f => { item.started.WaitOne(10000); question = f; item.go.Set(); };
			answers["DOWNLOADBEINGCANCELLED"] = f => f.Close();	// it would wait for good
			ProgressMessageBox box = null;
			timer.Tick += delegate
			{
				if (box == null && (box = Application.OpenForms.OfType<ProgressMessageBox>().SingleOrDefault()) != null)
					box.BeginInvoke(new MethodInvoker(() => box.progressMsgBoxView.cancelButton.OnClick(new InputEventArgs())));
				else if (question != null && Field(downloader, "_currentItem") == null)	// the worker is through its items
				{
					Key(question, '\r');
					question = null;
				}
			};
			Assert.That(downloader.Download(), Is.EqualTo(Downloader.DownloadResult.OK));
			Assert.That(Shown, Does.Contain(Res("CANCELDOWNLOADQUESTION")).And.No.Contain(Res("DOWNLOADBEINGCANCELLED")));
		}

		// a download item that ends when go is set
		class HeldItem : DownloadItem
		{
			public readonly System.Threading.ManualResetEvent started = new System.Threading.ManualResetEvent(false), go = new System.Threading.ManualResetEvent(false);
			public Downloader.DownloadResult Download() { started.Set(); go.WaitOne(10000); return Downloader.DownloadResult.OK; }
			public long SecondsSpentTransferring() { return 0; }
			public string GetDescription() { return "held"; }
			public string GetActionName() { return "held"; }
			public void Cancel() { }
			public ulong GetDownloadSize() { return 1; }
			public ulong BytesDownloaded() { return 0; }
			public bool IsTransferring() { return false; }
			public double TransferProgress() { return 0; }
		}

		[Test]
		public void HelpStaysAwayAfterDoNotShowAgain()
		{
			answers["HELP"] = f =>
			{
				((HelpMsgBox)((TranslucentForm)f).Picture).CheckBox.Elements.First().OnClick(new InputEventArgs());
				Key(f, '\r');
			};
			Prefs.Instance.ShowAtStartup = true;
			Prefs.Store();
			Open(Card("card"));
			form.Dispose();
			Open(Card("card"));
			Assert.That(Shown.Count(s => s == Res("HELP")), Is.EqualTo(1));
			Assert.That(Prefs.Instance.ShowAtStartup, Is.False);
		}

		// --- shared helpers ---

		void Open(params string[] cards)
		{
			string config = Path.Combine(tmp, "mlapi.conf");
			File.WriteAllText(config, "cards=" + string.Join(";", cards) + "\n");
			Environment.SetEnvironmentVariable("MLAPI_CONFIG", config);
			form = new MainForm();
			form.Show();
			Application.DoEvents();
		}

		string Card(string name)
		{
			string card = Path.Combine(tmp, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
			Directory.CreateDirectory(card);
			File.WriteAllText(Path.Combine(card, "phone.txt"), "model=Test phone\nmaps_version=2.0.0\n");
			return card;
		}

		static string Res(string key) { return LanleFen.Program.GetString(key); }

		static IEnumerable<string> Keys()
		{
			return typeof(AppRes).GetProperties(Any).Where(p => p.PropertyType == typeof(string)).Select(p => p.Name)
				.Concat(new[] { "CHECKINGFORMAPS", "ENOMMC", "TRANSFERRING" });
		}

		static object Field(object o, string name)
		{
			FieldInfo f = o.GetType().GetField(name, Any);
			return f == null ? null : f.GetValue(o);
		}

		// The dialog's message (or header) as drawn.
		static string Text(Form f)
		{
			Picture view = ((TranslucentForm)f).Picture;
			return ((Shape)(Field(view, "message") ?? Field(view, "ptHeader"))).Text;
		}

		// A key typed into the dialog, through its own KeyPress handler.
		static void Key(Form f, char key)
		{
			typeof(Control).GetMethod("OnKeyPress", Any).Invoke(f, new object[] { new KeyPressEventArgs(key) });
			f.Invalidate();
		}

		FormBackground Background() { return (FormBackground)Field(form, "formBackground"); }

		MLCustomList.MLCustomList Download() { return (MLCustomList.MLCustomList)Field(form, "listDownload"); }

		MLCustomList.MLCustomList Explorer() { return (MLCustomList.MLCustomList)Field(Field(form, "mlExplorer"), "_list"); }

		List<string> Rows() { return Explorer().Items.Cast<object>().Select(i => i is MLCustomList.MLItemList r ? r._text : null).ToList(); }

		IEnumerable<TopButton> TopButtonElements()
		{
			return ((Composite)Field(Background(), "_topRegionContainer")).Elements.OfType<TopButton>();
		}

		List<string> TopButtons() { return TopButtonElements().OrderBy(b => b.Left).Select(b => b.Tag.Name()).ToList(); }

		void TopButton(string name) { TopButtonElements().First(b => b.Tag.Name() == name).OnClick(new InputEventArgs()); }

		// Clicks a row of the explorer: on its plus icon, or on the row itself.
		void Row(string text, bool icon)
		{
			MLCustomList.MLCustomList list = Explorer();
			list.SelectedIndex = Rows().FindIndex(t => t != null && t.StartsWith(text));
			(icon ? list.IconClickEventHandler : list.ItemClickEventHandler)(list, EventArgs.Empty);
		}
	}
}
