/*
 * Checks an update server for a newer package of the application and, if the user agrees,
 * downloads and launches it. Update drives the whole flow. It resets a temp folder and asks the
 * server for package URLs matching the OS and language code. It then compares the offered version
 * with the running one through version_is_bigger, downloads the file, checks its first two bytes
 * and its Windows trust status, and starts it. Every failed step returns false, so true means the
 * downloaded file was started.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace LanleFen
{
    class AutoUpdate
    {
        static EventWaitHandle _threadEvent = new EventWaitHandle(false, EventResetMode.AutoReset);

        struct DownloadArgs
        {
            public string _url;
            public string _folder;

            public DownloadArgs(string url, string folder)
            {
                _url = url;
                _folder = folder;
            }
        };

        /// <summary>
        /// Returns true only when v1 is strictly newer than v2, comparing major, then minor, then
        /// revision as integers. Example: "2.1.0" against "2.0.9" returns true at the minor step,
        /// and equal versions return false. A v1 without exactly three parts yields false, a v2
        /// without three parts throws, and a non-numeric part makes int.Parse throw.
        /// </summary>
        static bool version_is_bigger(string v1, string v2)
        {
            char[] splitter = new char[] { '.' };
            string [] v1split = v1.Split(splitter);
            string [] v2split = v2.Split(splitter);

            if (v1split.Length != 3)
            {
                    return false;
            }
            else if (v2split.Length != 3)
            {
                throw new Exception("Invalid Map Loader version string. See version_is_bigger function.");
            }

            int v1major = int.Parse(v1split[0]);
            int v2major = int.Parse(v2split[0]);

            int v1minor = int.Parse(v1split[1]);
            int v2minor = int.Parse(v2split[1]);

            int v1revision = int.Parse(v1split[2]);
            int v2revision = int.Parse(v2split[2]);

            if (v1major > v2major)
            {
                return true;
            }
            if (v1major < v2major)
            {
                return false;
            }

            if (v1minor > v2minor)
            {
                return true;
            }
            if (v1minor < v2minor)
            {
                return false;
            }

            if (v1revision > v2revision)
            {
                return true;
            }
            return false;
        }

        public static bool Update()
        {
            string updatefolder = Path.Combine(Program.TempFolder, "maploaderupdate");

            // The update folder is removed first, so a file left from an earlier run cannot be
            // picked up later in this one.
            AppHelpers.DeleteFolder(updatefolder);            

            // The server comes from the UpdateServer app setting, with a fixed fallback when that
            // key is absent.
            MLAPI.SetServerURL(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] ?? "http://updates.example/");
            MLAPI.ClearURLs();

            string p_OSCode = Program.OSCode() + "-" + Program.LanguageCode();

            if (!MLAPI.DownloadURLs("maploaderpkg", "", "", p_OSCode))
                return false;

            MLAPI.URLInfo[] p_URLsInfos = MLAPI.URLArray(0);

            if (p_URLsInfos == null)
                return false;

            // Anything other than exactly one package entry is treated as no update.
            if (p_URLsInfos.Length != 1)
            {
                    return false;
            }

            if (!version_is_bigger(p_URLsInfos[0]._version, Program.GetString("VERSION")))
                return false;

            // The VER placeholder in the localized text takes the offered version, and literal
            // backslash-n pairs in the server description become real line breaks.
            string v_message =
                Program.GetString("NEWVERSIONINFO").Replace("VER", p_URLsInfos[0]._version) + "\n\n" +
                p_URLsInfos[0]._description.Replace("\\n", "\n") + "\n\n" +
                Program.GetString("UPDATEQUESTION");

            DialogBoxCtrl dlg = new DialogBoxCtrl(null, v_message, Program.GetString("APPTITLE"), "ok", "cancel");
            dlg.ShowDialog();

            if (!dlg.GetResult()) return false;

            if (!AppHelpers.CreateFolder(updatefolder)) return false;
            
            Downloader downloader = new Downloader(new DownloadItemURL[] { new DownloadItemURL(p_URLsInfos[0], updatefolder)}, null, false);

            Downloader.DownloadResult result = downloader.Download();

            if (result == Downloader.DownloadResult.Cancel)
            {
                MessageBox dlg2 = new MessageBox(null, Program.GetString("DOWNLOADCANCELLED"));
                dlg2.ShowDialog();
                return false;
            }
            if (result != Downloader.DownloadResult.OK)
            {
                MessageBox dlg2 = new MessageBox(null, Program.GetString("DOWNLOADINTERNETERROR"));
                dlg2.ShowDialog();
                return false;
            }

            // The downloaded file is located by the file name of the package URL inside
            // updatefolder.
            string updatefile = Path.Combine(updatefolder, AppHelpers.GetFileName(p_URLsInfos[0]._url));

            FileStream fs = new FileStream(updatefile, FileMode.Open);
            // Both bytes must match; because of short-circuiting, the second byte is read only
            // when the first one matched.
            if (fs.ReadByte() != 0x4d || fs.ReadByte() != 0x5a)
            {
                fs.Close();
                MessageBox dlg2 = new MessageBox(null, Program.GetString("DOWNLOADFILECORRUPT"));
                dlg2.ShowDialog();
                return false;
            }
            fs.Close();
            // A file with the right header must still pass the Windows trust check before it is
            // launched, and both failures show the same message.
            if (!MapLoader.WinTrust.IsTrusted(updatefile))
            {
                MessageBox dlg2 = new MessageBox(null, Program.GetString("DOWNLOADFILECORRUPT"));
                dlg2.ShowDialog();
                return false;
            }

            Process.Start(updatefile);

            return true;
        }
    }
}
