/*
 * Fetches the licenses of one device from a license server and turns them into a sorted list of
 * LicenseInfo records. GetLicenses runs the fetch on a MsgBoxThread behind a wait message. The
 * worker posts the device identifiers, parses the XML reply, keeps only active licenses with a
 * code that suit the current S40 or S60 mode, and stores them in license_info_list, which
 * IsLicenseValid later searches. Each record gets a localized name and a display category, derived
 * from its content type and, for drive-and-walk content, from the connected drive's version.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Reflection;

namespace MapLoader20
{
	public class PelvatiaLicenses
	{
		public PelvatiaLicenses(string url, string imei, string imsi, string iccid, string language, string version)
		{
			_url = url;
			_imei = imei;
			_imsi = imsi;
			_iccid = iccid;
			_language = language;
			_version = version;
		}

		/// <summary>
		/// Once RunAndWait returns, appends the fetched licenses to the caller's list and reports
		/// whether the fetch and parse succeeded. The list passed in is added to, not cleared.
		/// </summary>
		public bool GetLicenses(List<LicenseInfo> licenses_list)
		{
			MsgBoxThread.MsgBoxThreadArg work_arg = new MsgBoxThread.MsgBoxThreadArg();
			MsgBoxThread wait_thread = new MsgBoxThread(get_lic_list_thread_DoWork, get_lic_list_thread_RunWorkerCompleted, work_arg);
			wait_thread.RunAndWait(Program.MainForm, Program.GetString("_WAIT", "Please wait..."), false, true);

			foreach (LicenseInfo li in license_info_list)
			{
				licenses_list.Add(li);
			}

			Program.Log_Info(MethodInfo.GetCurrentMethod(), "Thread returned with {0} - {1} licenses", work_arg._res, licenses_list.Count);
			return work_arg._res;
		}
		/// <summary>
		/// Runs on the background thread. The result travels back inside the shared argument, which
		/// is also handed on as e.Result for the completion handler.
		/// </summary>
		private void get_lic_list_thread_DoWork(object sender, DoWorkEventArgs e)
		{
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "start");
			MsgBoxThread.MsgBoxThreadArg arg = (MsgBoxThread.MsgBoxThreadArg)e.Argument;
			arg._res = FillLicensesList();
			e.Result = arg;
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "stop");
		}
		private void get_lic_list_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			MsgBoxThread.MsgBoxThreadArg arg = (MsgBoxThread.MsgBoxThreadArg)e.Result;
			// Marks the shared argument as finished once the worker is done.
			arg._ready = true;
		}

		/// <summary>
		/// True when any kept license with this aid is Full or expires after the current local
		/// time. Licenses dropped during filtering never count, and before a fetch no license is
		/// valid.
		/// </summary>
		public bool IsLicenseValid(string aid)
		{
			foreach (LicenseInfo li in license_info_list)
			{
				if (li.aid == aid)
				{
					if ((li.license_type == LicenseInfo.LicenseType.Full) || (li.expiration_time > DateTime.Now))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Reads each license-info element into a new record, using the lowercased names of its
		/// child elements as keys; unknown elements and empty elements are skipped.
		/// </summary>
		private bool FillLicensesList()
		{
			_xml_doc = new XmlDocument();
			if (!GetLicensInfo(_xml_doc))
			{
				return false;
			}
			XmlNodeList lic_info_list = _xml_doc.GetElementsByTagName("license-info");

			foreach (XmlNode n in lic_info_list)
			{
				LicenseInfo li = new LicenseInfo();
				foreach (XmlNode c in n.ChildNodes)
				{
					// A value that fails to convert is logged and leaves just that field at its
					// default; the record's other fields are still read.
					try
					{
						if (c.FirstChild != null)
						{
							string value = c.InnerText;
							switch (c.Name.ToLower())
							{
								case "aid":
									li.aid = value;
									break;
								case "name":
									li.name = value;
									break;
								case "type":
									// The XML carries enum values as integers, so the numbering of
									// the enums in LicenseInfo must match the server's numbering.
									li.type = (LicenseInfo.ContentType)Convert.ToInt32(value);
									break;
								case "license-type":
									li.license_type = (LicenseInfo.LicenseType)Convert.ToInt32(value);
									break;
								case "license-status":
									li.license_status = (LicenseInfo.LicenseStatus)Convert.ToInt32(value);
									break;
								case "imei":
									li.imei = value;
									break;
								case "imsi":
									li.imsi = value;
									break;
								case "iccid":
									li.iccid = value;
									break;
								case "license-code":
									li.license_code = value;
									break;
								case "license-expiration-time":
									// Times arrive as milliseconds since 1970 and are converted by
									// AppHelpers.
									li.expiration_time = AppHelpers.Millisec1970ToTime(Convert.ToInt64(value));
									break;
								case "license-activation-time":
									li.activation_time = AppHelpers.Millisec1970ToTime(Convert.ToInt64(value));
									break;
								case "license-length":
									li.license_length = Convert.ToInt32(value);
									break;
								case "platform":
									li.platform_type = (LicenseInfo.PlatformType)Convert.ToInt32(value);
									break;
							}
						}
					}
					catch (Exception ex)
					{
						Program.Log_Exception(MethodInfo.GetCurrentMethod(), ex);
					}
				}
				// The localized name replaces any name read from the XML; when there is none, the
				// aid is used.
				li.name = LocalizedAID.GetLocalizedName(li.aid, _language, _version, li.type.ToString());
				if (li.name == null)
				{
					li.name = li.aid.ToString();
				}

				li.category = LicenseInfo.Category.Undefined;
				// Content types with no case here, such as Undefined, keep the Undefined category.
				switch (li.type)
				{
					case LicenseInfo.ContentType.DriveWalk:
						if (IsDriveWalk())
						{
							li.category = LicenseInfo.Category.DriveWalk;
						}
						else
						{
							li.category = LicenseInfo.Category.Drive;
						}
						break;
					case LicenseInfo.ContentType.Walk:
						li.category = LicenseInfo.Category.Walk;
						break;
					case LicenseInfo.ContentType.Traffic:
						li.category = LicenseInfo.Category.Traffic;
						break;
					case LicenseInfo.ContentType.Guide:
						li.category = LicenseInfo.Category.Guide;
						break;
				}
				// Only active licenses with a non-empty code are kept. In S40 mode S60 licenses
				// are dropped, and otherwise S40 licenses are. Unknown platform, the default when
				// the element is missing, passes in both modes.
				if (!string.IsNullOrEmpty(li.license_code) && (li.license_status == LicenseInfo.LicenseStatus.Active))
				{
					// Filter out licenses for certain platforms
					bool _S40 = Form1.S40;
					if (!_S40 && (li.platform_type == LicenseInfo.PlatformType.S40))
						continue;
					if (_S40 && (li.platform_type == LicenseInfo.PlatformType.S60))
						continue;
					license_info_list.Add(li);
				}
			}
			Program.Log_Info(MethodInfo.GetCurrentMethod(), "{0} licenses received", license_info_list.Count.ToString());
			// Sorting happens once, after all records are added.
			license_info_list.Sort(CompareLicenseInfo);
			return true;
		}

		/// <summary>
		/// Drive-and-walk content counts as DriveWalk only with an online drive outside S40 mode
		/// whose version has a major number above 1 or a minor number above 2; otherwise it falls
		/// back to Drive.
		/// </summary>
		private static bool IsDriveWalk()
		{
			DriveInfo d = Form1.CurrentDrive;
			if (d == null || !d.is_online)
				return false;
			if (Form1.S40)
				return false;

			DriveInfo.VersionInfo ver = d.Version;
			if (ver.major > 1)
				return true;
			if (ver.minor > 2)
				return true;
			return false;
		}

		/// <summary>
		/// Orders by content type, ascending. Within one type, Full and ServiceFee licenses go
		/// first and the rest are ordered by expiration, earliest first. For example, two Periodic
		/// Walk licenses expiring in 3 and 10 days keep that order, and a Full Walk license goes
		/// before both.
		/// </summary>
		private static int CompareLicenseInfo(LicenseInfo a, LicenseInfo b)
		{
			// Sort types
			if (a.type == b.type)
			{
				// Same types - sort license types
				if (a.license_type == b.license_type)
				{
					// same license type
					if (a.license_type == LicenseInfo.LicenseType.Full || a.license_type == LicenseInfo.LicenseType.ServiceFee)
					{
						return 0;
					}
					else
					{
						// Sort by time
						if (a.expiration_time < b.expiration_time)
						{
							return -1;
						}
						else if (a.expiration_time == b.expiration_time)
						{
							return 0;
						}
						else
						{
							return 1;
						}
					}
				}
				else
				{
					if (a.license_type == LicenseInfo.LicenseType.Full || a.license_type == LicenseInfo.LicenseType.ServiceFee)
					{
						return -1;
					}
					if (b.license_type == LicenseInfo.LicenseType.Full || b.license_type == LicenseInfo.LicenseType.ServiceFee)
					{
						return 1;
					}
					// Sort by time
					if (a.expiration_time < b.expiration_time)
					{
						return -1;
					}
					else if (a.expiration_time == b.expiration_time)
					{
						return 0;
					}
					else
					{
						return 1;
					}
				}
			}
			if (a.type < b.type)
				return -1;
			return 1;
		}

		/// <summary>
		/// Posts the credentials and device identifiers as a form-encoded body, adding the iccid
		/// only in S40 mode. Returns true only when the download succeeds, the reply is non-empty
		/// and it parses as XML into xml_doc.
		/// </summary>
		private bool GetLicensInfo(XmlDocument xml_doc)
		{
			string postParameters = "username=" + Program.PelvatiaUsername +
				"&password=" + Program.PelvatiaPassword +
				"&imei=" + _imei +
				"&imsi=" + _imsi +
				"&devid=" + Program.PelvatiaDevID +
				"&ua=2000060b" +
				"&lang=" + AppHelpers.TranslateNokiaLID(_language) +
				"&rid=" + Program.PelvatiaRID;
			if (Form1.S40)
				postParameters+="&iccid="+_iccid;

			string response = "";
			if (AppHelpers.DownloadFile(_url, null, postParameters, ref response))
			{
				if (response.Length > 0)
				{
					try
					{
						xml_doc.LoadXml(response);
					}
					catch (Exception ex)
					{
						Program.Log_Exception(MethodInfo.GetCurrentMethod(), ex);
						return false;
					}
					return true;
				}
			}
			return false;
		}

		private string _url;
		private string _imei;
		private string _imsi;
		private string _iccid;
		private string _language;
		private string _version;
		private XmlDocument _xml_doc;
		/// <summary>
		/// Holds every license kept by FillLicensesList; GetLicenses and IsLicenseValid read it.
		/// </summary>
		private List<LicenseInfo> license_info_list = new List<LicenseInfo>();

		public class LicenseInfo
		{
			public enum ContentType
			{
				Undefined = 0,
				DriveWalk,
				Walk,
				Traffic,
				Guide,
				Count
			}
			public enum LicenseType
			{
				Periodic = 0,
				OneTime,
				Full,
				ServiceFee
			}
			public enum LicenseStatus
			{
				Active = 0,
				Disabled = 1
			}
			public enum PlatformType
			{
				S60 = 0,
				S40,
				Unknown
			}
			public enum Category
			{
				/// <summary>
				/// Undefined is -1, so the other categories are numbered from 0.
				/// </summary>
				Undefined = -1,
				DriveWalk,
				Walk,
				Drive,
                Traffic,
                Guide
			}

			public string aid;
			public string name;
			public ContentType type;
			public LicenseType license_type;
			public LicenseStatus license_status;
			public string imei;
			public string imsi;
			public string iccid;
			public string license_code;
			public DateTime activation_time;
			public DateTime expiration_time;
			public int license_length;
			public Category category;
			/// <summary>
			/// Defaults to Unknown, so a record with no platform element passes the platform filter
			/// in both modes.
			/// </summary>
			public PlatformType platform_type = PlatformType.Unknown;
		}
	}
}
