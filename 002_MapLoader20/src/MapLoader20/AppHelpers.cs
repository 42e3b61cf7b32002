/*
 * Static helpers for the app. They convert between milliseconds since the 1970 epoch and local
 * DateTime values, map numeric language ids to short codes, and format byte counts and durations
 * using unit words from Program.GetString. They also sum directory sizes, fetch HTTP content,
 * create folders, center controls and paint a band with rounded bottom corners. The three
 * DownloadFile overloads form a chain: the string form decodes UTF-8 from the byte form, and the
 * byte form copies out of the MemoryStream form, which makes the request. The only shared state is
 * the unit strings cached by format_time_span.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MSAPINET;

namespace MapLoader20
{
    class AppHelpers
    {

        /// <summary>
        /// Treats ms as milliseconds after the epoch in UTC and multiplies by 10000 because one
        /// tick is 100 ns. It then shifts the result to local time. Example: ms = 3,600,000 gives
        /// 36,000,000,000 ticks, one hour after the epoch; on a UTC+2 machine the result is three
        /// hours after the epoch.
        /// </summary>
        public static DateTime Millisec1970ToTime(long ms)
        {
            DateTime time_1970 = new DateTime(1970, 1, 1);
            TimeSpan tSpan = new TimeSpan(ms * 10000);
            DateTime result = time_1970 + tSpan;
            // The offset comes from the current moment, not from the converted instant, so every
            // input is shifted by the same amount.
            TimeSpan offsetToGMT = DateTime.Now - DateTime.UtcNow;
            result = result + offsetToGMT;

            return result;
        }

        /// <summary>
        /// Inverse of Millisec1970ToTime: it measures the span from the epoch, adds the current
        /// UTC-minus-local offset, and rounds to whole milliseconds. A round trip returns the
        /// original value as long as the machine's offset does not change between the two calls.
        /// </summary>
        public static long TimeToMillisec1970(DateTime time)
        {
            DateTime time_1970 = new DateTime(1970, 1, 1);
            TimeSpan tSpan = time - time_1970;            

            TimeSpan offsetFromGMT = DateTime.UtcNow - DateTime.Now;
            tSpan = tSpan + offsetFromGMT;

            return Convert.ToInt64(tSpan.TotalMilliseconds);
        }


        /// <summary>
        /// Accepts ids with or without a leading "L" in either case, so "L16" and "16" give the
        /// same result. A null id throws at ToLower, and anything that is not an integer after the
        /// prefix throws from Convert.ToInt32.
        /// </summary>
        public static string TranslateNokiaLID(string lang_id)
        {            
            string result = "en";

            // remove the "L"

            if (lang_id.ToLower().StartsWith("l"))
                lang_id = lang_id.Substring(1);

            int l_id = Convert.ToInt32(lang_id);


            // Cases with only a break, and any unlisted id, keep the initial "en". Some returned
            // codes are three letters rather than two.
            switch (l_id)
            {
                case 96:

                    result = "vi"; // vietnamese
                    break;
                case 33:
                    result = "th"; // thai
                    break;
                case 37:
                    result = "ar"; // arabic
                    break;
                case 10:
                    result = "enu"; // english
                    break;
                case 31:
                    result = "chs"; // chinese simplified
                    break;
                case 30:
                    result = "chh"; // chinese traditional
                    break;
                case 29:
                    result = "cht"; // chinese traditional 
                    break;
                case 16:
                    result = "ru"; // russian
                    break;
                case 13: 
                    result = "pt"; // portuguese
                    break;
                case 76:
                    result = "ptb"; // portuguese
                    break;
                case 51: 
                    result = "frc"; // french caribe
                    break;
                case 50:
                    result = "fa"; // persian
                    break;
                case 7:
                    break;
                case 4:
                    result = "es"; // spanish (se detecta en inglés, pero es en castellano...)
                    break;
                case 83:
                    result = "esl";
                    break;
                case 5: // italian
                    result = "ita";
                    break;
                case 3: // german
                    result = "de";
                    break;
                case 2:
                    result = "fr";
                    break;
                case 32:
                    result = "ja"; // japanese
                    break;
                case 6:
                    break;
                case 59:
                    result = "id"; // indonesian
                    break;
                case 70:
                    result = "ms"; // malay
                    break;
                case 94:
                    result = "ur"; // urdu
                    break;
                case 95:
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 34:
                    break;
                case 35:
                    break;
                case 36:
                    break;
                default:
                    result = "en";
                    break;
            }
            
            
            
            return result;
        }

        public static string format_byte_size(long num_bytes)
        {
            // Values below 2^30 bytes are shown in MB (2^20) with one decimal, and larger ones in
            // GB. Example: 5,242,880 gives "5 MB" and 1,610,612,736 gives "1.5 GB". Math.Abs keeps
            // negative sizes on the same scale.
            if (Math.Abs(num_bytes) < 1.073741824E9)
                return format_double(num_bytes / 1.048576E6, 1) + " " + Program.GetString("MB");
            else
                return format_double(num_bytes / 1.073741824E9, 1) + " " + Program.GetString("GB");
        }
        public static string format_double(double v, int digits)
        {
            // Math.Round drops trailing zeros, so 5.0 prints as "5". ToString uses the current
            // culture's decimal separator.
            return Math.Round(v, digits).ToString();
        }

        /// <summary>
        /// Localized unit words, loaded on the first call to format_time_span. If GetString returns
        /// null for any of them, all three are reloaded on the next call.
        /// </summary>
        static string hoursString = null;
        static string minutesString = null;
        static string secondsString = null;
        /// <summary>
        /// Splits seconds into hours, minutes and seconds and leaves out zero parts. Example: 3725
        /// gives "1 HOURS 2 MINUTES 5 SECONDS", with the localized words in place of the keys. 3600
        /// gives the hours part followed by a trailing space.
        /// </summary>
        public static string format_time_span(long seconds)
        {
            if ((hoursString == null) || (minutesString == null) || (secondsString == null))
            {
                hoursString = Program.GetString("HOURS");
                minutesString = Program.GetString("MINUTES");
                secondsString = Program.GetString("SECONDS");
            }

            long s = seconds % 60;
            long m = (seconds / 60) % 60;
            long h = seconds / 3600;

            string hs = h != 0 ? h.ToString() + " " + hoursString + " " : "";
            string ms = m != 0 ? m.ToString() + " " + minutesString + " " : "";
            // The seconds part is also kept when hours and minutes are both zero, so an input of 0
            // still yields "0 SECONDS" instead of an empty string.
            string ss = ((s != 0) || ((h == 0) && (m == 0))) ? s.ToString() + " " + secondsString : "";

            return hs + ms + ss;
        }


        /// <summary>
        /// Adds up the lengths of all files under dir_name by recursing into each subdirectory. It
        /// returns -1 only when the top folder does not exist, and 0 for an existing empty folder.
        /// Errors from GetDirectories or GetFiles propagate to the caller.
        /// </summary>
        public static long GetDirSize(string dir_name)
        {
            long size = 0;
            if (!System.IO.Directory.Exists(dir_name))
            {
                return -1;
            }
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dir_name);

            System.IO.DirectoryInfo[] subDirs = di.GetDirectories();
            foreach (System.IO.DirectoryInfo subDir in subDirs)
            {

                size += GetDirSize(dir_name + "\\" + subDir.Name);

            }

            System.IO.FileInfo[] files = di.GetFiles();
            foreach (System.IO.FileInfo f in files)
                size += f.Length;

            return size;
        }
        /// <summary>
        /// response_string is changed only on success. On failure it keeps whatever value the
        /// caller passed in.
        /// </summary>
        public static bool DownloadFile(string url, string content_type, string post_data, ref string response_string)
        {
            byte[] response;
            bool result = DownloadFile(url, content_type, post_data, out response);
            if (result)
                response_string = System.Text.UTF8Encoding.UTF8.GetString(response, 0, response.Length);

            return result;
        }
        /// <summary>
        /// Logs the request, then delegates to the MemoryStream overload. response_data stays null
        /// whenever the download fails.
        /// </summary>
        public static bool DownloadFile(string url, string content_type, string post_data, out byte[] response_data)
        {
            Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(),
                                "Download request from url:{0}  mime-type:{1}  post-data:{2}",
                                url, content_type, post_data);

            MemoryStream response_stream = new MemoryStream();
            response_data = null;
            bool result = DownloadFile(url, content_type, post_data, ref response_stream);
            if (result)
                response_data = response_stream.ToArray();
            return result;
        }
        /// <summary>
        /// Sends a GET, or a form POST when post_data is non-empty, through the default proxy. On a
        /// 200 response whose media type matches content_type, it appends the body to
        /// response_stream. Any other outcome returns false, and exceptions are logged rather than
        /// thrown.
        /// </summary>
        public static bool DownloadFile(string url, string content_type, string post_data, ref MemoryStream response_stream)
        {
            try
            {
                // Inicializa la petición
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Proxy = WebRequest.DefaultWebProxy;

                // Establece los datos para POST (si es necesario)
                if (!String.IsNullOrEmpty(post_data))
                {
                    req.Method = "POST";
                    req.ContentType = "application/x-www-form-urlencoded";
                    // The body is ASCII-encoded form data. ContentLength must be set before
                    // GetRequestStream opens the upload.
                    Byte[] bytes = System.Text.Encoding.ASCII.GetBytes(post_data);
                    req.ContentLength = bytes.Length;
                    Stream post_stream = req.GetRequestStream();
                    post_stream.Write(bytes, 0, bytes.Length);
                    post_stream.Close();
                }

                // Ejecuta la petición
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();

                try
                {
                    // Lee la respuesta
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Only the media type before any ';' is compared, without regard to case,
                        // so "text/xml; charset=utf-8" matches "TEXT/XML". A null content_type
                        // accepts any type.
                        if ((content_type != null) &&
                             (content_type.ToLower() != response.ContentType.Split(';')[0].Trim().ToLower()))
                        {
                            return false;
                        }

                        using (Stream stream = response.GetResponseStream())
                        {
                            // write the response to the output stream

                            byte[] buffer = new byte[4096];


                            int bytesRead;
                            do
                            {
                                // Data is appended at the stream's current position. The loop
                                // stops when Read returns 0, and the final zero-length Write has
                                // no effect.
                                bytesRead = stream.Read(buffer, 0, buffer.Length);
                                response_stream.Write(buffer, 0, bytesRead);
                            } while (bytesRead > 0);
                        }
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), e);
                }
                finally
                {
                    // Closes the response on every exit from the inner block, including the early
                    // return on a content-type mismatch.
                    response.Close();
                }
                return false;
            }
            catch (Exception e)
            {
                // Catches failures in creating the request, in the POST upload and in GetResponse,
                // which throws WebException for error statuses.
                Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), e);
            }
            return false;
        }

       

        /// <summary>
        /// Returns true if the folder already exists or is created. On failure it shows the
        /// exception through DebugShowException, then either rethrows or returns false, depending
        /// on throwException.
        /// </summary>
        public static bool CreateFolder(string folder_name, bool throwException){
            try
            {

                // create the destination folder
                if (!Directory.Exists(folder_name))
                {
                    Directory.CreateDirectory(folder_name);
                }
            }
            catch(Exception e)
            {
                Program.DebugShowException(e);
                if (throwException)                
                     throw e;                
                return false;
            }

            return true;
        }

        public static bool CreateFolder(string folder_name)
        {
            return CreateFolder(folder_name, false);
        }    

        /// <summary>
        /// Places target at the center of client's bounds. Example: client at (100, 50) sized
        /// 800x600 and target 200x100 gives (400, 300).
        /// </summary>
        public static void CenterInClient(Control target, Control client)
        {
            int x, y, cw, ch;

            // center it in "client"...
            x = client.Bounds.X;
            y = client.Bounds.Y;
            cw = client.Width;
            ch = client.Height;
            // For a hidden client, the primary monitor size replaces the client's size, but the
            // client's X and Y are still used as the origin.
            if(!client.Visible)
            {
                cw = SystemInformation.PrimaryMonitorSize.Width;
                ch = SystemInformation.PrimaryMonitorSize.Height;
            }


            target.Location = new Point(
                    x + (cw-target.Width)/2, 
                    y + (ch-target.Height)/2);
        }

        /// <summary>
        /// Fills the bottom 2*radius pixels of rc with brush, with the two lower corners rounded by
        /// quarter ellipses. The corner boxes behind the arcs are painted with brush_bg first. The
        /// caller's smoothing mode is applied only for the duration of this call.
        /// </summary>
        public static void DrawOVIRect(Graphics g, Rectangle rc, int radius, Brush brush, Brush brush_bg, System.Drawing.Drawing2D.SmoothingMode sm)
        {
            // Corner boxes are 5/4 as wide as they are tall. Example: radius 8 gives rdi = 16,
            // rdi_w = 20 and rdi_h = 16, so each corner box is 20x16 and its arc midpoints lie 10
            // and 8 pixels in.
            int rdi = radius * 2;
            int rdi_w = rdi * 5 / 4;
            int rdi_h = rdi;
            int rdi_w_mid = rdi_w / 2;
            int rdi_h_mid = rdi_h / 2;
            Rectangle rect1 = new Rectangle(rc.Left, rc.Bottom - rdi, rdi_w, rdi_h);
            Rectangle rect2 = new Rectangle(rc.Right - rdi_w, rc.Bottom - rdi_h, rdi_w, rdi_h);


            SmoothingMode saved_mode = g.SmoothingMode;
            g.SmoothingMode = sm;

            // The corner boxes are filled first so the pixels outside the curved edges show the
            // background color. When brush_bg is null, black is used and an error is logged.
            if (brush_bg != null)
            {
                Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "prepare bg: rc1={0}, rc2={1}", rect1.ToString(), rect2.ToString());
                g.FillRectangle(brush_bg, rect1);
                g.FillRectangle(brush_bg, rect2);
            }
            else
            {
                Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(),
                                    "prepare bg with BLACK!!! rc1={0}, rc2={1}", rect1.ToString(), rect2.ToString());
                Brush b = new SolidBrush(Color.Black);
                g.FillRectangle(b, rect1);
                g.FillRectangle(b, rect2);
                b.Dispose();
            }

            GraphicsPath path = new GraphicsPath();            

            // Traces the outline clockwise: the lower-left arc from 90° to 180°, up the left side,
            // across the top at rc.Bottom - rdi, down the right side, the lower-right arc from 0°
            // to 90°, then back along the bottom.
            path.AddArc(rect1, 180 - 90, 90);
            path.AddLine(rect1.Left, rect1.Bottom - rdi_h_mid, rect1.Left, rect1.Top);
            path.AddLine(rect1.Left, rect1.Top, rect2.Right, rect2.Top);
            path.AddLine(rect2.Right, rect2.Top, rect2.Right, rect2.Bottom - rdi_h_mid);            
            path.AddArc(rect2, 0, 90);
            path.AddLine(rect2.Right - rdi_w_mid, rect2.Bottom, rect1.Left + rdi_w_mid, rect1.Bottom);

            g.FillPath(brush, path);
            path.Dispose();

            // Restores the saved mode so later drawing on the same Graphics is unaffected.
            g.SmoothingMode = saved_mode;
        }


    }
}
