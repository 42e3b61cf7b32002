/*
 * Runs a caller's work handler on a BackgroundWorker and passes it one shared argument object,
 * which also carries a ready flag and an optional message box. The message-box variant shows the
 * box first and then starts the worker. On completion the flag is set, the box is closed and
 * disposed, and then the caller's completion handler runs. RunAndWait holds the caller by pumping
 * window messages until the flag is set.
 */
using System;
using System.Windows.Forms;
using MSAPINET;
using System.Reflection;

namespace MapLoader20 {
    public class MsgBoxThread {
        /// <summary>
        /// State shared by the caller, the work handler and the completion step; derived classes
        /// add result fields for the work handler to fill.
        /// </summary>
        public class MsgBoxThreadArg {
            public MessageBox _msg_box;
            /// <summary>
            /// Set only by the completion step; RunAndWait polls it.
            /// </summary>
            public bool _ready;
            public bool _res;
            public MsgBoxThreadArg() {
                _msg_box = null;
                _ready = false;
                _res = false;
            }
        }
        public class StringArg: MsgBoxThreadArg {
            public string _string;
            public StringArg(): base() {
                _string = "";
            }
        }

        public class MSAPIArg: MsgBoxThreadArg {
            public MSAPI.Result retcode;
            public MSAPIArg(): base() { }
        }

        private System.ComponentModel.BackgroundWorker _worker;
        private System.ComponentModel.DoWorkEventHandler _work_handler;
        private System.ComponentModel.RunWorkerCompletedEventHandler _completed_handler;
        private MsgBoxThreadArg _argument;

        /// <summary>
        /// Nothing starts here; a new worker is created on each Run.
        /// </summary>
        public MsgBoxThread(System.ComponentModel.DoWorkEventHandler work_handler
                            , System.ComponentModel.RunWorkerCompletedEventHandler completed_handler
                            , MsgBoxThreadArg argument) {
            _argument = argument;
            _work_handler = work_handler;
            _completed_handler = completed_handler;
        }

        public void Run() {
            Program.Log_Info(MethodBase.GetCurrentMethod(), "enter");
            _worker = new System.ComponentModel.BackgroundWorker();
            _worker.RunWorkerCompleted += this._worker_RunWorkerCompleted;
            _worker.DoWork += _work_handler;
            // The argument object reaches the work handler as DoWorkEventArgs.Argument.
            _worker.RunWorkerAsync(_argument);
            Program.Log_Info(MethodBase.GetCurrentMethod(), "leave");
        }

        public void Run(Control client, string msg, bool button_enable, bool blinking) {
            Program.Log_Info(MethodBase.GetCurrentMethod(), " (with msgbox) enter");
            // The client must be a Form1 or the cast throws; a minimized form is not used, so the
            // box is shown without an owner.
            Form1 f = (Form1)client;
            if (f.WindowState == FormWindowState.Minimized)
                f = null;
            _argument._msg_box = new MessageBox(f, msg, button_enable, blinking);
            _argument._msg_box.Disposed += this._msg_box_Disposed;
            _argument._msg_box.Show(f);
            Run();
            Program.Log_Info(MethodBase.GetCurrentMethod(), " (with msgbox) leave");
        }

        void _msg_box_Disposed(object sender, EventArgs e) {
            Program.Log_Info(MethodBase.GetCurrentMethod(), "message box has disposed");
        }

        public void RunAndWait(Control client, string msg, bool button_enable, bool blinking) {
            Program.Log_Info(MethodBase.GetCurrentMethod(), "enter");
            Run(client, msg, button_enable, blinking);
            // When started from a UI thread, the completion step is posted to its message loop, so
            // DoEvents must keep pumping or the flag is never set; polling every 100 ms delays the
            // return by up to that.
            while (!_argument._ready) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Program.Log_Info(MethodBase.GetCurrentMethod(), "leave");
        }

        private void _worker_RunWorkerCompleted(object sender
                        , System.ComponentModel.RunWorkerCompletedEventArgs e) {
            Program.Log_Info(MethodBase.GetCurrentMethod(), "enter");
            // This runs inside DoEvents, so RunAndWait returns only after the whole step finishes,
            // including the caller's handler.
            _argument._ready = true;
            if (_argument._msg_box != null) {
                _argument._msg_box.Close();
                _argument._msg_box.Dispose();
                _argument._msg_box = null;
            }
            // The caller's handler is optional and runs after the box is gone.
            if (_completed_handler != null)
                _completed_handler(sender, e);
            Program.Log_Info(MethodBase.GetCurrentMethod(), "leave");
        }
    }
}
