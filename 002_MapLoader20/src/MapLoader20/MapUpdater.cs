/*
 * Runs a map update for one drive as a chain of up to three background stages on the single
 * worker_thread inherited from ProgressWorker, with one progress window across all of them. The
 * first stage collects the region and voice lists and calls update_maps_version. On rOK its
 * completion handler starts the catalog download, and when that also returns rOK and reload was
 * requested, a third stage downloads every collected region and voice again. Each stage attaches
 * its own DoWork and completion handlers before RunWorkerAsync, and its completion handler removes
 * them before choosing the next step. Any failure, any exception in a worker, or a false reload
 * flag ends the chain in Finish.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

namespace MapLoader20
{
	class MapUpdater : ProgressWorker
	{
		/// <summary>
		/// The handler delegates are created once in the constructor and kept, so each stage can
		/// remove exactly the instances it added to the shared worker's events.
		/// </summary>
		private DoWorkEventHandler m_update_work_handler = null;
		private RunWorkerCompletedEventHandler m_update_complete_handler = null;
		private DoWorkEventHandler m_catalog_work_handler = null;
		private RunWorkerCompletedEventHandler m_catalog_complete_handler = null;
		private DoWorkEventHandler m_reload_work_handler = null;
		private RunWorkerCompletedEventHandler m_reload_complete_handler = null;
		/// <summary>
		/// Filled by the update stage and read later by the reload stage, so the stages must run in
		/// that order.
		/// </summary>
		private List<uint> _region_list;
		private List<MSAPINET.VoiceItem> _voices_list;
		private List<MSAPINET.DownloadItem> _download_item_list;
		/// <summary>
		/// When false, the chain stops after the catalog stage.
		/// </summary>
		bool _reload = false;

		public MapUpdater(DriveInfo drive, Form1.DownloadCompleteDelegate onComplete, object complete_param, bool reload)
			: base(drive, onComplete, complete_param)
		{
			_reload = reload;

			m_update_work_handler = new DoWorkEventHandler(update_thread_DoWork);
			m_update_complete_handler = new RunWorkerCompletedEventHandler(OnUpdateComplete);
			m_catalog_work_handler = new DoWorkEventHandler(catalog_thread_DoWork);
			m_catalog_complete_handler = new RunWorkerCompletedEventHandler(catalog_thread_RunWorkerCompleted);
			m_reload_work_handler = new DoWorkEventHandler(reload_thread_DoWork);
			m_reload_complete_handler = new RunWorkerCompletedEventHandler(reload_thread_RunWorkerCompleted);
		}

		/// <summary>
		/// Only logs when the object is collected while its worker is still running; it does not
		/// stop the worker.
		/// </summary>
		~MapUpdater()
		{
			if (worker_thread.IsBusy)
				Program.Log_Error(MethodInfo.GetCurrentMethod(), "worker_thread is still running");
		}

		/// <summary>
		/// Returns false without starting anything when the worker is already busy or the progress
		/// window cannot be created. Otherwise it returns at once while the stages run in the
		/// background.
		/// </summary>
		public bool Perform()
		{
			return StartUpdateThread();
		}

		private bool StartUpdateThread()
		{
			if (worker_thread.IsBusy)
			{
				Program.Log_Error(MethodInfo.GetCurrentMethod(), "worker_thread is already running");
				return false;
			}
			// reset time calculation
			_remainingTimeUpdateSkip = 0;
			// Progress box
			if (!CreateProgressWindow())
				return false;

			// Start thread
			worker_thread.DoWork += m_update_work_handler;
			worker_thread.RunWorkerCompleted += m_update_complete_handler;

			// Hide 'cancel' button
			EnableCancelButton(false);

			// Start async thread to be able to update progress
			worker_thread.RunWorkerAsync();
			return true;
		}
		/// <summary>
		/// Runs on the worker thread. The lists gathered here are kept in fields for the reload
		/// stage, and only the update_maps_version result decides whether the catalog stage
		/// follows.
		/// </summary>
		private void update_thread_DoWork(object sender, DoWorkEventArgs e)
		{
			// it takes time to get sizes - update progress bar
			SetProgressStatus(ProgressMessageBox.ProgressStatus.Preparing);
			_region_list = new List<uint>();
            Program.Get_MSAPI.GetRegionList(_region_list);
			_voices_list = new List<MSAPINET.VoiceItem>();
            Program.Get_MSAPI.GetVoicesList(_voices_list);
            msapi_result = Program.Get_MSAPI.update_maps_version();
		}
		private void OnUpdateComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			// The handlers are removed before the next stage starts, because every stage shares
			// worker_thread and a leftover handler would run again on the next RunWorkerAsync.
			worker_thread.DoWork -= m_update_work_handler;
			worker_thread.RunWorkerCompleted -= m_update_complete_handler;

			// An exception thrown in DoWork arrives here as e.Error; forcing failed makes such a
			// run end in Finish, like an API failure does.
			if (e.Error != null)
				msapi_result = MSAPINET.MSAPI.Result.failed;
			if (msapi_result == MSAPINET.MSAPI.Result.rOK)
			{
				StartCatalogThread();
			}
			else
			{
				Finish();
			}
		}

		private void StartCatalogThread()
		{
			if (worker_thread.IsBusy)
			{
				Program.Log_Error(MethodInfo.GetCurrentMethod(), "worker_thread is already running");
				return;
			}

			// Indicate we're connecting
			_progress_data._progress_status = ProgressMessageBox.ProgressStatus.Preparing;
			SetProgressStatus(_progress_data._progress_status, Program.GetString("PREPARING"), "");
			SetDownloadProgress(0, 0, -1);

			// Start thread
			worker_thread.DoWork += m_catalog_work_handler;
			worker_thread.RunWorkerCompleted += m_catalog_complete_handler;

			// Start async thread to be able to update progress
			worker_thread.RunWorkerAsync();
		}
		private void catalog_thread_DoWork(object sender, DoWorkEventArgs e)
		{
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "enter");
			// it takes time to get dl etc - update progress bar
			SetProgressStatus(ProgressMessageBox.ProgressStatus.Preparing);

			// Check that drive isn't off line
			if (!_drive.is_online)
			{
				// A drive that has gone offline fails this stage without asking for the catalog.
				msapi_result = MSAPINET.MSAPI.Result.failed;
				return;
			}

			Program.Log_Info(MethodInfo.GetCurrentMethod(), "Get catalog for drive {0} ({1}) ", _drive.Drive.home_path(), _drive.Phone.friendly_name());
			msapi_result = Program.MainForm.DoDownloadCatalog(_drive);
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "leave");
		}
		private void catalog_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			worker_thread.DoWork -= m_catalog_work_handler;
			worker_thread.RunWorkerCompleted -= m_catalog_complete_handler;

			if (e.Error != null)
				msapi_result = MSAPINET.MSAPI.Result.failed;
			// The reload stage needs both a successful catalog and the reload flag given to the
			// constructor; otherwise this is the final step.
			if (msapi_result == MSAPINET.MSAPI.Result.rOK && _reload)
			{
				StartReloadThread();
			}
			else
			{
				Finish();
			}
		}

		/// <summary>
		/// This is the only stage that resets the remaining-time estimate and shows the cancel
		/// button; the earlier stages keep the button hidden.
		/// </summary>
		private void StartReloadThread()
		{
			if (worker_thread.IsBusy)
			{
				Program.Log_Error(MethodInfo.GetCurrentMethod(), "worker_thread is already running");
				return;
			}
			// reset time calculation
			_remainingTimeUpdateSkip = 0;

			// Indicate we're connecting
			_progress_data._progress_status = ProgressMessageBox.ProgressStatus.Preparing;
			SetProgressStatus(_progress_data._progress_status, Program.GetString("PREPARING"), "");
			SetDownloadProgress(0, 0, -1);

			// Start thread
			worker_thread.DoWork += m_reload_work_handler;
			worker_thread.RunWorkerCompleted += m_reload_complete_handler;

			// Show 'cancel' button
			EnableCancelButton(true);

			// Start async thread to be able to update progress
			worker_thread.RunWorkerAsync();
		}
		private void reload_thread_DoWork(object sender, DoWorkEventArgs e)
		{
			// it takes time to get sizes - update progress bar
			SetProgressStatus(ProgressMessageBox.ProgressStatus.Preparing);
			ReloadRegionsVoices();
		}


		/// <summary>
		/// Asks the API for the total download and transfer sizes of the collected regions and
		/// voices, and seeds the progress data and item count from that answer. It then downloads
		/// all of them in one call, so msapi_result ends up holding the download result.
		/// </summary>
		private void ReloadRegionsVoices()
		{
			if (_region_list == null && _voices_list == null)
				return;

			// It takes time to calculate total transfer size; so - first, get sizes
			ulong download_size = 0;
			ulong transfer_size = 0;
			_download_item_list = new List<MSAPINET.DownloadItem>();
			msapi_result = Program.Get_MSAPI.get_download_size(_region_list, _voices_list, out download_size, out transfer_size, ref _download_item_list);
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "Get_download_size returned {0} ({1},{2})", msapi_result, download_size, transfer_size);

			// Initialize for status update
			SetItemCount(_download_item_list.Count);
			_progress_data._download_size = download_size;
			_progress_data._transfer_size = transfer_size;

			// Region ids come first, then voice ids: regions 5 and 7 with one voice of id 12 give
			// the list 5, 7, 12.
			List<uint> ids = new List<uint>(_region_list);
			foreach (MSAPINET.VoiceItem vi in _voices_list)
			{
				ids.Add(vi.id);
			}

			// Download
			msapi_result = Program.Get_MSAPI.download(ids);
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "Download returned {0}", msapi_result);
		}
		/// <summary>
		/// This is the last stage: it always ends in Finish, with msapi_result set to failed when
		/// the worker threw.
		/// </summary>
		private void reload_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			worker_thread.DoWork -= m_reload_work_handler;
			worker_thread.RunWorkerCompleted -= m_reload_complete_handler;

			if (e.Error != null)
				msapi_result = MSAPINET.MSAPI.Result.failed;
			Finish();
		}

		/// <summary>
		/// Searches the item list built by the reload stage one entry at a time; an unknown id
		/// gives an empty name.
		/// </summary>
		protected override string GetItemName(uint id)
		{
			foreach (MSAPINET.DownloadItem item in _download_item_list)
			{
				if (item.id() == id)
					return item.title();
			}
			return "";
		}


	}
}
