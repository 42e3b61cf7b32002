/*
 * Checks for and installs a newer program version. Update clears a temporary folder and asks the
 * MSAPI service for an update package matching this OS and language. It compares that version with
 * the running one, asks the user, then downloads the package with DownLoader. Before starting it,
 * Update checks that the file begins with the "MZ" header and passes WinTrust. DownLoader runs the
 * transfer on a BackgroundWorker while pumping UI messages, and carries its result back through a
 * copied struct.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using MSAPINET;


namespace MapLoader20
{
    class AutoUpdate
    {
        /// <summary>
        /// Compares dotted versions numerically, part by part. Example: "2.1.0" vs "2.0.9" returns
        /// true at the minor part, and equal versions return false. A v1 without exactly three
        /// parts returns false, a v2 with fewer than three parts throws, and parts of v2 beyond the
        /// third are ignored. int.Parse throws on non-numeric parts.
        /// </summary>
        internal static bool version_is_bigger(string v1, string v2)
        {
            string[] v1_parts = v1.Split(new char[] { '.' });
            string[] v2_parts = v2.Split(new char[] { '.' });

            if (v1_parts.Length != 3)
                return false;

            if (v2_parts.Length < 3)
                throw new Exception("Invalid Map Loader version string. See version_is_bigger function.");

            int v1_major = int.Parse(v1_parts[0]);
            int v2_major = int.Parse(v2_parts[0]);
            int v1_minor = int.Parse(v1_parts[1]);
            int v2_minor = int.Parse(v2_parts[1]);
            int v1_rev = int.Parse(v1_parts[2]);
            int v2_rev = int.Parse(v2_parts[2]);

            if (v1_major > v2_major)
                return true;
            else if(v1_major < v2_major)
                return false;

            if (v1_minor > v2_minor)
                return true;
            else if(v1_minor < v2_minor)
                return false;

            return (v1_rev> v2_rev);
        }

        /// <summary>
        /// Outcome of Update. Only Updated means the package was started; every other value
        /// explains why nothing was installed.
        /// </summary>
        public enum UpdateStatus
        {
            Updated,
            NoUpdateNeeded,
            NoUpdateAvailable,
            UpdateRejected,
            UpdateCancelled,
            DiskError,
            DownloadFailed,
            ConnectionError
        }

        /// <summary>
        /// Returns early with a status at each failed step. Splash.ShowSplash in the finally block
        /// runs on every exit after the splash is closed, including the Updated path.
        /// </summary>
        public static UpdateStatus Update()
        {
            string target_folder = Path.Combine(Path.GetTempPath(), "maploaderupdate");
            // Removes files left in the folder by an earlier attempt. A failed delete is ignored
            // here.
            DeleteFolder(target_folder);

            // The platform id joins the OS code and language code with '-', so the server can
            // select a package for this system.
            string target_platform_id = Program.OSCode() + "-" + Program.LanguageCode();

            URLInfo urli = new URLInfo();
            MSAPI.Result r = Program.Get_MSAPI.GetUpdatePackage("maploaderpkg", "", "", target_platform_id, urli);
            if (r != MSAPI.Result.rOK)
                return UpdateStatus.ConnectionError;
            
            if (urli == null)
                return UpdateStatus.NoUpdateAvailable;// no update available        

            // The running version is read from the localized "VERSION" string, so that entry must
            // hold a dotted three-part number or version_is_bigger throws.
            if (!version_is_bigger(urli.m_version, Program.GetString("VERSION")))
                return UpdateStatus.NoUpdateNeeded; // no newer version


            Splash.CloseSplash();
            try
            {
                // The "VER" token in the prompt is replaced with the new version. Literal
                // backslash-n pairs in the server description become real line breaks.
                string msg = Program.GetString("NEWVERSIONINFO").Replace("VER", urli.m_version)
                                + "\n\n" + urli.m_desc.Replace("\\n", "\n") + "\n\n" +
                                Program.GetString("UPDATEQUESTION");
                DialogBoxCtrl dlg = new DialogBoxCtrl(null, msg, Program.AppTitle, "ok", "cancel");
                dlg.ShowDialog();
                if (dlg.GetResult() != true)
                    return UpdateStatus.UpdateRejected; // user rejected the update

                // create the folder
                if (!CreateFolder(target_folder))
                {
                    return UpdateStatus.DiskError;   // failure creating temporary folder    
                }

                // then download the file.
                DownLoader downloader = new DownLoader(urli, target_folder);
                // Blocks until the transfer ends, while the progress box keeps the UI responsive.
                DownLoader.DownloadResult res = downloader.Download();
                if (res == DownLoader.DownloadResult.Cancel)
                {
                    MessageBox cancelled_box = new MessageBox(null, Program.GetString("DOWNLOADCANCELLED"));
                    cancelled_box.ShowDialog();
                    return UpdateStatus.UpdateCancelled; // user cancelled the download
                }
                else if (res != DownLoader.DownloadResult.OK)
                {
                    MessageBox failed_box = new MessageBox(null, Program.GetString("EUNKNOWN"));
                    failed_box.ShowDialog();
                    return UpdateStatus.DownloadFailed; // failure in the download
                }

                // check if the downloaded file is ok
                string destinationFile = Path.Combine(target_folder, Path.GetFileName(urli.m_url));

                // after the download ends, we check the executable header ("MZ");
                bool header;
                // Reads only the first two bytes. A file shorter than that makes the second
                // ReadByte return -1, so header is false.
                using (FileStream f1 = new FileStream(destinationFile, FileMode.Open))
                    header = f1.ReadByte() == 0x4d && f1.ReadByte() == 0x5a;

                // executable header "MZ" and a signature that Windows trusts...
                if (!header || !MapLoader.WinTrust.IsTrusted(destinationFile))
                {
                    MessageBox mb = new MessageBox(null, Program.GetString("DOWNLOADFILECORRUPT"));
                    mb.ShowDialog();
                    return UpdateStatus.DownloadFailed;
                }
                // now, run the package

                Process.Start(destinationFile);

                // exit the program
                return UpdateStatus.Updated;
            }
            catch
            {
                // Any exception inside the try, including failures to open the downloaded file, is
                // reported as DownloadFailed.
                return UpdateStatus.DownloadFailed;
            }
            finally
            {
                Splash.ShowSplash();
            }
        }
        /// <summary>
        /// Runs a single HTTP download into a folder on a BackgroundWorker. The public Download
        /// call waits for it and returns a DownloadResult.
        /// </summary>
        class DownLoader
        {
            /// <summary>
            /// Because this is a struct, the worker receives a copy. Its _result reaches the owner
            /// only when the completed handler assigns e.Result back to _args.
            /// </summary>
            struct DownloadArgs
            {
                public DownloadArgs(URLInfo urli, string destination)
                {
                    _urli = urli;
                    _destination = destination;
                    _result = DownLoader.DownloadResult.OK;
                }

                public URLInfo _urli;
                public string _destination;
                public DownLoader.DownloadResult _result;
            }
            public enum DownloadResult
            {
                OK, Cancel, WriteError, InternetError, DownloadCorrupt, DiskFull
            }
            public DownLoader(URLInfo urli, string target_folder)
            {
                _args = new DownloadArgs(urli, target_folder);
            }
            private ulong _bytes_downloaded;
            private bool _cancelDownload;
            private DownloadArgs _args;
            private MessageBox _msg_box;
            private object _cancel_lock = new object();

            /// <summary>
            /// The lock guards the flag, which the worker thread reads inside its read loop.
            /// </summary>
            public bool Cancel
            {
                get
                {
                    lock (_cancel_lock)
                        return _cancelDownload;
                }
                set
                {
                    lock (_cancel_lock)
                        _cancelDownload = value;
                }
            }

            /// <summary>
            /// Shows a non-modal "DOWNLOADING" box, starts the worker with _args, then spins on
            /// Application.DoEvents. The completed event is handled inside those DoEvents calls, so
            /// _args holds the worker's result once IsBusy is false.
            /// </summary>
            public DownloadResult Download()
            {
                try
                {
                    BackgroundWorker bw = new BackgroundWorker();

                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_thread_RunWorkerCompleted);
                    bw.DoWork += new DoWorkEventHandler(worker_thread_DoWork);

                    _msg_box = new MessageBox(null, Program.GetString("DOWNLOADING"), true, true);
                    _msg_box.Show();

                    bw.RunWorkerAsync(_args);

                    while (bw.IsBusy)
                    {
                        Application.DoEvents();
                    }

                    return _args._result;
                }
                catch (Exception e)
                {
                    Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), e);
                    return DownloadResult.InternetError;
                }

            }

            /// <summary>
            /// Runs on the worker thread. It must put the updated copy of args into e.Result, or
            /// the result is lost.
            /// </summary>
            private void worker_thread_DoWork(object sender, DoWorkEventArgs e)
            {
                DownloadArgs args = (DownloadArgs)e.Argument;
                DownloadResult res = Download(args);

                // store the result
                args._result = res;
                e.Result = args;
            }

            /// <summary>
            /// Closes the progress box and stores the finished arguments, including _result, for
            /// the blocking Download call to return.
            /// </summary>
            private void worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                _msg_box.Close();
                _msg_box = null;
                _args = (DownloadArgs)e.Result;
            }

            /// <summary>
            /// Resets the cancel flag and byte counter, then streams the response into the
            /// destination file in 4096-byte chunks. Exceptions other than write errors become
            /// InternetError.
            /// </summary>
            private DownloadResult Download(DownloadArgs args)
            {
                Cancel = false;


                try
                {

                    _bytes_downloaded = 0;
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(args._urli.m_url);
                    req.Proxy = WebRequest.DefaultWebProxy;



                    //----- ok, the package exists and the program is every new. We download the file from the net
                    HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                    if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        resp.Close();
                        return DownloadResult.InternetError;
                    }


                    byte[] buffer = new byte[4096];

                    // FileMode.Create overwrites an existing file of the same name.
                    string destinationFile = Path.Combine(args._destination, Path.GetFileName(args._urli.m_url));

                    // create the destination filestream
                    FileStream fs = new FileStream(destinationFile, FileMode.Create);
                    try
                    {
                        using (Stream stream = resp.GetResponseStream())
                        {
                            int bytesRead;
                            do
                            {
                                // The loop ends at end of stream or when Cancel is set. A write
                                // failure returns WriteError at once, after the finally block
                                // closes the file.
                                bytesRead = stream.Read(buffer, 0, buffer.Length);
                                try
                                {
                                    fs.Write(buffer, 0, bytesRead);
                                }
                                catch (Exception ex)
                                {
                                    Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), ex);
                                    return DownloadResult.WriteError;
                                }
                                _bytes_downloaded += (ulong)bytesRead;


                            } while (bytesRead > 0 && !Cancel);
                        }



                    }
                    finally
                    {
                        fs.Close();

                    }
                }
                catch
                {
                    return DownloadResult.InternetError;
                }

                // A cancelled transfer leaves a partial file in the folder. Update deletes that
                // folder on its next run.
                if (Cancel)
                    return DownloadResult.Cancel;

                return DownloadResult.OK;
            }


        }
        /// <summary>
        /// Deletes the folder and everything in it. Returns true when the folder is gone or never
        /// existed, and false if deletion throws.
        /// </summary>
        private static bool DeleteFolder(string folder_name)
        {
            try
            {
                if (Directory.Exists(folder_name))
                {
                    Directory.Delete(folder_name, true);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true if the folder exists or is created. On failure it shows the exception, then
        /// rethrows or returns false depending on throwException.
        /// </summary>
        private static bool CreateFolder(string folder_name, bool throwException)
        {
            try
            {

                // create the destination folder
                if (!Directory.Exists(folder_name))
                {
                    Directory.CreateDirectory(folder_name);
                }
            }
            catch (Exception e)
            {
                Program.DebugShowException(e);
                if (throwException)
                    throw e;
                return false;
            }

            return true;
        }

        private static bool CreateFolder(string folder_name)
        {
            return CreateFolder(folder_name, false);
        }
    }
}
