/*
 * Runs the main window of the map loader. At startup it picks a memory-card drive, loads the
 * online catalogue into a browse list with one top button per root entry, and wires the add,
 * remove, download and clear-maps actions. Each list row keeps its MLAPI.URLInfo in _tag. Every
 * change to the download list redraws the space indicator from DownloadSizeBytes and the cached
 * _mmcBytesAvailable. Downloading and clearing re-initialise the card with MLAPI.InitCard and run
 * the card work on BackgroundWorkers while a modal MessageBox is open; the worker closes that box
 * through BeginInvoke. Every nonzero MLAPI code is routed through HandleMLAPIErrors.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace LanleFen
{
	public class MainForm : System.Windows.Forms.Form
	{
		System.ComponentModel.IContainer components;
		private MLCustomList.MLCustomList listDownload;
		private Prodige.Drawing.Canvas formCanvas;
		private MLCustomList.MLExplorer mlExplorer;
		private LanleFen.UIElements.FormBackground formBackground;
		private System.ComponentModel.BackgroundWorker backgroundWorkerClearMaps;
		private System.ComponentModel.BackgroundWorker backgroundWorkerUpdateMMC;

		/// <summary>
		/// Picks both the init delegate and the download branch; SetMode only ever stores PND.
		/// </summary>
		private Mode _mode;
		/// <summary>
		/// Holds the most recent message box; the background workers read it to close the progress
		/// box, so it must be assigned before a worker reaches that point.
		/// </summary>
		private MessageBox _msgBox;
		private object _lock = new object();
		/// <summary>
		/// AutoReset: UpdateMMCThreadCallback sets it after posting the close, and UpdateMMC
		/// consumes it once.
		/// </summary>
		private EventWaitHandle _threadEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
		/// <summary>
		/// Cached free bytes on the card, refreshed only by UpdateMMCStatus(true) and compared
		/// against DownloadSizeBytes in OnDownload.
		/// </summary>
		private long _mmcBytesAvailable;
		/// <summary>
		/// Manual reset: OnClearMaps sets it just after assigning the deleting box, and
		/// ClearMapsThreadCallback waits on it before closing that box.
		/// </summary>
		private ManualResetEvent _msgBoxCreatedEvent = new ManualResetEvent(false);
		private delegate int DelegateInit();
		/// <summary>
		/// Assigned by SetMode and called once from the constructor; a negative result ends the
		/// program with the no-internet message.
		/// </summary>
		private DelegateInit _delegateInit;
		/// <summary>
		/// Created once so every StartList call gets the same plus-icon handler.
		/// </summary>
		private EventHandler _plusIconClick;
		/// <summary>
		/// Data paths from MLAPI.GetDataPath; OnDownload re-reads them and treats an empty string
		/// as a card not set up for that kind of package.
		/// </summary>
		private string _diskcache_path;
		private string _ttf_path;
		private string _voicefile_path;
		private string _language_id;
		private enum Mode
		{
			DEFAULT_MAPS,
			PND,
			DEFAULT_VOICES
		};

		/// <summary>
		/// Order matters: controls exist only after InitializeComponent, the drive must be chosen
		/// by SelectAndInit before free space is read, and SetMode must run before _delegateInit is
		/// called. A failed drive selection or catalogue load exits with -1 rather than showing a
		/// partial window.
		/// </summary>
		public MainForm()
		{
			this.HelpButton = true;
			this.HelpRequested += new HelpEventHandler(MainForm_HelpRequested);
			this.KeyPreview = true;	// Mono raises no HelpRequested for F1
			this.KeyDown += (sender, e) => { if (e.KeyCode == Keys.F1) this.OnHelpRequested(new HelpEventArgs(Cursor.Position)); };

			this._plusIconClick = new System.EventHandler((sender, e) => this.OnPlusIconClick());

			InitializeComponent();

			FontFamily ff;
			Font f;

			// Tries the embedded family first, then an installed family of the same name.
			ff = EmbeddedFont.GetFontFamily(Program.FontName(Program.MLFonts.MLFont_Bold));	//use embedded font
			if (ff == null)
			{
				try
				{
					ff = new FontFamily(Program.FontName(Program.MLFonts.MLFont_Bold));
				}
				catch (ArgumentException)	// the family is not installed
				{
					ff = null;
				}
				if (ff == null)
					ff = new FontFamily(System.Drawing.Text.GenericFontFamilies.SansSerif);
			}

			f = new Font(ff, 9.0f);
			listDownload.Font = f;
			mlExplorer.Font = f;

			this.formBackground.FitToCanvas();
			Program.CHS_Hack(this.formBackground.Elements);
			Splash.ShowSplash();

			Prefs.Load();
			this.Text = Program.GetString("APPTITLE");

			// The splash is closed while the help dialog is open and reopened afterwards for the
			// rest of startup.
			if (Prefs.Instance.ShowAtStartup)
			{
				Splash.CloseSplash();
				HelpMessageBox dlg = new HelpMessageBox(this, Program.GetString("HELP"));
				dlg.ShowDialog();

				Splash.ShowSplash();
			}

			int err = SelectAndInit();
			this.HandleMLAPIErrors(err, true);
			if (err != 0)
				System.Environment.Exit(-1);

			// Show Status Bar:
			this.UpdateMMCStatus(true);

			// Set Mode to PND:
			this.SetMode(MainForm.Mode.PND);

			// InitPND returns -1 when the version info can't be read or the voice catalogue comes
			// back empty.
			if (_delegateInit() < 0)
			{
				Splash.CloseSplash();
				this._msgBox = new MessageBox(this, Program.GetString("EINTERNET"));
				this._msgBox.ShowDialog();
				System.Environment.Exit(-1);
			}

			// Removing a row changes only the requested total, so the cached free space is reused.
			this.listDownload.IconClickEventHandler = new System.EventHandler((sender, e) => {
				this.listDownload.Items.RemoveAt(listDownload.SelectedIndex);
				this.UpdateMMCStatus(false);
			});

			this.formBackground.clearMapsButton.Click += new Prodige.Drawing.InputEventHandler((sender, e) => this.OnClearMaps());
			this.formBackground.downloadButton.Click += new Prodige.Drawing.InputEventHandler((sender, e) => this.OnDownload());
		}

		void MainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			Program.ShowHelp();
		}

		/// <summary>
		/// Returns false after showing the error when InitCard fails. Otherwise it starts the
		/// worker before ShowDialog, because ShowDialog blocks until the worker closes the box. It
		/// then waits on _threadEvent, so _mmcBytesAvailable is final before the caller reads it.
		/// </summary>
		private bool UpdateMMC()
		{
			if (this.HandleMLAPIErrors(MLAPI.InitCard(), false))
				return false;

			this._msgBox = new MessageBox(this, Program.GetString("UPDATINGMMC"), false, true);
			this.backgroundWorkerUpdateMMC.RunWorkerAsync();
			this._msgBox.ShowDialog(this);	//will be closed shortly
			this._threadEvent.WaitOne();	//wait for background task to finish
			return true;
		}

		/// <summary>
		/// Any mode other than PND throws.
		/// </summary>
		private void SetMode(Mode mode)
		{
			this._mode = mode;
			switch (this._mode)
			{
				case MainForm.Mode.PND:
					this._delegateInit = new MainForm.DelegateInit(this.InitPND);
					break;

				default:
					throw new System.Exception("no such Mode");
			}
		}

		/// <summary>
		/// An entry with the same _id as a listed one is reported as a duplicate. An entry that
		/// MLAPI.IsChildParentRelation relates to a listed one is rejected as already contained. On
		/// success only the indicator is redrawn, without reading the card again.
		/// </summary>
		private void OnPlusIconClick()
		{
			MLCustomList.MLItemList item = this.mlExplorer.SelectedItem();

			// Check if the selected item is already in the list
			foreach (MLCustomList.MLItemList row in this.listDownload.Items)
			{
				if (item != null && ((MLAPI.URLInfo)item._tag)._id == ((MLAPI.URLInfo)row._tag)._id)
				{
					this._msgBox = new MessageBox(this, Program.GetString("EMAPDUPLICATE"));
					this._msgBox.ShowDialog(this);
					return;
				}
			}

			if (item != null)
			{
				MLAPI.URLInfo sel = (MLAPI.URLInfo)item._tag;
				MLAPI.URLInfo rowUrl;

				// Check if this item (or its parent) is already subscribed:
				foreach (MLCustomList.MLItemList row in this.listDownload.Items)
				{
					rowUrl = (MLAPI.URLInfo)row._tag;
					if (MLAPI.IsChildParentRelation(sel._id, rowUrl._id))
					{
						this.ShowMsgBox("ALREADYCONTAINED");
						return;
					}
				}

				this.listDownload.Items.Add(item);
				this.UpdateMMCStatus(false);
			}
		}

		/// <summary>
		/// Refuses an empty list, refreshes the card through UpdateMMC and re-reads the paths. It
		/// checks the total against free space, builds one item per row, runs the Downloader,
		/// clears the list, refreshes the card unless the result is WriteError, and reports the
		/// result.
		/// </summary>
		private void OnDownload()
		{
			if (this.listDownload.Items.Count <= 0)
			{
				this._msgBox = new MessageBox(this, Program.GetString("ENOMAPSSELECTED"));
				this._msgBox.ShowDialog(this);
				return;
			}

			if (!this.UpdateMMC())
				return;

			// The size check after these lines fails when the total exceeds free space, for
			// example 300 MB requested against 250 MB free. It also fails when free space is zero
			// or negative.
			this._diskcache_path = MLAPI.GetDataPath("diskcache");
			this._ttf_path = MLAPI.GetDataPath("ttfpath");
			this._voicefile_path = MLAPI.GetDataPath("voicefiles");

			// Check if the download items fit on mmc
			if (this.DownloadSizeBytes() > this._mmcBytesAvailable || this._mmcBytesAvailable <= 0L)
			{
				this._msgBox = new MessageBox(this, Program.GetString("ENOTENOUGHSPACE"));
				this._msgBox.ShowDialog(this);
				return;
			}

			// itemIndex advances once per row, so slots are filled in list order.
			DownloadItem[] downloadItems = new DownloadItem[this.listDownload.Items.Count];
			int itemIndex = 0;
			foreach (MLCustomList.MLItemList row in this.listDownload.Items)
			{
				MLAPI.InetItemBase item = (MLAPI.InetItemBase)row._tag;

				switch (this._mode)
				{
					case Mode.PND:
						{
							MLAPI.URLInfo urlInfo = (MLAPI.URLInfo)item;

							string targetFolder = null;
							string ttfFolder = null;
							// Voice files use IfDifferentSize and regions use IfGreater; Always is
							// kept only when neither type matched, and such an item is rejected
							// below.
							AppHelpers.OverwriteMode overwriteMode = AppHelpers.OverwriteMode.Always;

							// A _type other than "Voice" or "Region" leaves targetFolder null, which
							// aborts the whole download before anything is fetched.
							if (urlInfo._type == "Voice")
							{
								if (this._voicefile_path == "")
								{
									this._msgBox = new MessageBox(this, "Your MMC is not set up for the download of voicefiles.");
									this._msgBox.ShowDialog(this);
									return;
								}

								// A failure to create the target folder is reported with the
								// not-enough-space message.
								if (!AppHelpers.CreateFolder(this._voicefile_path))
								{
									this.ShowMsgBox("ENOTENOUGHSPACE");
									return;
								}

								targetFolder = this._voicefile_path;
								overwriteMode = AppHelpers.OverwriteMode.IfDifferentSize;
							}

							if (urlInfo._type == "Region")
							{
								if (this._diskcache_path == "")
								{
									this._msgBox = new MessageBox(this, "Your MMC is not set up for the download of regions.");
									this._msgBox.ShowDialog(this);
									return;
								}

								if (!AppHelpers.CreateFolder(this._diskcache_path))
								{
									this.ShowMsgBox("ENOTENOUGHSPACE");
									return;
								}

								targetFolder = this._diskcache_path;
								// An empty ttf path passes null as the second target.
								ttfFolder = ((0 < this._ttf_path.Length) ? this._ttf_path : null);
								overwriteMode = AppHelpers.OverwriteMode.IfGreater;
							}

							if (targetFolder == null)
							{
								this._msgBox = new MessageBox(this, "Illegal download item: " + urlInfo._name);
								this._msgBox.ShowDialog(this);
								return;
							}

							downloadItems[itemIndex] = new DownloadItemZippedRegion(urlInfo, targetFolder, ttfFolder, overwriteMode);
						}
						break;

					case Mode.DEFAULT_MAPS:
						throw new System.Exception("Not implemented.");
				}
				itemIndex++;
			}

			// Download returns its result only when it has finished, and that result decides the
			// follow-up steps.
			Downloader downloader = new Downloader(downloadItems, this, true);
			Downloader.DownloadResult result = downloader.Download();
			// The list is cleared whatever the result, so after a cancel or failure the packages
			// must be chosen again.
			this.listDownload.Items.Clear();

			if (result != Downloader.DownloadResult.WriteError)
				this.UpdateMMC();

			this.ShowDownloadResult(result);
		}

		private void ShowMsgBox(string appResStringName)
		{
			this._msgBox = new MessageBox(this, Program.GetString(appResStringName));
			this._msgBox.ShowDialog(this);
		}

		/// <summary>
		/// Each result maps to one resource string; a result not listed here shows nothing.
		/// </summary>
		private void ShowDownloadResult(Downloader.DownloadResult result)
		{
			switch (result)
			{
				case Downloader.DownloadResult.OK:
					this.ShowMsgBox("DOWNLOADSUCCESS");
					return;

				case Downloader.DownloadResult.Cancel:
					this.ShowMsgBox("DOWNLOADCANCELLED");
					return;

				case Downloader.DownloadResult.InternetError:
					this.ShowMsgBox("DOWNLOADINTERNETERROR");
					return;

				case Downloader.DownloadResult.WriteError:
					this.ShowMsgBox("DOWNLOADMMCERROR");
					return;


				case Downloader.DownloadResult.DiskFull:
					this.ShowMsgBox("DISKFULL");
					return;

				case Downloader.DownloadResult.DownloadCorrupt:
					this.ShowMsgBox("DOWNLOADFILECORRUPT");
					return;
			}
		}

		/// <summary>
		/// The card is checked before the question and again after confirmation. The worker starts
		/// first, then the event is set once _msgBox is assigned, and ShowDialog returns when the
		/// worker closes the box. A final InitCard check decides whether the success message
		/// appears.
		/// </summary>
		private void OnClearMaps()
		{
			int err = MLAPI.InitCard();
			this._diskcache_path = MLAPI.GetDataPath("diskcache");
			if (this.HandleMLAPIErrors(err, false))
				return;

			DialogBoxCtrl dlg = new DialogBoxCtrl(this, Program.GetString("DELETEMAPSQUESTION"), Program.GetString("APPTITLE"), "ok", "cancel");
			dlg.ShowDialog(this);
			if (dlg.GetResult())
			{
				err = MLAPI.InitCard();
				if (HandleMLAPIErrors(err, false))
					return;

				this._msgBoxCreatedEvent.Reset();
				this.backgroundWorkerClearMaps.RunWorkerAsync();
				this._msgBox = new MessageBox(this, Program.GetString("DELETINGMAPS"), false, true);
				this._msgBoxCreatedEvent.Set();
				this._msgBox.ShowDialog(this);
				if (!HandleMLAPIErrors(MLAPI.InitCard(), false))
					this.ShowMsgBox("MAPSDELETED");
			}
		}

		/// <summary>
		/// Adds ByteSize of every row, converted to long; an empty list gives 0.
		/// </summary>
		private long DownloadSizeBytes()
		{
			long totalBytes = 0L;
			foreach (MLCustomList.MLItemList row in this.listDownload.Items)
			{
				MLAPI.InetItemBase item = (MLAPI.InetItemBase)row._tag;
				totalBytes += (long)item.ByteSize();
			}
			return totalBytes;
		}

		/// <summary>
		/// true re-reads free space from the card; false reuses the cached value, which suits edits
		/// to the list.
		/// </summary>
		private void UpdateMMCStatus(bool refreshMMCBytesAvailable)
		{
			if (refreshMMCBytesAvailable)
				this._mmcBytesAvailable = MLAPI.GetBytesAvailable();

			this.formBackground.UpdateSDStatus(this.DownloadSizeBytes(), this._mmcBytesAvailable);
		}

		/// <summary>
		/// Places both lists over their areas of the drawn background and clips the borderless
		/// window to the background's region.
		/// </summary>
		private void OnFormResize(object sender, EventArgs e)
		{
			this.formBackground.FitToCanvas();
			this.mlExplorer.Bounds = this.formBackground.GetBrowseListBounds();
			this.listDownload.Bounds = this.formBackground.GetDownloadListBounds();
			this.Region = this.formBackground.GetRegion();
		}

		/// <summary>
		/// Fetches the children of the entry by _id and sorts them with CompareURLItemAZ. Each
		/// becomes a row that shows the plus icon only when CanDownload is true and marks sub-items
		/// when _hasChildren is nonzero. The cursor is restored on both exits, and null from
		/// URLArray yields null.
		/// </summary>
		private MLCustomList.MLItemList[] ItemListArray(MLAPI.URLInfo url)
		{
			this.Cursor = Cursors.WaitCursor;

			MLAPI.URLInfo[] children = MLAPI.URLArray(url._id);
			if (children == null)
			{
				this.Cursor = Cursors.Default;
				return null;
			}

			Array.Sort<MLAPI.URLInfo>(children, new Comparison<MLAPI.URLInfo>(MLAPI.CompareURLItemAZ));
			MLCustomList.MLItemList[] rows = new MLCustomList.MLItemList[children.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = new MLCustomList.MLItemList();
				rows[i]._showIcon = ((MLAPI.InetItemBase)children[i]).CanDownload();
				rows[i]._hasSubItems = (children[i]._hasChildren != 0u);
				rows[i]._text = children[i]._name;
				// The suffix is added only when _downloadSize is nonzero, but the figure shown is
				// _contentSize formatted by format_byte_size and followed by the MB string.
				if (children[i]._downloadSize != 0ul)
				{
					rows[i]._text = string.Concat(new object[]
					{
						rows[i]._text,
						" (",
						AppHelpers.format_byte_size((long)children[i]._contentSize),
						" ",
						Program.GetString("MB"),
						")"
					});
				}
				rows[i]._tag = children[i];
			}

			this.Cursor = Cursors.Default;
			return rows;
		}

		/// <summary>
		/// The splash stays up until the window is first shown.
		/// </summary>
		private void OnFormShow(object sender, EventArgs e)
		{
			Splash.CloseSplash();
			Activate();
		}

		/// <summary>
		/// Returns false only for 0. Any other code closes the splash, shows one modal message
		/// picked by the code, with EUNKNOWN for unlisted codes, and returns true, so callers treat
		/// true as "stop". The startup flag only changes the message for the grouped card codes.
		/// </summary>
		public bool HandleMLAPIErrors(int error, bool startup)
		{
			string message = null;
			if (error == 0)
				return false;

			Splash.CloseSplash();

			switch (error)
			{
				case MLAPI.EREGNOINTERNET:
					message = Program.GetString("EINTERNET");
					break;

				case MLAPI.EMMCINVALID:
				case MLAPI.EMMCNOTPRESENT:
				case MLAPI.EMMCNOTINIT:
					if (startup)
						message = Program.GetString("EMMCSTARTUP");
					else
						message = Program.GetString("EMMC");
					break;

				case MLAPI.EMMCWRITEPROTECTED:
					message = Program.GetString("DISKWRITEPROTECTED");
					break;

				case MLAPI.EMMCDISKFULL:
					message = Program.GetString("ENOTENOUGHSPACE");
					break;

				default:
					message = Program.GetString("EUNKNOWN");
					break;
			}

			if (message != null)
			{
				this._msgBox = new MessageBox(this, message);
				this._msgBox.ShowDialog();
			}
			return true;
		}

		/// <summary>
		/// Runs on the worker thread. It removes map data in either map mode, unless the card fails
		/// (OnClearMaps reports that once the box is closed), and refreshes free space. It then
		/// waits for OnClearMaps to signal that _msgBox is assigned, and posts Close through
		/// BeginInvoke so the close runs on the UI thread.
		/// </summary>
		private void ClearMapsThreadCallback(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			if (MLAPI.InitCard() == 0)
			{
				switch (this._mode)
				{
					case MainForm.Mode.DEFAULT_MAPS:    // Note: same as Mode.PND
					case MainForm.Mode.PND:
						MLAPI.RemoveMapData();
						break;
				}
			}

			this.UpdateMMCStatus(true);

			// Wait for dialog to appear
			this._msgBoxCreatedEvent.WaitOne();

			if (this._msgBox != null)
				this._msgBox.BeginInvoke(new MessageBox.DelegateClose(this._msgBox.Close));
		}

		/// <summary>
		/// Refreshes free space, then polls every millisecond until the progress box is Visible, so
		/// the posted Close reaches a box that is already showing. Setting _threadEvent releases
		/// UpdateMMC.
		/// </summary>
		private void UpdateMMCThreadCallback(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			this.UpdateMMCStatus(true);

			// Wait for dialog to appear
			if (this._msgBox != null)
			{
				while (!this._msgBox.Visible)
					Thread.Sleep(1);

				this._msgBox.BeginInvoke(new MessageBox.DelegateClose(this._msgBox.Close));
			}
			this._threadEvent.Set();
		}

		/// <summary>
		/// Downloads the map package catalogue for this version and language, then the voice
		/// package catalogue, after clearing earlier URLs. An empty root after the map request only
		/// shows a version error; an empty root after the voice request returns -1. It adds one top
		/// button per root entry and loads the first root's children into the explorer.
		/// </summary>
		private int InitPND()
		{
			MLAPI.SetServerURL(System.Configuration.ConfigurationManager.AppSettings["MapServer"] ?? "http://download.mapserver.example/");
			MLAPI.VersionInfo versionInfo = default(MLAPI.VersionInfo);
			if (!MLAPI.GetVersionInfo(ref versionInfo))
				return -1;

			// For example, major 2, minor 1, feature 3 and _house_polys 1 give "2.1.3h"; any other
			// _house_polys value adds nothing.
			string app_version = string.Concat(new object[]
		  {
			versionInfo._major,
			".",
			versionInfo._minor,
			".",
			versionInfo._feature,
			(versionInfo._house_polys == 1u) ? "h" : ""
		  });
			string voice_mode = MLAPI.GetDataPath("voice_mode");

			MLAPI.ClearURLs();

			this._language_id = MLAPI.GetDataPath("language_id"); //language id of device preinstalled language (normally english)
			if (this._language_id.Length == 0)
				this._language_id = "10";
			// With no device value, lid becomes "L10".
			string lid = ("L" + this._language_id);	//language id of maps and voices that we download

			MLAPI.DownloadURLs("maploaderzippkg", lid, app_version, "");

			bool noMapPackages = MLAPI.URLArray(0u) == null;
			MLAPI.DownloadURLs("maploadervoicepkg", lid, "", "");
			MLAPI.URLInfo[] roots = MLAPI.URLArray(0u);
			this._diskcache_path = MLAPI.GetDataPath("diskcache");
			this._voicefile_path = MLAPI.GetDataPath("voicefiles");

			if (roots == null)
				return -1;

			if (noMapPackages)
			{
				Splash.CloseSplash();
				MessageBox messageBox = new MessageBox(this, Program.GetString("VERSIONERROR"));
				messageBox.ShowDialog();
				Splash.ShowSplash();
			}

			// Clicking a row appends that entry's children to the explorer.
			System.EventHandler itemClick = new System.EventHandler(delegate(object sender, System.EventArgs e)
			{
				MLCustomList.MLItemList sel = this.mlExplorer.SelectedItem();
				if (sel != null)
				{
					MLAPI.URLInfo url = (MLAPI.URLInfo)sel._tag;
					this.mlExplorer.AppendCustomList(this.ItemListArray(url), null);
				}
			});

			LanleFen.UIElements.TopButton firstTopButton = null;
			foreach (MLAPI.URLInfo url in roots)
			{
				// Each top button restarts the explorer with its own root's children and brings
				// itself to the front.
				Prodige.Drawing.InputEventHandler topButtonClick = delegate(object sender, Prodige.Drawing.InputEventArgs e)
				{
					LanleFen.UIElements.TopButton tb = (LanleFen.UIElements.TopButton)sender;
					MLCustomList.MLItemList[] rows = this.ItemListArray((MLAPI.URLInfo)tb.Tag);
					this.formBackground.BringTopButtonToFront(tb);
					this.mlExplorer.StartList(rows, this._plusIconClick, itemClick, null);
				};

				// The last argument is true only for the button whose _id matches the first root.
				LanleFen.UIElements.TopButton topButton = this.formBackground.AddTopButton(url, topButtonClick, url._id == roots[0]._id);
				Program.CHS_Hack(topButton.Elements);

				if (firstTopButton == null)
					firstTopButton = topButton;
			}

			this.formBackground.FitToCanvas();	// lay out the top buttons just added
			this.formBackground.BringTopButtonToFront(firstTopButton);

			MLCustomList.MLItemList[] firstRootRows = this.ItemListArray(roots[0]);
			this.mlExplorer.StartList(firstRootRows, this._plusIconClick, itemClick, null);
			return 0;
		}

		/// <summary>
		/// Returns the chosen index, or -1 when the dialog is cancelled; index 0 is preselected.
		/// </summary>
		private int SelectDrive(MLAPI.DriveInfo[] drives)
		{
			SelectDriveDialog selectDriveDialog = new SelectDriveDialog(this, drives);
			selectDriveDialog.SelectedIndex = 0;
			selectDriveDialog.ShowDialog();
			if (!selectDriveDialog.GetResult())
			{
				return -1;
			}
			return selectDriveDialog.SelectedIndex;
		}

		/// <summary>
		/// Asks only when more than one drive exists, and a cancel exits. SelectDrive runs with
		/// QUERY_UPDATE and then with FORCE_UPDATE. When the first call returns EMMCMAPUPDATE, the
		/// user sees MAPDATAUPDATE; Cancel exits, any other answer counts as 0 and the second call
		/// follows. The last code is returned for HandleMLAPIErrors.
		/// </summary>
		private int SelectAndInit()
		{
			int err = MLAPI.EMMCNOTPRESENT;
			MLAPI.DriveInfo[] drives = null;
			err = MLAPI.GetDrives(out drives);
			if (err == 0)
			{
				int driveIndex = 0;
				if (1 < drives.Length)
				{
					Splash.CloseSplash();
					driveIndex = this.SelectDrive(drives);
					Splash.ShowSplash();
				}
				if (-1 == driveIndex)
				{
					System.Environment.Exit(-1);
				}
				err = MLAPI.SelectDrive(ref drives[driveIndex], MLAPI.QUERY_UPDATE);
				if (MLAPI.EMMCMAPUPDATE == err)
				{
					Splash.CloseSplash();
					this._msgBox = new MessageBox(this, Program.GetString("MAPDATAUPDATE"), true, false);
					this._msgBox.ShowDialog();
					if (this._msgBox.Result == System.Windows.Forms.DialogResult.Cancel)
					{
						System.Environment.Exit(-1);
					}
					Splash.ShowSplash();
					err = 0;
				}
				if (err == 0)
				{
					err = MLAPI.SelectDrive(ref drives[driveIndex], MLAPI.FORCE_UPDATE);
				}
			}
			return err;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The two workers get their DoWork handlers only here. Canvas resizing drives
		/// OnFormResize, and Shown closes the splash.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.backgroundWorkerClearMaps = new System.ComponentModel.BackgroundWorker();
			this.backgroundWorkerUpdateMMC = new System.ComponentModel.BackgroundWorker();
			this.mlExplorer = new MLCustomList.MLExplorer(EmbeddedFont.GetFontFamily("Nokia Standard Multiscript"));
			this.listDownload = new MLCustomList.MLCustomList(EmbeddedFont.GetFontFamily("Nokia Standard Multiscript"));
			this.formCanvas = new Prodige.Drawing.Canvas();
			this.formBackground = new LanleFen.UIElements.FormBackground();
			((System.ComponentModel.ISupportInitialize)(this.formBackground)).BeginInit();
			this.SuspendLayout();
			// 
			// backgroundWorkerClearMaps
			// 
			this.backgroundWorkerClearMaps.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ClearMapsThreadCallback);
			// 
			// backgroundWorkerUpdateMMC
			// 
			this.backgroundWorkerUpdateMMC.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UpdateMMCThreadCallback);
			// 
			// mlExplorer
			// 
			this.mlExplorer.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
			this.mlExplorer.FirstLineColor = System.Drawing.Color.FromArgb(227, 227, 227);
			resources.ApplyResources(this.mlExplorer, "mlExplorer");
			this.mlExplorer.ForeColor = System.Drawing.Color.Black;
			this.mlExplorer.IconBorderSize = 5;
			this.mlExplorer.IconDefault = ((System.Drawing.Image)(resources.GetObject("mlExplorer.IconDefault")));
			this.mlExplorer.IconMouseDown = ((System.Drawing.Image)(resources.GetObject("mlExplorer.IconMouseDown")));
			this.mlExplorer.IconMouseOver = ((System.Drawing.Image)(resources.GetObject("mlExplorer.IconMouseOver")));
			this.mlExplorer.IconSubRegions = ((System.Drawing.Image)(resources.GetObject("mlExplorer.IconSubRegions")));
			this.mlExplorer.ItemHeight = 22;
			this.mlExplorer.LeftBorderSize = 5;
			this.mlExplorer.Name = "mlExplorer";
			this.mlExplorer.SelectedColor = System.Drawing.Color.FromArgb(0, 174, 217);
			this.mlExplorer.SelectedDefocusColor = System.Drawing.Color.FromArgb(0, 174, 217);
			// 
			// listDownload
			// 
			this.listDownload.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
			this.listDownload.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listDownload.DrawMode = DrawMode.OwnerDrawFixed;
			this.listDownload.FirstLineColor = System.Drawing.Color.FromArgb(227, 227, 227);
			resources.ApplyResources(this.listDownload, "listDownload");
			this.listDownload.FormattingEnabled = true;
			this.listDownload.IconBorderSize = 5;
			this.listDownload.IconClickEventHandler = null;
			this.listDownload.IconDefault = ((System.Drawing.Image)(resources.GetObject("listDownload.IconDefault")));
			this.listDownload.IconMouseDown = ((System.Drawing.Image)(resources.GetObject("listDownload.IconMouseDown")));
			this.listDownload.IconMouseOver = ((System.Drawing.Image)(resources.GetObject("listDownload.IconMouseOver")));
			this.listDownload.IconSubRegions = null;
			this.listDownload.ItemClickEventHandler = null;
			this.listDownload.LeftBorderSize = 5;
			this.listDownload.Name = "listDownload";
			this.listDownload.SelectedColor = System.Drawing.Color.FromArgb(0, 174, 217);
			this.listDownload.SelectedDefocusColor = System.Drawing.Color.FromArgb(0, 174, 217);
			// 
			// formCanvas
			// 
			resources.ApplyResources(this.formCanvas, "formCanvas");
			this.formCanvas.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.formCanvas.Name = "formCanvas";
			this.formCanvas.Picture = this.formBackground;
			this.formCanvas.PicturePadding = new System.Drawing.Size(0, 0);
			this.formCanvas.TabStop = false;
			this.formCanvas.Resize += new System.EventHandler(this.OnFormResize);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.mlExplorer);
			this.Controls.Add(this.listDownload);
			this.Controls.Add(this.formCanvas);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MainForm";
			this.Shown += new System.EventHandler(this.OnFormShow);
			((System.ComponentModel.ISupportInitialize)(this.formBackground)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
