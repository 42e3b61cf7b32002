/*
 * Runs a voice-version update on the background worker inherited from ProgressWorker while a
 * progress window is shown. Perform starts the run: it refuses a second run while the worker is
 * busy, opens the progress window and shows a preparing state with cancel disabled, then attaches
 * its work and completion handlers and starts the worker. The work step fills the voice list and
 * records the MSAPI result; completion detaches the handlers and calls Finish. GetItemName lets
 * the base class name progress items by id from that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using MSAPINET;

namespace MapLoader20
{
    class VoiceUpdater : ProgressWorker
    {
        /// <summary>
        /// The handler delegates are kept in fields so that the very same instances can be removed
        /// in the completion step.
        /// </summary>
        private DoWorkEventHandler m_work_handler;
        private RunWorkerCompletedEventHandler m_complete_handler;

        private List<VoiceItem> _list_voices;

        public  VoiceUpdater(DriveInfo drive, Form1.DownloadCompleteDelegate onComplete, object complete_param)
            : base(drive, onComplete, complete_param)
            {
                m_work_handler = new DoWorkEventHandler(worker_thread_DoWork);
                m_complete_handler = new RunWorkerCompletedEventHandler(worker_thread_RunWorkerCompleted);
            }

            /// <summary>
            /// Only logs when the worker is still running at finalization; it does not stop it.
            /// </summary>
            ~VoiceUpdater()
            {
                if (worker_thread.IsBusy)
                {
                    Program.Log_Error(MethodBase.GetCurrentMethod(), "worker thread is still running", null);
                }
            }

            public bool Perform()
            {
                return StartUpdateThread();
            }

            private bool StartUpdateThread()
            {
                if (worker_thread.IsBusy)
                {
                    Program.Log_Error(MethodBase.GetCurrentMethod(), "voice update is already running");
                    return false;
                }

                // Reset the skip counter
                _remainingTimeUpdateSkip = 0;

                if (!CreateProgressWindow())
                {
                    return false;
                }

                EnableCancelButton(false);

                _progress_data._progress_status = ProgressMessageBox.ProgressStatus.Preparing;
                SetProgressStatus(_progress_data._progress_status, Program.GetString("PREPARING"), "");
                SetDownloadProgress(0, 0, -1);

                // Handlers are attached for each run and detached on completion, so reusing the
                // shared worker never stacks duplicate handlers.
                worker_thread.DoWork += m_work_handler;
                worker_thread.RunWorkerCompleted += m_complete_handler;
                worker_thread.RunWorkerAsync();
                return true;
            }

            private void worker_thread_DoWork(object sender, DoWorkEventArgs e)
            {
                _list_voices = new List<VoiceItem>();
                Program.Get_MSAPI.GetVoicesList(_list_voices);
                // Runs on the worker thread, so the item count is known to the progress display
                // before the version update begins.
                SetItemCount(_list_voices.Count);
                msapi_result = Program.Get_MSAPI.update_voices_version();
            }

            private void worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                worker_thread.DoWork -= m_work_handler;
                worker_thread.RunWorkerCompleted -= m_complete_handler;

                if (e.Error != null)
                    msapi_result = MSAPI.Result.failed;
                Finish();
            }

            protected override void OnDeletPackageFinished()
            {
                EnableCancelButton(true);
            }

            protected override string GetItemName(uint id)
            {
                // A linear search over the list filled in the work step; an unknown id yields an
                // empty string.
                foreach (VoiceItem x in _list_voices)
                    if (x.id == id) return x.voice;
                return "";
            }
    }
}
