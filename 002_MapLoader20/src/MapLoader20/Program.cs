/*
 * Hosts the application's entry point and the static services the rest of the program calls:
 * server settings, the shared API object, the main form, resource strings, fonts, message boxes
 * and trace logging. Main refuses to run beside another instance, loads resources and the splash
 * screen, and makes sure the system Internet setting is online. It then initializes the API and
 * checks for a self-update before showing Form1, and once past the instance check it always
 * finalizes the API and closes the splash on the way out. Resource lookups return fallback text
 * instead of null, and logging is filtered by a TraceSwitch from the configuration file.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using Microsoft.Win32;
using Prodige.Drawing.Styles;

namespace MapLoader20
{
	static class Program
	{
		// Settings
		private static string _content_server = System.Configuration.ConfigurationManager.AppSettings["ContentServer"] ?? "http://content.mobile.mapservice.example/shop/ml/";
		/// <summary>
		/// Like the content server setting above, this and the server root come from appSettings in
		/// the configuration file, with the built-in value used when the key is absent.
		/// </summary>
		private static string _pelvatia_server = System.Configuration.ConfigurationManager.AppSettings["PelvatiaServer"] ?? "https://licenses.example/";
		private static string _server_root = System.Configuration.ConfigurationManager.AppSettings["ServerRoot"] ?? "mapservice.example";
		private static string _pelvatia_username = "YOUR_USERNAME";
		private static string _pelvatia_password = "YOUR_PASSWORD";
		private static string _pelvatia_rid = "YOUR_RID";
		private static string _pelvatia_devid = "YOUR_DEVID";

		// Self
		private static TraceSwitch trace_level = new TraceSwitch("TraceLevel", "defined in .config file");
		/// <summary>
		/// Stays null until Main creates it, so GetString returns its uninitialized marker text
		/// before then.
		/// </summary>
		private static ResourceManager _res = null;
		/// <summary>
		/// Created during type initialization and shared by every caller through Get_MSAPI; Main
		/// initializes it and finalizes it on exit.
		/// </summary>
		private static MSAPINET.MSAPI msapi_ = new MSAPINET.MSAPI();
		#region Public static properties
		public static string ContentServer
		{
			get { return _content_server; }
		}
		public static string PelvatiaServer
		{
			get { return _pelvatia_server; }
		}
		public static string ServerRoot
		{
			get { return _server_root; }
		}
		public static string PelvatiaUsername
		{
			get { return _pelvatia_username; }
		}
		public static string PelvatiaPassword
		{
			get { return _pelvatia_password; }
		}
		public static string PelvatiaRID
		{
			get { return _pelvatia_rid; }
		}
		public static string PelvatiaDevID
		{
			get { return _pelvatia_devid; }
		}

		/// <summary>
		/// Stays null until Main creates the form, so dialogs shown before that have no owner.
		/// </summary>
		private static Form1 form_ = null;
		public static Form1 MainForm
		{
			get { return form_; }
		}

		public static MSAPINET.MSAPI Get_MSAPI
		{
			get { return msapi_; }
		}

		public static string AppTitle
		{
			get
			{
				return GetString("APPTITLE");
			}
		}
		#endregion

		#region Main()
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static private void Main(string[] args)
		{
			// Stops before any setup when another instance is running, so nothing needs finalizing
			// on this path.
			MSAPINET.MSAPIAlreadyRunning oMSAPIAlreadyRunning = new MSAPINET.MSAPIAlreadyRunning();
			if (true == oMSAPIAlreadyRunning.AlreadyRunning())
			{
				System.Windows.Forms.MessageBox.Show("Another instance of Nokia Maps Updater or Nokia Map Loader is already running. To run Map Loader, please close the other program first and then try again.");
				return;
			}

			// Flushes trace listeners after every write, so log lines are not lost if the process
			// ends abruptly.
			Trace.AutoFlush = true;
			_res = new ResourceManager(typeof(AppRes));

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			EmbeddedFont.LoadFonts();
			Splash.ShowSplash();
			try
			{
				
				MSAPINET.MSAPI.Result ret = MSAPINET.MSAPI.Result.rOK;
				string version = GetString("VERSION");
				// The user agent carries the version from the resources, as MapLoader/ followed by
				// the VERSION string.
				Get_MSAPI.SetUserAgent("MapLoader/" + version);

				ret = Get_MSAPI.check_IE();
				// When the system setting is offline, the user is offered to switch it online. If
				// the user refuses, Main returns and the finally block still runs.
				if (MSAPINET.MSAPI.Result.rIE_NETWORK_OFFLINE == ret)
				{
					if (!SetIEOnline())
						return;
				}

				// A connection error gets its own message; any other result that is not rOK is
				// shown through a format string, with the result as its argument.
				ret = Get_MSAPI.initialize();
				if (MSAPINET.MSAPI.Result.rConnection_Error == ret)
				{
					ShowResMsgBox("_ERR_CONN_API");
					return;
				}
				else if (ret != MSAPINET.MSAPI.Result.rOK)
				{
					ShowResMsgBox("_ERR_MSAPI", ret);
					return;
				}

				// An applied update ends the program. A connection error shows a message and also
				// ends it, without opening the main form. Any other status runs Form1 until it
				// closes.
				switch (AutoUpdate.Update())
				{
					case AutoUpdate.UpdateStatus.Updated:
						return;
					case AutoUpdate.UpdateStatus.ConnectionError:
						ShowResMsgBox("EINTERNET");
						break;
					default:
						form_ = new Form1();
						Application.Run(form_);
						break;
				}
			}
			catch (Exception ex)
			{
				Log_Exception(MethodInfo.GetCurrentMethod(), ex);
				DebugShowException(ex);
			}
			finally
			{
				// Finalizing is wrapped on its own, so an error there is logged and the splash
				// still closes.
				try
				{
					Get_MSAPI.finalize();
				}
				catch (Exception ex)
				{
					Log_Exception(MethodInfo.GetCurrentMethod(), ex);
					DebugShowException(ex);
				}
				Log_Info(MethodInfo.GetCurrentMethod(), "=== End of Main ===");
				Splash.CloseSplash();
			}
		}
		#endregion
		#region ShowMsgBox
		public static void ShowMsgBox(string message)
		{
			MessageBox mb = new MessageBox(MainForm, message);
			mb.ShowDialog(MainForm);
		}
		public static void ShowResMsgBox(string appResStringName)
		{
			ShowMsgBox(GetString(appResStringName));
		}
		public static void ShowResMsgBox(string appResStringName, object param)
		{
			// The resource string is a format template; a {0} in it receives param.
			string s = GetString(appResStringName);
			string m = string.Format(s, param);
			ShowMsgBox(m);
		}
		#endregion
		#region Internet Settings/Validation
		/// <summary>
		/// Closes the splash so the question is visible, and shows it again on leaving, whatever
		/// the outcome. On OK it sets the per-user GlobalUserOffline value under the Internet
		/// Settings key to 0 when that key and value exist, and returns true even when they don't.
		/// Cancel shows a refusal message and returns false.
		/// </summary>
		private static bool SetIEOnline()
		{
			Log_Info(MethodInfo.GetCurrentMethod(), "=== SetIEOnline ===");
			Splash.CloseSplash();
			try
			{
				DialogBoxCtrl msgbox = new DialogBoxCtrl(null, Program.GetString("IEOFFLINE"),
					Program.AppTitle, "ok", "cancel");
				msgbox.ShowDialog();
				if (msgbox.GetResult())
				{
					RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", true);
					if (null == regKey)
						return true;
					Object regVal = regKey.GetValue("GlobalUserOffline");
					if (null == regVal)
						return true;
					regKey.SetValue("GlobalUserOffline", 0);
					return true;
				}
				else
				{
					MessageBox deniedBox = new MessageBox(MainForm, Program.GetString("IEDENIED"));
					deniedBox.ShowDialog();
				}
				return false;
			}
			finally
			{
				Splash.ShowSplash();
			}
		}
		#endregion

		#region Font, Language
		public enum MLFonts
		{
			MLFONT_LIGHT = 0,
			MLFONT_BOLD
		};
		#region Font
		public static void SetStyleFont(Style style, MLFonts eFont)
		{
			if (null != style)
			{
				style.TextAppearance.FaceName = FontName(eFont);
			}
		}
		/// <summary>
		/// A font name in the resources, keyed by the enum name such as MLFONT_BOLD, overrides the
		/// built-in default; a missing entry or a lookup error falls back to that default.
		/// </summary>
		public static string FontName(MLFonts font)
		{
			if (_res != null)
			{
				try
				{
					string name = _res.GetString(font.ToString());
					if (null != name)
						return name;
				}
				catch (Exception ex)
				{
					DebugShowException(ex);
				}
			}
			// Font not found, use default
			switch (font)
			{
				case MLFonts.MLFONT_BOLD:
					return "Nokia Standard Multiscript";
				case MLFonts.MLFONT_LIGHT:
					return "Nokia Standard Light";
				default:
					return "Nokia Standard Multiscript";
			}
		}
		#endregion

		/// <summary>
		/// True only when the RIGHTTOLEFT resource equals true, ignoring case; missing resources, a
		/// missing entry or an error all give false.
		/// </summary>
		public static bool RightToLeft()
		{
			if (null == _res)
				return false;
			try
			{
				string s = _res.GetString("RIGHTTOLEFT");
				if (null != s)
					return s.ToLower() == "true";
			}
			catch (Exception)
			{
			}
			return false;
		}

		// Resource strings
		public static string GetString(string key)
		{
			// Returns marker text rather than null when resources are missing or the key is
			// unknown, so callers can use the result directly; both cases are logged as errors.
			if (_res == null)
			{
				Log_Error(MethodInfo.GetCurrentMethod(), "UNITIALIZED RESOURCES");
				return "UNITIALIZED RESOURCES";
			}
			string s = _res.GetString(key);
			if (null == s)
			{
				Log_Error(MethodInfo.GetCurrentMethod(), "MISSING STRING: " + key);
				return "MISSING STRING";
			}
			// Resources store line breaks as the two characters backslash and n; this turns each
			// pair into a real newline, so A\nB becomes two lines.
			s = s.Replace("\\n", "\n");
			Log_Verbose(MethodInfo.GetCurrentMethod(), "returned string: " + s);
			return s;
		}
		/// <summary>
		/// A quiet variant: no logging and no newline conversion, with an empty string for any
		/// missing value.
		/// </summary>
		private static string GetStringOrEmpty(string key)
		{
			if (_res == null)
				return "";

			string s = _res.GetString(key);

			if (null == s)
				return "";
			return s;
		}
		/// <summary>
		/// Falls back to def_value when the key is missing or its text is empty.
		/// </summary>
		public static string GetString(string key, string def_value)
		{
			string s = GetStringOrEmpty(key);
			if (string.IsNullOrEmpty(s))
				return def_value;
			return s;
		}
		/// <summary>
		/// Falls back to var's own text when the key is missing or the template cannot be
		/// formatted, for instance a template that refers to {1}.
		/// </summary>
		public static string FormatString(string key, object var)
		{
			string r = var.ToString();
			string s = GetStringOrEmpty(key);
			if (string.IsNullOrEmpty(s))
				return r;

			try
			{
				r = string.Format(s, var);
				return r;
			}
			catch (Exception ex)
			{
				Log_Exception(MethodInfo.GetCurrentMethod(), ex);
			}
			return r;
		}
		public static string FormatString(string key, object var1, object var2)
		{
			// The two-value fallback joins the values with a dash: 3 and 10 give "3 - 10".
			string r = string.Format("{0} - {1}", var1.ToString(), var2.ToString());
			string s = GetStringOrEmpty(key);
			if (string.IsNullOrEmpty(s))
				return r;

			try
			{
				r = string.Format(s, var1, var2);
				return r;
			}
			catch (Exception ex)
			{
				Log_Exception(MethodInfo.GetCurrentMethod(), ex);
			}
			return r;
		}

		public static string LanguageCode()
		{
			return GetStringOrEmpty("LANGCODE");
		}
		public static string OSCode()
		{
			return GetStringOrEmpty("OS");
		}
		#endregion

		#region Diagnostics/Logging
		public static void DebugShowException(Exception ex)
		{
			ShowException(ex, null);
		}
		public static void ShowException(Exception ex, string additional_info)
		{
		}
		private static void DoTrace(string level, string type, string name, string message)
		{
			Thread thr = Thread.CurrentThread;

			// Each line holds the local time, the managed thread id right-aligned in two columns,
			// the level left-aligned in eight, then Type.Method and the message, e.g. [ 7] Info
			// Program.Main - text.
			Trace.WriteLine((string.Format("{0} [{4,2}] {5,-8} {1}.{2} - {3}", DateTime.Now.ToString(), type, name, message, thr.ManagedThreadId.ToString(), level)));
		}
		public static void Log_Verbose(MemberInfo callingMethod, string message, params object[] args)
		{
			// trace_level is read from the configuration file under the name TraceLevel. Each
			// level writes only when the switch is strictly above the level beneath it: Verbose
			// needs Verbose, Info needs Info or Verbose, Warning needs Warning or higher, and
			// Error and Exception need anything but Off.
			if (trace_level.Level > TraceLevel.Info)
			{
				// Unlike the other levels, the message is formatted only when arguments were
				// actually passed.
				if (args != null && args.Length > 0)
					message = string.Format(message, args);
				DoTrace("Verbose", callingMethod.DeclaringType.Name, callingMethod.Name, message);
			}
		}

		public static void Log_Info(MemberInfo callingMethod, string message, params object[] args)
		{
			if (trace_level.Level > TraceLevel.Warning)
			{
				if (args != null)
					message = string.Format(message, args);
				DoTrace("Info", callingMethod.DeclaringType.Name, callingMethod.Name, message);
			}
		}

		public static void Log_Warning(MemberInfo callingMethod, string message, params object[] args)
		{
			if (trace_level.Level > TraceLevel.Error)
			{
				if (args != null)
					message = string.Format(message, args);
				DoTrace("Warning", callingMethod.DeclaringType.Name, callingMethod.Name, message);
			}
		}

		public static void Log_Error(MemberInfo callingMethod, string message, params object[] args)
		{
			if (trace_level.Level > TraceLevel.Off)
			{
				if (args != null)
					message = string.Format(message, args);
				DoTrace("Error", callingMethod.DeclaringType.Name, callingMethod.Name, message);
			}
		}

		public static void Log_Exception(MemberInfo callingMethod, Exception ex)
		{
			if (trace_level.Level > TraceLevel.Off)
			{
				// Only the exception message is logged, without its type or stack trace.
				string message = string.Format("*** Exception*** {0}", ex.Message);
				DoTrace("Except.", callingMethod.DeclaringType.Name, callingMethod.Name, message);
			}
		}

		#endregion
	}
}
