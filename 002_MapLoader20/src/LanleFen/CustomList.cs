/*
 * Runs a list of download items on a background worker while a modal progress box shows progress,
 * and lets the user cancel with a confirmation step. Download builds the progress box with a
 * refresh delegate, starts the worker and blocks in ShowDialog until the worker or Cancel closes
 * the box. The worker and the UI thread share the current item, byte counts and cancel and finish
 * flags under _lock. When a cancel happens, _cancelEvent makes the worker wait until the UI thread
 * has created the "being cancelled" box, so the worker can close it.
 */
using System;

using System.Text;

using static LanleFen.MLAPI;
using Prodige.Drawing;

using System.Drawing.Drawing2D;

using System.Windows.Forms;
using System.Threading;

namespace LanleFen
{
	class DownloadItemURL : DownloadItem
	{
		/// <summary>
		/// Wraps one URL so Downloader can run it through the same calls as other items; it has no
		/// separate transfer phase, so the transfer queries return false or 0.
		/// </summary>
		public DownloadItemURL(MLAPI.URLInfo urlInfo, string targetFolder)
		{
			_urlInfo = urlInfo;
			_targetFolder = targetFolder;
		}

		public Downloader.DownloadResult Download()
		{
			// The helper's bool maps to OK or InternetError, so every failure of this item is
			// reported as InternetError.
			if (AppHelpers.DownloadFile(_urlInfo._url, _targetFolder))
				return Downloader.DownloadResult.OK;
			else
				return Downloader.DownloadResult.InternetError;
		}

		public bool IsTransferring()
		{
			return false;
		}

		public Int64 SecondsSpentTransferring()
		{
			return 0;
		}

		public string GetDescription()
		{
			return _urlInfo._name;
		}

		public string GetActionName()
		{
			return Program.GetString("DOWNLOADINGLBL");
		}

		public void Cancel()
		{
			AppHelpers.CancelDownload();
		}

		public UInt64 GetDownloadSize()
		{
			return _urlInfo._downloadSize;
		}

		public UInt64 BytesDownloaded()
		{
			// Reads AppHelpers' shared counter for the download in progress rather than a per-item
			// value.
			return AppHelpers.GetLastBytesDownloaded();
		}

		public double TransferProgress()
		{
			return 0.0;
		}

		MLAPI.URLInfo _urlInfo;
		private string _targetFolder;
	}

	// Downloads a list of URLs
	// Handles UI
	class Downloader
	{
		public enum DownloadResult
		{
			OK,
			Cancel,
			WriteError,
			InternetError,
			DownloadCorrupt,
			DiskFull
		};

		/// <summary>
		/// Guards _currentItem, _downloadedBytes, _cancelDownload, _downloadFinished and the start
		/// state, which the worker writes and the UI thread reads.
		/// </summary>
		private object _lock = new object();

		public Downloader(DownloadItem[] DLItems, System.Windows.Forms.Control parentControl, bool show_transfer_components)
		{
			_DLItems = DLItems;
			_parentControl = parentControl;
			_showTransferComponents = show_transfer_components;
			_downloadWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(DownloadThreadCallback);
		}

		public DownloadResult Download()
		{
			// Refresh delegate handed to the progress box; it rebuilds progress from the shared
			// state on each call.
			_progressMsgBox = new ProgressMessageBox(_parentControl, _showTransferComponents, delegate {
				double progress = 1.0;
				
				UInt64 bytes_dloaded;
				UInt64 duration;
				
				string description = "";
				string action = "";
				int itemIndex = 1;
				bool transferring = false;
				double transferProgress = 0.0;
				long seconds_remaining;

				DateTime end_time = DateTime.Now;
				// Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds since the
				// worker started; seconds spent transferring are then taken out.
				duration = (UInt64)(end_time.Ticks - _downloadStartTime.Ticks) / 10000000;
				duration -= (UInt64)_seconds_spent_transferring;

				// Holds the total size of all items, not what is left; with a total of zero the
				// box is left untouched to avoid dividing by zero.
				UInt64 bytesRemaining = DownloadByteSize();
				// in case we aren't downloading anything, do this
				if (bytesRemaining == 0)
					return;

				lock(_lock)
				{
					bytes_dloaded = _downloadedBytes;
					if (_currentItem != null)
					{
						// Bytes of completed items plus the live count of the current one; for
						// example, 40 of 100 total gives progress 0.4.
						bytes_dloaded +=_currentItem.BytesDownloaded();
						description = _currentItem.GetDescription();
						action = _currentItem.GetActionName();
						itemIndex = CurrentItemIndex();
						transferring = _currentItem.IsTransferring();
						transferProgress = _currentItem.TransferProgress();
						progress = (double)bytes_dloaded / bytesRemaining;
					}
				}

				if (_remainingTimeUpdateSkip % 10 == 0)
				{
					// The estimate is refreshed only on every tenth call and otherwise reuses the
					// last one; with progress 0.25 after 30 s it gives (4 × 30) − 30 = 90 s, and
					// -1 when there is no progress yet or during a transfer.
					seconds_remaining = progress == 0 ? -1 : (Int64)(((1.0 / progress) * duration) - duration);
					if (transferring)
						seconds_remaining = -1;
				}
				else
					seconds_remaining = _lastSecondsRemaining;
				_lastSecondsRemaining = seconds_remaining;

				// Over each run of 15 calls this is false for the first 5 and true for the next
				// 10.
				bool realProgress = ((_remainingTimeUpdateSkip / 5) % 3) != 0; 

				_progressMsgBox.SetDownloadProgress(progress, transferProgress, seconds_remaining, transferring, realProgress);
				_progressMsgBox.SetCurrentMap(action, description, itemIndex, _DLItems.Length);
				_remainingTimeUpdateSkip++;
			});

			_progressMsgBox.progressMsgBoxView.cancelButton.Click += new Prodige.Drawing.InputEventHandler((object sender2, Prodige.Drawing.InputEventArgs e2) =>{ 
				Cancel();
			});

			_progressMsgBox.progressMsgBoxView.closeButton1.Click += new Prodige.Drawing.InputEventHandler((object sender2, Prodige.Drawing.InputEventArgs e2) =>{ 
				Cancel();
			});

			_progressMsgBox.SetCurrentMap(Program.GetString("CHECKINGFORMAPS"), "", 0, 0);
			_progressMsgBox.SetDownloadProgress(0.0, 0.0, -1, false, false);

			// The worker has to start before ShowDialog, because ShowDialog blocks this thread
			// until the box is closed.
			_downloadWorker.RunWorkerAsync();
			
			_progressMsgBox.ShowDialog(_parentControl);

			// Once Cancel has set the flag, it overrides whatever result the worker last stored.
			if (_cancelDownload)
				_downloadResult = DownloadResult.Cancel;
			
			return _downloadResult;
		}

		int CurrentItemIndex()
		{
			// Gives a 1-based position, so the second of three items gives 2. A null or unknown
			// current item runs the count past the length and returns 0.
			int itemIndex = 1;
			foreach (DownloadItem thisItem in _DLItems)
			{
				if (_currentItem == thisItem)
					break;
				itemIndex++;
			}

			if (itemIndex > _DLItems.Length)
			{
				// not found
				return 0;
			}

			return itemIndex;
		}

		void Cancel()
		{
			DialogBoxCtrl confirmMsgBox = new DialogBoxCtrl(_parentControl, Program.GetString("CANCELDOWNLOADQUESTION"), Program.GetString("APPTITLE"), "ok", "cancel");
			confirmMsgBox.ShowDialog(_parentControl);

			if (confirmMsgBox.GetResult()) {
				if (_progressMsgBox != null) {
					_progressMsgBox.Close();
					_progressMsgBox.Hide();
				}

				// Once the worker has marked itself finished, nothing remains to cancel and no
				// wait box is shown.
				lock (_lock) {
					if (_downloadFinished)
						return;
					_cancelDownload = true;
					if (_currentItem != null)
						_currentItem.Cancel();
				}

				// The wait box is created before _cancelEvent is set, so the worker sees a
				// non-null _cancelMsgBox when it wakes.
				_cancelMsgBox = new MessageBox(_parentControl,Program.GetString("DOWNLOADBEINGCANCELLED"), false, true);

				// show "please wait" message until work is done in the background thread
				//come out of this by downloadworker signalling us

				_cancelEvent.Set();

				// This blocks until the worker closes the box through BeginInvoke after the items
				// stop.
				_cancelMsgBox.ShowDialog(_parentControl);

				// now the download process has finished we just return to the work thread and finish

			}
		}

		UInt64 DownloadByteSize()
		{
			UInt64 byteSize = 0;
			foreach (DownloadItem item in _DLItems)
			{
				byteSize += item.GetDownloadSize();
			}
			return byteSize;
		}

		void DownloadThreadCallback(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Reset these when we click the button
			lock (_lock) {
				// State is reset at the start of each run so a reused Downloader begins with fresh
				// counts and flags.
				_cancelEvent.Reset();
				_downloadStartTime = DateTime.Now;
				_remainingTimeUpdateSkip = 0;
				_currentItem = null;
				_downloadedBytes = 0;
				_cancelDownload = false;
			}

			foreach (DownloadItem item in _DLItems)
			{
				lock (_lock)
				{
					_currentItem = item;
				}

				// Cancellation is checked only between items; an item in progress stops only
				// through its own Cancel.
				if (_cancelDownload)
				{
					_downloadResult = DownloadResult.Cancel;
					break;
				}

				_downloadResult = item.Download();
				if (_downloadResult != DownloadResult.OK)
					break;
				lock (_lock)
				{
					_seconds_spent_transferring += item.SecondsSpentTransferring();
					// Adds the full declared size of a finished item, not the bytes it reported,
					// so progress steps to the item boundary.
					_downloadedBytes += _currentItem.GetDownloadSize();
				}
			}
			lock (_lock)
			{
				_currentItem = null;
				_downloadFinished = true;
			}

			if (_cancelDownload)
			{
				// wait until main thread gets the "Cancel" signal before quitting
				_cancelEvent.WaitOne();
				if (_cancelMsgBox != null) 
					// this a background thread and cannot update UI directly
					_cancelMsgBox.BeginInvoke(new MessageBox.DelegateClose(_cancelMsgBox.Close));
			} else if (_progressMsgBox != null) {
				// Polls every millisecond until the dialog is modal and has a handle, because
				// BeginInvoke needs a handle and Close must end the running ShowDialog.
				while (!_progressMsgBox.Modal || !_progressMsgBox.IsHandleCreated) // wait until dialog has been displayed
					Thread.Sleep(1);

				_progressMsgBox.BeginInvoke(new ProgressMessageBox.DelegateClose(_progressMsgBox.Close));
			}
		}

		private DownloadItem[] _DLItems;

		private DateTime _downloadStartTime;
		private DownloadItem _currentItem;
		private bool _cancelDownload;
		private bool _downloadFinished;
		private UInt64 _downloadedBytes;
		private int _remainingTimeUpdateSkip;
		private Int64 _lastSecondsRemaining;

		private ProgressMessageBox _progressMsgBox;
		private System.Windows.Forms.Control _parentControl;

		private System.Threading.EventWaitHandle _threadEvent = new System.Threading.EventWaitHandle(false, EventResetMode.AutoReset);

		private System.ComponentModel.BackgroundWorker _downloadWorker = new System.ComponentModel.BackgroundWorker();

		private MessageBox _cancelMsgBox;
		private bool _showTransferComponents = true;
		private System.Threading.ManualResetEvent _cancelEvent = new System.Threading.ManualResetEvent(false);

		private DownloadResult _downloadResult = DownloadResult.OK;

		private Int64 _seconds_spent_transferring = 0;
	}
}
