/*
 * Deletes all maps through the MSAPI on a background worker while the inherited progress window is
 * open, then reports the result through the base completion path. Perform opens the window, hooks
 * this class's DoWork and RunWorkerCompleted handlers onto the inherited worker and starts it. On
 * completion the handlers are unhooked, an exception turns the result into failed, and Finish
 * closes the window and calls the completion delegate.
 */
using System.ComponentModel;
using System.Windows.Forms;


namespace MapLoader20
{
    class ClearMapsWorker : ProgressWorker
    {
        /// <summary>
        /// Kept as fields so the instances added in StartThread are the ones removed in the
        /// completion handler, which leaves the inherited worker without these handlers for a later
        /// run.
        /// </summary>
        DoWorkEventHandler m_work_handler;
        RunWorkerCompletedEventHandler m_complete_handler;

        public ClearMapsWorker(DriveInfo drive, Form1.DownloadCompleteDelegate onComplete, object complete_param)
            : base(drive, onComplete, complete_param)
        {
            m_work_handler = new DoWorkEventHandler(worker_thread_DoWork);
            m_complete_handler = new RunWorkerCompletedEventHandler(worker_thread_RunWorkerCompleted);
        }

        /// <summary>
        /// This finalizer only logs; it does not stop a worker that is still running.
        /// </summary>
        ~ClearMapsWorker()
        {
            if (worker_thread.IsBusy)
            {
                Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), "worker thread is still running");
            }
        }

        public bool Perform()
        {
            return StartThread();
        }

        // private members
        private bool StartThread()
        {
            // A second call during a delete returns false without touching the window or the
            // handlers.
            if (worker_thread.IsBusy)
            {
                Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), "worker thread is already running");
                return false;
            }

            // Resets the counter that the window's update handler uses to decide on which calls it
            // recomputes the remaining time.
            _remainingTimeUpdateSkip = 0;

            if (!CreateProgressWindow())
            {
                return false;
            }

            // Turns off the cancel button that CreateProgressWindow has just enabled.
            EnableCancelButton(false);

            worker_thread.DoWork += m_work_handler;
            worker_thread.RunWorkerCompleted += m_complete_handler;

            worker_thread.RunWorkerAsync();

            return true;
        }

        void worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; Finish later passes this stored result to the completion
            // delegate.
            msapi_result = Program.Get_MSAPI.delete_all_maps();
        }

        void worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            worker_thread.DoWork -= m_work_handler;
            worker_thread.RunWorkerCompleted -= m_complete_handler;

            // An exception thrown by delete_all_maps arrives here as e.Error, so the delegate gets
            // failed rather than whatever value msapi_result held.
            if (e.Error != null)
                msapi_result = MSAPINET.MSAPI.Result.failed;
            Finish();
        }
    }
}
