/*
 * The main window. It hosts a Canvas whose Picture is MainBackground: the status bar with the
 * current memory card and the select-card button, and the catalogue tabs. At start it lists the
 * phones' cards, takes the current one (asking when there are several), offers the map and voice
 * data updates the card needs, loads the card's catalogue into one tab per root (and the shop tab
 * where the card allows it) and shows the card in the status bar. The download, clear-maps and
 * update jobs start here, run on ProgressWorkers and report back through ShowErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MSAPINET;
using MLCustomList;
using Prodige.Drawing;

namespace MapLoader20
{
	public class Form1 : Form
	{
		public delegate void DownloadCompleteDelegate(MSAPI.Result result, object param);
		public delegate void ProgressDelegate(ML_Message msg);

		public event ProgressDelegate OnDownloadProgressDelegate;
		public event ProgressDelegate OnUnzipProgressDelegate;
		public event ProgressDelegate OnDeleteProgressDelegate;

		public static DriveInfo CurrentDrive;
		public static Phone CurrentPhone;
		public static bool S40;
		public static long CurrentCapacity = -1;

		private Canvas canvas;
		private MainBackground mainBackground;
		private Dictionary<uint, Phone> _phones = new Dictionary<uint, Phone>();

		// the maps service reports progress on the thread that runs the job
		static Form1()
		{
			MSAPI.OnDownloadProgress += delegate(ML_Message m) { Program.MainForm.OnDownloadProgressDelegate?.Invoke(m); };
			MSAPI.OnUnzipProgress += delegate(ML_Message m) { Program.MainForm.OnUnzipProgressDelegate?.Invoke(m); };
			MSAPI.OnDeleteProgress += delegate(ML_Message m) { Program.MainForm.OnDeleteProgressDelegate?.Invoke(m); };
		}

		public Form1()
		{
			canvas = new Canvas();
			mainBackground = new MainBackground();
			canvas.Dock = DockStyle.Fill;
			canvas.Picture = mainBackground;
			canvas.Resize += delegate { mainBackground.FitToCanvas(); };
			Controls.Add(canvas);
			ClientSize = new System.Drawing.Size(950, 586);
			StartPosition = FormStartPosition.CenterScreen;
			Text = Program.AppTitle;
			Load += delegate { Start(); };
			Shown += delegate { Splash.CloseSplash(); Activate(); };
		}

		public Drivemanager Drives { get { return Drivemanager.Instance; } }

		public Phone PhoneOfDrive(PhoneDrive drive)
		{
			Phone phone;
			_phones.TryGetValue(drive.id(), out phone);
			return phone;
		}

		// lists the cards, takes the current one, shows the help, checks the card and loads its catalogue
		private void Start()
		{
			Splash.CloseSplash();
			Prefs.Load();
			ListDrives();
			DriveInfo drive = Drives.Count > 1 ? AskDrive() : Drives.GetFirst();
			if (Drives.Count > 1 && drive == null)
			{
				BeginInvoke(new MethodInvoker(Close));
				return;
			}
			if (Prefs.Instance.ShowAtStartup)
				new HelpMessageBox(this, Program.GetString(drive != null && drive.Phone.is_rover() ? "HELPROVER" : "HELP")).ShowDialog();
			if (drive != null)
				SelectDrive(drive);
			else
				Program.ShowResMsgBox(_phones.Count == 0 ? "_WAITDEVICE" : "NOTCOMPATIBLE");
		}

		private void ListDrives()
		{
			List<Phone> phones = new List<Phone>();
			Program.Get_MSAPI.get_phones(phones);
			foreach (Phone phone in phones)
			{
				List<PhoneDrive> drives = new List<PhoneDrive>();
				phone.get_drives(drives);
				foreach (PhoneDrive drive in drives)
				{
					_phones[drive.id()] = phone;
					Drives.AddDrive(drive);
				}
			}
			Drives.CheckDrives(null);
			mainBackground.OnDriveCountChanged();
		}

		private DriveInfo AskDrive()
		{
			SelectDriveDialog dlg = new SelectDriveDialog(this, Drives);
			dlg.ShowDialog();
			return dlg.GetResult() ? dlg.SelectedDrive : null;
		}

		public void OnSelectDrive()
		{
			ListDrives();
			DriveInfo drive = AskDrive();
			if (drive != null)
				SelectDrive(drive);
		}

		private void SelectDrive(DriveInfo drive)
		{
			CurrentDrive = drive;
			CurrentPhone = drive.Phone;
			S40 = CurrentPhone.is_s40();
			Program.Get_MSAPI.select_drive(drive.Drive);
			mainBackground.ShowSelectedDrive(drive);
			CheckCard();
		}

		// offers the map, then the voice data update the card needs (its data older than the phone's maps program); then loads the catalogue
		private void CheckCard()
		{
			bool maps = AutoUpdate.version_is_bigger(CurrentDrive.Drive.client_version(), CurrentDrive.Drive.maps_version());
			if (!maps && !AutoUpdate.version_is_bigger(CurrentDrive.Drive.client_version(), CurrentDrive.Drive.voices_version()))
			{
				LoadCatalog();
				return;
			}
			DialogBoxCtrl dlg = new DialogBoxCtrl(this, Program.GetString(maps ? "MAPDATAUPDATE" : "VOICEDATAUPDATE"), Program.AppTitle, "ok", "cancel");
			dlg.ShowDialog();
			if (!dlg.GetResult())
				BeginInvoke(new MethodInvoker(Close));
			else if (maps)
				new MapUpdater(CurrentDrive, OnUpdated, "NEWFEATURES", true).Perform();
			else
				new VoiceUpdater(CurrentDrive, OnUpdated, "RESTART").Perform();
		}

		private void OnUpdated(MSAPI.Result result, object message)
		{
			UpdateCard();
			mainBackground.ShowSelectedDrive(CurrentDrive);
			if (result != MSAPI.Result.rOK)
			{
				ShowErrorCode(result);
				LoadCatalog();
				return;
			}
			Program.ShowResMsgBox((string)message);
			CheckCard();
		}

		public MSAPI.Result DoDownloadCatalog(DriveInfo drive)
		{
			List<DownloadItem> items = new List<DownloadItem>();
			MSAPI.Result result = Program.Get_MSAPI.download_catalog(drive.Drive, Program.LanguageCode(), items);
			drive.Downloaditems = items;
			return result;
		}

		private void LoadCatalog()
		{
			MsgBoxThread.MSAPIArg arg = new MsgBoxThread.MSAPIArg();
			new MsgBoxThread(delegate { arg.retcode = DoDownloadCatalog(CurrentDrive); }, null, arg).RunAndWait(this, Program.GetString("_DOWNLOADING_CATALOG"), false, true);
			UpdateCard();
			mainBackground.RemovePages();
			if (arg.retcode != MSAPI.Result.rOK)
				Program.ShowResMsgBox("_ERR_LOAD_CATALOG");
			else if (CurrentDrive.Downloaditems.Count == 0)
				Program.ShowResMsgBox("VERSIONERROR");
			foreach (DownloadItem item in CurrentDrive.Downloaditems)
				mainBackground.AddDownloadPage(item);
			switch (CurrentDrive.ShowServicePage)
			{
				case DriveInfo.ServicePageOption.SP_SHOW:
					mainBackground.AddShopPage();
					break;
				case DriveInfo.ServicePageOption.SP_NO_IMSI:
				case DriveInfo.ServicePageOption.SP_NO_SERIAL_NUMBER:
					Program.ShowResMsgBox("_ERR_PHONE_INFO");
					break;
				default:
					if (CurrentDrive.Drive.connection_type() == ConnectionType.FS_USB && !S40 && CurrentDrive.Version.major < 3)
						Program.ShowResMsgBox("_SELECT_PCCS_MODE");
					break;
			}
			mainBackground.SelectPage(0);
		}

		// reads the card's free space again and shows it
		private void UpdateCard()
		{
			MsgBoxThread.MsgBoxThreadArg arg = new MsgBoxThread.MsgBoxThreadArg();
			new MsgBoxThread(delegate { Drives.ReCheck(CurrentDrive); Drives.CheckDrives(null); }, null, arg).RunAndWait(this, Program.GetString("UPDATINGMMC"), false, true);
			CurrentCapacity = CurrentDrive.is_online ? CurrentDrive.FreeQuotaBytes : -1;
			mainBackground.UpdateStatus();
		}

		public void OnDownload(MLCustomList.MLCustomList list)
		{
			if (list.Items.Count == 0)
			{
				Program.ShowResMsgBox("ENOMAPSSELECTED");
				return;
			}
			long size = (long)UIElements.PageDownload.DownloadBytesSelected(list);
			if (size > CurrentCapacity)
			{
				Program.ShowResMsgBox(S40 ? "ENOTENOUGHSPACES40" : "ENOTENOUGHSPACE");
				return;
			}
			List<DownloadItem> items = new List<DownloadItem>();
			foreach (MLItemList row in list.Items)
				items.Add((DownloadItem)row._tag);
			new Downloader(CurrentDrive, OnDownloadComplete, list).Download(items, size);
		}

		private void OnDownloadComplete(MSAPI.Result result, object list)
		{
			((MLCustomList.MLCustomList)list).Items.Clear();
			UpdateCard();
			ShowErrorCode(result);
		}

		public void OnClearMaps()
		{
			DialogBoxCtrl dlg = new DialogBoxCtrl(this, Program.GetString("DELETEMAPSQUESTION"), Program.AppTitle, "ok", "cancel");
			dlg.ShowDialog();
			if (dlg.GetResult())
				new ClearMapsWorker(CurrentDrive, OnMapsCleared, null).Perform();
		}

		private void OnMapsCleared(MSAPI.Result result, object param)
		{
			UpdateCard();
			if (result == MSAPI.Result.rOK)
				Program.ShowResMsgBox("MAPSDELETED");
			else
				ShowErrorCode(result);
		}

		// the message for a job's result; a card problem names what the card or phone can do
		public void ShowErrorCode(MSAPI.Result result)
		{
			string key;
			switch (result)
			{
				case MSAPI.Result.rOK: key = "DOWNLOADSUCCESS"; break;
				case MSAPI.Result.rCancelled: key = "DOWNLOADBEINGCANCELLED"; break;
				case MSAPI.Result.rConnection_Error:
				case MSAPI.Result.rInternet_Error: key = "DOWNLOADINTERNETERROR"; break;
				case MSAPI.Result.rCard_Write_Error: key = "DOWNLOADMMCERROR"; break;
				case MSAPI.Result.rDisk_Full: key = "DISKFULL"; break;
				case MSAPI.Result.rWrite_Protected: key = "DISKWRITEPROTECTED"; break;
				case MSAPI.Result.rCorrupt_Download: key = "DOWNLOADFILECORRUPT"; break;
				default:
					if (!CurrentDrive.is_online)
						key = "EMMC2";
					else if (UIElements.TopButton.Active != null && UIElements.TopButton.Active.Page is UIElements.PageShop)
						key = "_ERR_DOWNLOAD_GUIDE";
					else
						key = CurrentPhone.is_rover() ? "EMMCROVER" : "EMMC";
					break;
			}
			Program.ShowResMsgBox(key);
		}
	}
}
