/*
 * Holds the application's startup sequence and the shared helpers the UI classes call for
 * localized strings, font face names, text direction and help. Main refuses to start a second
 * instance, loads the string resources into _res and loads fonts. It then checks the offline
 * setting, lets the auto-updater end startup, and only then runs the main form. Every lookup
 * helper checks _res first, because it stays null until Main assigns it.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
using System.IO;
using LanleFen.UIElements;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen
{
    static class  Program
    {
        /// <summary>
        /// The member names double as resource keys in FontName, so renaming a member changes which
        /// resource string is looked up.
        /// </summary>
        public enum MLFonts
        {
            MLFont_Light,
            MLFont_Bold
        }

        /// <summary>
        /// Null until Main creates it; the helpers return fixed fallbacks until then.
        /// </summary>
        private static ResourceManager  _res = null;
        /// <summary>
        /// Non-null only while the help dialog's ShowDialog call is running.
        /// </summary>
        private static HelpMessageBox _helpMsgBox = null;


        public static void SetStyleFont(Style style, MLFonts eFont)
        {                
            // A null style is silently ignored.
            if (style != null)
            {
                string fontName = FontName(eFont);
                style.TextAppearance.FaceName = fontName;
            }
        }

        /// <summary>
        /// Looks up a resource named after the enum member, such as "MLFont_Bold". If that fails or
        /// is missing, it returns a hard-coded face name.
        /// </summary>
        public static string FontName(MLFonts font)
        {
            if (_res != null)
            {
                try
                {
                    string snGuiFont = _res.GetString(font.ToString());
                    if (snGuiFont != null)
                        return snGuiFont;
                }
                catch (Exception e)
                {
                    DebugShowException(e);
                }
            }

            switch (font)
            {
                case MLFonts.MLFont_Bold:
                   return "Nokia Standard Multiscript";
                case MLFonts.MLFont_Light:
                    return "Nokia Standard Light";   
                default:
                    return "Nokia Standard Multiscript";                    
            }     
        }

        public static bool RightToLeft()
        {
            // Left-to-right is the default when resources are missing, the key is absent or
            // reading it throws.
            if (_res == null) return false;
            try
            {
                // Compared after ToLower, so "True" and "TRUE" both give right-to-left.
                string snRTL = _res.GetString("RIGHTTOLEFT");
                if (snRTL != null)
                    return snRTL.ToLower() == "true"; 
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Unlike GetStringOrEmpty, this returns visible marker text for missing data and converts
        /// escaped newlines.
        /// </summary>
        public static string GetString(string key)
        {
            if (_res == null)
                return "UNITIALIZED RESOURCES";
            string s = _res.GetString(key);
            if (s == null)
                return "MISSING STRING";

            // Resource text may hold the two characters backslash and n. For example, "A\nB"
            // becomes two lines.
            s = s.Replace("\\n","\n");

            return s;
        }

        public static string GetStringOrEmpty(string key)
        {
            if(_res == null)
                return "";
            string s = _res.GetString(key);
            if (s == null)
                return "";
            else
                return s;
        }

        public static string LanguageCode()
        {
            return GetStringOrEmpty("LANGCODE");
        }
        public static string OSCode()
        {
            return GetStringOrEmpty("OS");
        }

        public static void ShowHelp()
        {
            // A second request during the modal dialog brings the open box forward instead of
            // stacking another.
            if (_helpMsgBox != null)
                _helpMsgBox.Activate();
            else
            {
                Form mainForm = Application.OpenForms[0];
                if (mainForm != null)
                {
                    _helpMsgBox = new HelpMessageBox(mainForm, GetString("HELP"));
                    _helpMsgBox.ShowDialog();
                    // Cleared after the modal dialog returns, so the next call builds a fresh box.
                    _helpMsgBox = null;
                }
            }
        }

        public static string TempFolder
        {
            get
            {
                return System.IO.Path.GetTempPath();
            }
        }

        public static void DebugShowException(System.Exception ex)
        {
            ShowException(ex, null);
        }

        public static void ShowException(System.Exception ex, string additional_info)
        {
        }
        /// <summary>
        /// Returns false only when the offline flag is set and the user declines to clear it, which
        /// makes Main exit.
        /// </summary>
        static bool CheckInternet()
        {
            try
            {
                // Check HTTP offline setting

                using RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings",true);
                // The key is opened writable because accepting the prompt writes the flag back. A
                // missing key, a missing value or any exception counts as online.
                if (key == null)
                    return true;
                object offline = key.GetValue("GlobalUserOffline");
                if (offline == null)
                    return true;
                if (offline.ToString() == "1")
                {
                   
                    DialogBoxCtrl offlineMsgBox = new DialogBoxCtrl(null, GetString("IEOFFLINE"), GetString("APPTITLE"), "ok", "cancel");
                    offlineMsgBox.ShowDialog();
                    if (offlineMsgBox.GetResult())
                    {
                        key.SetValue("GlobalUserOffline", 0);
                        return true;
                    }
                    else
                    {
                        MessageBox offlineErrorBox = new MessageBox(null, Program.GetString("IEDENIED"));
                        offlineErrorBox.ShowDialog();
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                DebugShowException(e);
            }
            return true;
        }
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                if (MLAPI.AlreadyRunning())
                    return;
                // This must happen before CheckInternet, whose prompts call GetString.
                _res = new ResourceManager(typeof(AppRes));
                // Windows Forms requires this before any window is created, so it precedes every
                // dialog here.
                Application.SetCompatibleTextRenderingDefault(false);
                EmbeddedFont.LoadFonts();

                if (!CheckInternet())
                    return;               

                bool bv = true;
                if (bv)
                {
                    // A true result from the updater ends the process before the main form opens.
                    if (AutoUpdate.Update())
                        return;
                }

                Application.Run(new MainForm());
            }
            catch(Exception e)
            {
                // If the failure happened before _res was set, the text starts with the
                // uninitialized-resources marker.
                System.Windows.Forms.MessageBox.Show(Program.GetString("EUNKNOWN") + "\r\n" + e.Message, "Nokia Map Loader");
            }
        }



        public static void CHS_Hack(ChildCollection elements)
        {
        }

    }
}
