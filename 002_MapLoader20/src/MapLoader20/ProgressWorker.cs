/*
 * Base for long MSAPI jobs that show a progress window. It owns a BackgroundWorker, the window,
 * and a ProgressData record shared between the main form's progress callbacks, which write it, and
 * the window's update handler, which reads it. CreateProgressWindow builds the window, routes its
 * cancel and close buttons to a confirmation, and subscribes three handlers to the main form's
 * download, unzip and delete progress delegates. Those handlers turn ML_Message events into
 * status, labels, sizes and byte counts. Subclasses start the worker only after
 * CreateProgressWindow succeeds and call Finish when done, which closes the window, unsubscribes
 * the handlers and invokes the completion delegate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MSAPINET;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace MapLoader20
{
    abstract class ProgressWorker
    {
        /// <summary>
        /// Result of the job, set by subclasses and passed unchanged to the completion delegate by
        /// Finish.
        /// </summary>
        protected MSAPI.Result msapi_result;
        /// <summary>
        /// The handlers write this record and the update handler reads it under a lock on the
        /// record itself, because the two run from different callers.
        /// </summary>
        protected ProgressWorker.ProgressData _progress_data = new ProgressWorker.ProgressData();
        protected ProgressMessageBox _progressMsgBox;

        /// <summary>
        /// These three delegate instances are created once, in the constructor, so
        /// CreateProgressWindow and CloseProgressWindow add and remove the same instances.
        /// </summary>
        Form1.ProgressDelegate m_on_download;
        Form1.ProgressDelegate m_on_unzip;
        Form1.ProgressDelegate m_on_delete;
        protected Form1.DownloadCompleteDelegate _onComplete;
        protected object _complete_param;

        protected BackgroundWorker worker_thread;

        /// <summary>
        /// Each new Progress is built with the previous one. The chain is set to null at a delete
        /// package start or a download item start, so the first sample of the new stretch has no
        /// predecessor.
        /// </summary>
        ProgressMessageBox.Progress _last_progress;
        ProgressMessageBox.Progress _current_progress;

        /// <summary>
        /// Byte count at the previous remaining-time estimate. It is used only for the difference
        /// written to the log, and zero means there was no earlier sample.
        /// </summary>
        UInt64 _last_downloaded_bytes;
        /// <summary>
        /// Remaining seconds from the last estimate, reused on calls that skip the calculation; -1
        /// stands for no estimate.
        /// </summary>
        public Int64 _lastSecondsRemaining;
        /// <summary>
        /// Counts update-handler calls. Even counts recompute the remaining time and odd counts
        /// reuse _lastSecondsRemaining, so the estimate changes at most on every second call.
        /// </summary>
        public int _remainingTimeUpdateSkip;

        /// <summary>
        /// Snapshot of the running job. A _download_size of zero keeps the update handler from
        /// computing anything. _download_start_time can be moved forward between items so that
        /// pauses are not counted as download time.
        /// </summary>
        protected class ProgressData
        {
            public string _current_action;
            public DateTime _download_start_time;
            public DateTime _download_stop_time;
            public UInt64 _download_size;
            public UInt64 _transfer_size;
            public double _transfer_progress;
            public UInt64 _downloaded_bytes;
            public int _item_index;
            public int _item_count;
            public String _current_item;
            public ProgressMessageBox.ProgressStatus _progress_status;
            public String CurrentRegion()
            {
                return _current_item != null ? _current_item : "";
            }
            /// <summary>
            /// Starts in Preparing with all sizes and counts at zero, so the window shows nothing
            /// computed until a package start supplies a size.
            /// </summary>
            public ProgressData()
            {
                _current_action = Program.GetString("PREPARING");
                _download_stop_time = new DateTime(0);
                _download_start_time = new DateTime(0);
                _download_size = 0;
                _transfer_size = 0;
                _downloaded_bytes = 0;
                _progress_status = ProgressMessageBox.ProgressStatus.Preparing;
                _item_index = 0;
                _item_count = 0;
            }
        }

        protected DriveInfo _drive;

        /// <summary>
        /// A null drive throws. onComplete may be null, because Finish checks it before calling it.
        /// </summary>
        public ProgressWorker(DriveInfo drive, Form1.DownloadCompleteDelegate onComplete, object complete_param)
        {
            if(drive == null)
            {
                throw new Exception("invalid parameter. drive object is null");
            }

            _drive = drive;
            _onComplete = onComplete;
            _complete_param = complete_param;

            // One worker per instance; subclasses attach their own DoWork and completion handlers
            // to it.
            worker_thread = new BackgroundWorker();

            m_on_download = new Form1.ProgressDelegate(OnDownloadProgress);
            m_on_unzip = new Form1.ProgressDelegate(OnUnzipProgress);
            m_on_delete = new Form1.ProgressDelegate(OnDeleteProgress);
        }

        ~ProgressWorker()
        {
            if (worker_thread.IsBusy)
            {
                Program.Log_Error(MethodBase.GetCurrentMethod(), "worker_thread is still running");
            }
        }

        /// <summary>
        /// The window is closed and the progress handlers are unsubscribed before the completion
        /// delegate runs, so late progress messages no longer reach this object.
        /// </summary>
        protected virtual void Finish()
        {
            CloseProgressWindow();

            if (_onComplete != null)
            {
                _onComplete(msapi_result, _complete_param);
            }
        }

        public void SetItemCount(int item_count)
        {
            _progress_data._item_count = item_count;
        }

        /// <summary>
        /// Handles delete progress. A package start switches to Deleting and takes m_bytes_1 as the
        /// total. Content messages record m_bytes_1 as bytes done. A package finish returns to
        /// Preparing, shows 100 percent and calls the OnDeletPackageFinished hook. Messages whose
        /// result is not rOK are ignored, and exceptions are logged, not rethrown.
        /// </summary>
        void OnDeleteProgress(ML_Message msg)
        {
            try
            {
                lock (_progressMsgBox)
                {
                    if (_progressMsgBox != null)
                    {
                        // This return is inside the lock statement, so the lock on the window is
                        // still released.
                        if (msg.m_result != MSAPI.Result.rOK)
                        {
                            return;
                        }

                        switch (msg.m_progress_type)
                        {
                            case ML_Message.ProgressType.PST_PACKAGE_STARTED:
                                {
                                    Program.Log_Info(MethodBase.GetCurrentMethod(), "package started");

                                    ProgressMessageBox.ProgressStatus _new_status = ProgressMessageBox.ProgressStatus.Deleting;
                                    string _new_action = Program.GetString("DELETINGMAPS");

                                    lock (_progress_data)
                                    {
                                        _progress_data._progress_status = _new_status;
                                        _progress_data._current_action = _new_action;
                                        // This size is the denominator for the percentage the
                                        // update handler computes from later content messages.
                                        _progress_data._download_size = msg.m_bytes_1;
                                        _progress_data._downloaded_bytes = 0;
                                        _progress_data._item_index = 0;
                                    }
                                    
                                    _last_progress = null;

                                    SetProgressStatus(_new_status, _new_action, "");
                                }
                                break;
                            case ML_Message.ProgressType.PST_CONTENT_PROGRESS:
                                {
                                    lock (_progress_data)
                                    {
                                        _last_progress = _current_progress;
                                        // Only the stored byte count matters to the window; the
                                        // update handler reads it on its next call.
                                        _current_progress = new ProgressMessageBox.Progress(msg.m_bytes_1, msg.m_percent_1, _progress_data._download_size, _last_progress);
                                        _progress_data._downloaded_bytes = msg.m_bytes_1;
                                    }
                                }
                                break;
                            case ML_Message.ProgressType.PST_PACKAGE_FINISHED:
                                {
                                    Program.Log_Info(MethodBase.GetCurrentMethod(), "package finished");

                                    ProgressMessageBox.ProgressStatus _new_status = ProgressMessageBox.ProgressStatus.Preparing;
                                    string _new_action = Program.GetString("PREPARING");

                                    lock (_progress_data)
                                    {
                                        _progress_data._current_action = _new_action;
                                        _progress_data._progress_status = _new_status;
                                    }

                                    _progressMsgBox.SetStatus(_new_status);
                                    // Pushes the bar to 100 percent at once instead of waiting for
                                    // the update handler.
                                    _progressMsgBox.SetDownloadProgress(100, -1, 0);

                                    SetProgressStatus(_new_status, _new_action, "");

                                    // Hook for subclasses; the base version does nothing.
                                    OnDeletPackageFinished();
                                }
                                break;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Program.Log_Exception(MethodBase.GetCurrentMethod(), e);
            }
        }

        // download progress
        void OnDownloadProgress(ML_Message msg)
        {
            try
            {
                lock (_progressMsgBox)
                {
                    if (_progressMsgBox != null)
                    {
                        if (msg.m_result != MSAPI.Result.rOK)
                        {
                            return;
                        }

                        switch (msg.m_progress_type)
                        {
                            case ML_Message.ProgressType.PST_CONTENT_PROGRESS:
                                {
                                    lock (_progress_data)
                                    {
                                        _last_progress = _current_progress;
                                        _current_progress = new ProgressMessageBox.Progress(msg.m_bytes_2, msg.m_percent_2, _progress_data._download_size, _last_progress);
                                        _progress_data._downloaded_bytes = msg.m_bytes_2;
                                    }
                                }
                                break;
                            case ML_Message.ProgressType.PST_PACKAGE_STARTED:
                                {
                                    Program.Log_Info(MethodBase.GetCurrentMethod(), "package started");

                                    ProgressMessageBox.ProgressStatus _new_status = ProgressMessageBox.ProgressStatus.Downloading;
                                    string _new_action = Program.GetString("DOWNLOADINGLBL");

                                    lock (_progress_data)
                                    {
                                        _progress_data._progress_status = _new_status;
                                        _progress_data._current_action = _new_action;
                                        _progress_data._download_start_time = DateTime.Now;
                                        _progress_data._download_size = msg.m_bytes_1;
                                        _progress_data._downloaded_bytes = 0;
                                        _progress_data._item_index = 0;
                                    }

                                    SetProgressStatus(_new_status, _new_action, "");
                                }
                                break;
                            case ML_Message.ProgressType.PST_PACKAGE_FINISHED:
                                {
                                    Program.Log_Info(MethodBase.GetCurrentMethod(), "package finished");

                                    ProgressMessageBox.ProgressStatus _new_status = ProgressMessageBox.ProgressStatus.Finished;
                                    string _new_action = Program.GetString("_FINISHING");

                                    lock (_progress_data)
                                    {
                                        _progress_data._progress_status = _new_status;
                                        // Window and label updates here run while both the window
                                        // lock and the _progress_data lock are held.
                                        _progressMsgBox.SetDownloadProgress(100, -1, 0);
                                        _progress_data._current_action = _new_action;

                                        SetProgressStatus(_new_status, _new_action, "");
                                    }
                                }
                                break;
                            case ML_Message.ProgressType.PST_ITEM_STARTED:
                                {
                                    lock (_progress_data)
                                    {
                                        _progressMsgBox.SetStatus(ProgressMessageBox.ProgressStatus.Downloading);
                                        _last_progress = null;

                                        // Example: the first item starts at t=0 and its finish
                                        // sets stop time to t=10. The second item starts at t=13,
                                        // so dt is 3 and the start time moves to t=3. At t=20 the
                                        // elapsed time is then 17 seconds, not 20.
                                        if (_progress_data._item_index == 0)
                                        {
                                            _progress_data._download_start_time = System.DateTime.Now;
                                        }
                                        else
                                        {
                                            System.TimeSpan dt = System.DateTime.Now - _progress_data._download_stop_time;
                                            _progress_data._download_start_time += dt;
                                        }

                                        _progress_data._progress_status = ProgressMessageBox.ProgressStatus.Downloading;
                                        _progress_data._current_action = Program.GetString("DOWNLOADINGLBL");

                                        // Incremented before display, so the first item shows as 1
                                        // of _item_count.
                                        ++_progress_data._item_index;

                                        // get item name now
                                        _progress_data._current_item = GetItemName(msg.m_id);

                                        SetProgressStatus(_progress_data._progress_status, _progress_data._current_action,
                                            _progress_data._current_item, _progress_data._item_index, _progress_data._item_count);
                                    }
                                }
                                break;
                            case ML_Message.ProgressType.PST_ITEM_FINISHED:
                                {
                                    lock (_progress_data)
                                    {
                                        // The next item start measures its gap from this time.
                                        _progress_data._download_stop_time = System.DateTime.Now;

                                        Program.Log_Info(MethodBase.GetCurrentMethod(),
                                            "current download finished: {0}",
                                            (_progress_data._download_stop_time - _progress_data._download_start_time).TotalSeconds.ToString());
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Program.Log_Exception(MethodBase.GetCurrentMethod(), e);
            }
        }

        // unzip progress
        void OnUnzipProgress(ML_Message msg)
        {
            lock (_progressMsgBox)
            {
                if (_progressMsgBox != null)
                {
                    if (msg.m_result != MSAPI.Result.rOK)
                    {
                        return;
                    }

                    switch (msg.m_progress_type)
                    {
                        case ML_Message.ProgressType.PST_CONTENT_PROGRESS:
                            {
                                lock (_progress_data)
                                {
                                    _progress_data._transfer_progress = msg.m_percent_1;
                                }
                            }
                            break;
                        case ML_Message.ProgressType.PST_PACKAGE_STARTED:
                            {
                                _progressMsgBox.SetStatus(ProgressMessageBox.ProgressStatus.Saving);
                            }
                            break;
                        case ML_Message.ProgressType.PST_PACKAGE_FINISHED:
                            {
                                Program.Log_Info(MethodBase.GetCurrentMethod(), "package finished");

                                string _new_action = Program.GetString("PREPARING");

                                lock (_progress_data)
                                {
                                    _progress_data._progress_status = ProgressMessageBox.ProgressStatus.Preparing;
                                    _progress_data._current_action = _new_action;
                                }

                            SetProgressStatus(_progress_data._progress_status, _new_action, "");

                                SetDownloadProgress(-1, -1, 0);
                            }
                            break;
                        case ML_Message.ProgressType.PST_ITEM_STARTED:
                            {
                                ProgressMessageBox.ProgressStatus _new_status = ProgressMessageBox.ProgressStatus.Saving;
                                string _new_action = Program.GetString("COPYINGTOMMC");

                                lock (_progress_data)
                                {
                                    _progress_data._progress_status = _new_status;
                                    _progress_data._current_action = _new_action;
                                    _progress_data._current_item = GetItemName(msg.m_id);
                                }

                                // The item index is not advanced here, unlike on a download item
                                // start, so the count shown is the one the download side reached.
                                SetProgressStatus(_new_status, _new_action, _progress_data._current_item, _progress_data._item_index, _progress_data._item_count);
                            }
                            break;
                        case ML_Message.ProgressType.PST_ITEM_FINISHED:
                            {
                                lock (_progress_data)
                                {
                                    _progress_data._transfer_progress = 0;
                                }

                                // Hook for subclasses with the finished item's id; the base
                                // version does nothing.
                                OnUnzipItemFinished(msg.m_id);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// All three overloads use _progressMsgBox directly, so they are only usable after
        /// CreateProgressWindow has assigned it.
        /// </summary>
        protected void SetProgressStatus(ProgressMessageBox.ProgressStatus status)
        {
            _progressMsgBox.SetStatus(status);
        }

        /// <summary>
        /// The two-label form passes zero for both the item index and the item count.
        /// </summary>
        protected void SetProgressStatus(ProgressMessageBox.ProgressStatus status, string label1, string label2)
        {
            SetProgressStatus(status);
            _progressMsgBox.SetCurrentMap(label1, label2, 0, 0);
        }

        protected void SetProgressStatus(ProgressMessageBox.ProgressStatus status, string label1, string label2, int item_index, int item_count)
        {
            SetProgressStatus(status);
            _progressMsgBox.SetCurrentMap(label1, label2, item_index, item_count);
        }

        /// <summary>
        /// Called from the window's cancel and close buttons. If the user confirms while the job
        /// still runs, it only asks the MSAPI to cancel; the window is not closed here.
        /// </summary>
        void AskCancel()
        {
            DialogBoxCtrl dlg = new DialogBoxCtrl(Program.MainForm, Program.GetString("CANCELDOWNLOADQUESTION"), Program.AppTitle, "ok", "cancel");
            dlg.ShowDialog();

            if (!worker_thread.IsBusy)
            {
                // the job ended while the question was open
                CloseProgressWindow();
            }
            else if (dlg.GetResult())
            {
                Program.Get_MSAPI.cancel_operation();
            }
        }

        protected void SetDownloadProgress(double percent, double percent_transfer, Int64 seconds_remaining)
        {
            _progressMsgBox.SetDownloadProgress(percent, percent_transfer, seconds_remaining);
        }

        protected void EnableCancelButton(bool enable)
        {
            _progressMsgBox.EnableCancel(enable);
        }

        /// <summary>
        /// Builds the window and subscribes the progress handlers. It returns false after logging
        /// any exception, and callers such as ClearMapsWorker then do not start the worker.
        /// </summary>
        protected bool CreateProgressWindow()
        {
            try
            {
                _progressMsgBox = new ProgressMessageBox(Program.MainForm, false,
                    new EventHandler(delegate(System.Object o, EventArgs e)
                    {
                        // Update handler given to the window. Each call reads a snapshot of the
                        // shared data under the lock, then pushes the percentage, the transfer
                        // percentage and the remaining seconds to the window.
                        double progress = 1.0;

                        UInt64 downloaded_bytes;
                        UInt64 size;
                        UInt64 ticks;
                        ProgressMessageBox.ProgressStatus status = ProgressMessageBox.ProgressStatus.Preparing;
                        double transfer_progress = 0.0;

                        lock (_progress_data)
                        {
                            size = _progress_data._download_size;
                        }

                        // Nothing is shown until a package start has set a size; this also keeps
                        // the division below from using a zero size.
                        if (size == 0)
                        {
                            return;
                        }
                        
                        lock (_progress_data)
                        {
                            downloaded_bytes = _progress_data._downloaded_bytes;
                            // Elapsed time in 100-nanosecond ticks, measured from a start time
                            // that may have been moved forward past gaps between items.
                            ticks = (UInt64)(DateTime.Now.Ticks - _progress_data._download_start_time.Ticks);
                            status = _progress_data._progress_status;
                            transfer_progress = _progress_data._transfer_progress;
                            
                            // Example: 25,000,000 of 100,000,000 bytes gives 25.0.
                            progress = ((double)downloaded_bytes / (double)size) * 100;
                        }

                        Int64 seconds_remaining = -1;

                        // The remaining time is recomputed only on even calls, and only while
                        // Downloading with nonzero progress; an even call that fails these
                        // conditions sends -1.
                        if ((_remainingTimeUpdateSkip % 2) == 0)
                        {
                            if (status == ProgressMessageBox.ProgressStatus.Downloading && progress != 0)
                            {
                                // Linear extrapolation: elapsed ticks times remaining bytes
                                // divided by bytes done. Example: 300,000,000 ticks (30 s) with 25
                                // of 100 MB done gives 300,000,000 × 75 / 25 = 900,000,000 ticks,
                                // which is 90 seconds after dividing by 10,000,000 ticks per
                                // second.
                                double result = ((double)ticks * (size - downloaded_bytes)) / (double)downloaded_bytes;

                                seconds_remaining = (Int64)result / 10000000;

                                UInt64 seconds = ticks / 10000000;

                                // Bytes received since the previous estimate, for the log line
                                // only; zero on the first sample.
                                UInt64 dl = _last_downloaded_bytes == 0 ? 0 : downloaded_bytes - _last_downloaded_bytes;

                                Program.Log_Info(MethodBase.GetCurrentMethod(), 
                                    "\ndownloaded:{0} ({4}%) ={5} seconds left:{1} seconds remaining:{2} total:{3}", downloaded_bytes, seconds, seconds_remaining, (UInt64)seconds_remaining + seconds, progress, dl);

                                _last_downloaded_bytes = downloaded_bytes;
                            }
                        }
                        else
                        {
                            // An odd call repeats the previous value, which can itself be -1.
                            seconds_remaining = _lastSecondsRemaining;
                        }

                        // Stored so that the next odd call can reuse it.
                        _lastSecondsRemaining = seconds_remaining;
                        _progressMsgBox.SetDownloadProgress(progress, transfer_progress, seconds_remaining);
                        ++_remainingTimeUpdateSkip;
                    }));

                // cancel button event
                _progressMsgBox.progressMsgBoxView.cancelButton.Click += new Prodige.Drawing.InputEventHandler
                (
                    delegate(object sender2, Prodige.Drawing.InputEventArgs e2)
                    {
                        AskCancel();
                    }
                );
                _progressMsgBox.progressMsgBoxView.CloseButton.Click += new Prodige.Drawing.InputEventHandler
                (
                    delegate(object sender2, Prodige.Drawing.InputEventArgs e2)
                    {
                        AskCancel();
                    }
                );

                // Starting display: Preparing, empty bars and -1 seconds, since there is no
                // estimate yet.
                SetProgressStatus(ProgressMessageBox.ProgressStatus.Preparing, Program.GetString("PREPARING"), "");
                _progressMsgBox.SetDownloadProgress(0, 0, -1);

                // Subscribed only after the window exists, because the handlers lock on
                // _progressMsgBox and use it.
                Program.MainForm.OnDownloadProgressDelegate += m_on_download;
                Program.MainForm.OnUnzipProgressDelegate += m_on_unzip;
                Program.MainForm.OnDeleteProgressDelegate += m_on_delete;

                EnableCancelButton(true);

                _progressMsgBox.Show(Program.MainForm);
                return true;
            }
            catch (Exception e)
            {
                Program.Log_Exception(MethodBase.GetCurrentMethod(), e);
            }

            return false;
        }

        /// <summary>
        /// Closes the window and unsubscribes the three handlers while holding the window lock, so
        /// a progress handler that takes the same lock cannot run in the middle. Both Finish and
        /// AskCancel call it.
        /// </summary>
        protected void CloseProgressWindow()
        {
            lock (_progressMsgBox)
            {
                if (_progressMsgBox != null)
                {
                    _progressMsgBox.Close();
                }

                Program.MainForm.OnDownloadProgressDelegate -= m_on_download;
                Program.MainForm.OnUnzipProgressDelegate -= m_on_unzip;
                Program.MainForm.OnDeleteProgressDelegate -= m_on_delete;
            }
        }

        /// <summary>
        /// Empty hooks for subclasses. They are called from the progress handlers while the window
        /// lock is held.
        /// </summary>
        protected virtual void OnUnzipItemFinished(UInt32 id) { }
        protected virtual void OnDeletPackageFinished() { }

        /// <summary>
        /// Depth-first search in list order, checking each item before its sub-items; the first
        /// match wins. A null list or no match gives null.
        /// </summary>
        private DownloadItem FindItem(List<DownloadItem> list, UInt32 id)
        {
            if (list != null)
            {
                foreach (DownloadItem item in list)
                {
                    if (id == item.id())
                    {
                        return item;
                    }

                    DownloadItem child_item = FindItem(item.sub_items(), id);
                    if (child_item != null)
                    {
                        return child_item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the title of the matching item in the drive's download list, or an empty string
        /// if none matches.
        /// </summary>
        protected virtual string GetItemName(UInt32 id)
        {
            DownloadItem item = FindItem(_drive.Downloaditems, id);
            return (item != null) ? item.title() : "";
        }
    }
}
