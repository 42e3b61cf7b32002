/*
 * Hosts an embedded web browser that shows a shop page and connects its purchase flow to the
 * attached phone and drive. The home URL carries language, client version and phone identity. When
 * that page finishes loading, licenses are fetched and pushed into the page through script calls.
 * A purchase passes a busy guard, a license check, a disk-space check and a disclaimer, then
 * downloads the bought guide and media files and, when asked, posts identity and selection data to
 * the PelvatiaServer page. All item data comes from the buy_parameter of the script connector, and
 * a modeless wait box stays open from the start of a navigation until a page from the same host
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Web;
using System.Text;

using ML = Prodige.Drawing;
using Style = Prodige.Drawing.Styles.Style;
using Outline = Prodige.Drawing.Shape;
using OutlineFont = Prodige.Drawing.Text;
using Texture = Prodige.Drawing.Styles.Fill;
using Point = Prodige.Drawing.Vector;
using MSAPINET;

namespace MapLoader20.UIElements
{
  public class PageShop : Page_ML
  {
    private System.Windows.Forms.WebBrowser _web_control_top;
    private ML.Rectangle _client_rect;
    private LayoutBuilder _layoutBuilder;

    /// <summary>
    /// Set as the browser's ObjectForScripting, so page script can reach its public members; its
    /// buy_parameter supplies every name, id, URI and size used by the purchase methods below.
    /// </summary>
    private JS_Connector js_connector;
    /// <summary>
    /// Created only in the DocumentCompleted handler, for the home page with a phone present;
    /// IsLicensed reads it, so the license check depends on that page having loaded first.
    /// </summary>
    private PelvatiaLicenses ob_licenses;
    /// <summary>
    /// Host whose page is awaited behind the wait box; the empty string means no wait box is open,
    /// and StartNavigating checks this before opening another.
    /// </summary>
    string _navigating_host = "";
    /// <summary>
    /// Guard against overlapping purchases: BuySelected sets it, and it is cleared on each early
    /// exit there, in GoHome, and on a successful OnPurchase.
    /// </summary>
    bool _purchasing;
    /// <summary>
    /// Modeless box shown by StartNavigating and closed by StopNavigating; null when none is open.
    /// </summary>
    private MessageBox _wait_msg_box;

    public PageShop(int id)
      : base(Page_ML.PAGE_TYPE.PAGE_SHOP, id)
    {
      InitializeComponent();
      js_connector = new JS_Connector(this);

      _web_control_top = new System.Windows.Forms.WebBrowser();
      _pageControls.Add(_web_control_top);

      // Logs the browser control's version with all four components.
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "IE-Version: {0}",
        new object[] { _web_control_top.Version.ToString(4) });


      // The anchors are attached before the LayoutBuilder is created over this page.
      _client_rect.Tag = new LayoutAnchor(true, true, true, true);
      _web_control_top.Tag = new LayoutAnchor(true, true, true, false);

      _layoutBuilder = new LayoutBuilder(this);

      {
        // Drag-and-drop, the context menu and shortcuts are off, and script error dialogs are
        // suppressed; script errors are instead handled through the window Error event that the
        // Navigated handler attaches.
        _web_control_top.ScrollBarsEnabled = true;
        _web_control_top.AllowWebBrowserDrop = false;
        _web_control_top.BackColor = PageShop.GetColor();
        _web_control_top.IsWebBrowserContextMenuEnabled = false;
        _web_control_top.WebBrowserShortcutsEnabled = false;
        _web_control_top.ScriptErrorsSuppressed = true;

        _web_control_top.ObjectForScripting = js_connector;
        // DocumentCompleted pushes license data, Navigating starts response watching for download
        // queries, and Navigated closes the wait box and hooks script errors.
        _web_control_top.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this._web_control_DocumentCompleted);
        _web_control_top.Navigating += new WebBrowserNavigatingEventHandler(this._web_control_Navigating);
        _web_control_top.Navigated += new WebBrowserNavigatedEventHandler(this._web_control_top_Navigated);
      }
    }

    public override void Dispose()
    {
      base.Dispose();
    }

    public static Color GetColor()
    {
      return UI.PageShopBGColor;
    }

    public static Color GetTextColor()
    {
      return UI.PageShopFGColor;
    }

        
    public bool Purchasing
    {
      get { return _purchasing; }
      private set { _purchasing = value; }
    }

    /// <summary>
    /// Reads and logs the phone's serial number; the result goes into both the home URL and the
    /// posted form data.
    /// </summary>
    private string IMEI(MSAPINET.Phone phone)
    {
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "start");
      string imei = phone.serial_number();
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "IMEI: {0}", imei);
      return imei;
    }

    private string IMSI(MSAPINET.Phone phone)
    {
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "start");
      string imsi = phone.imsi();
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "IMSI: {0}", imsi);
      return imsi;
    }

    private string ICCID(MSAPINET.Phone phone)
    {
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "start");
      string iccid = phone.iccid();
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "ICCID: {0}", iccid);
      return iccid;
    }

    /// <summary>
    /// Returns the phone's clock as decimal text; when the phone reports 0, the current UTC time
    /// converted by AppHelpers.TimeToMillisec1970 is used instead, so a zero reading is never sent.
    /// </summary>
    private string PhoneTime(MSAPINET.Phone phone)
    {
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "start");
      UInt64 phone_time = phone.phone_time();
      if (0 == phone_time)
      {
        DateTime now = DateTime.UtcNow;
        phone_time = (UInt64)AppHelpers.TimeToMillisec1970(now);
      }
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "phone time: {0}", phone_time.ToString());
      return phone_time.ToString();
    }

    private static string Language { get { return Program.LanguageCode(); } }

    /// <summary>
    /// Empty when there is no current drive or it is offline, otherwise "v" followed by the drive's
    /// client version; the home URL and the license request can therefore carry an empty version.
    /// </summary>
    private string Version
    {
      get
      {
        DriveInfo drive = Form1.CurrentDrive;
        if (null == drive || !drive.is_online)
          return "";
        return "v" + drive.Drive.client_version();
      }
    }

    /// <summary>
    /// Builds the shop start URL as main.html under ContentServer with lang, version, imsi and imei
    /// query values; reading IMSI and IMEI here also logs them.
    /// </summary>
    private string HomeURL(MSAPINET.Phone phone)
    {
      return Program.ContentServer + "src_20/main.html?lang=" + Language + "&version=" + Version
        + "&imsi=" + IMSI(phone) + "&imei=" + IMEI(phone);
    }

    /// <summary>
    /// Navigates to the home page for the current phone; errors from reading the phone or building
    /// the URL are logged, and Purchasing is cleared in every case because the assignment follows
    /// the try block.
    /// </summary>
    public void GoHome()
    {
      try
      {
        MSAPINET.Phone phone = Form1.CurrentPhone;
        String url = HomeURL(phone);
        Navigate(url);
      }
      catch (System.Exception exc)
      {
        Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), exc);
      }
      Purchasing = false;
    }

    /// <summary>
    /// Handles a purchase result: a non-zero value goes home, and zero reloads the home page with a
    /// success parameter naming the bought feature. For the feature "guides" the URL ends in
    /// "&amp;success=guides". Purchasing is cleared on both paths, through GoHome or the assignment
    /// before Navigate.
    /// </summary>
    public void OnPurchase(int result)
    {
      try
      {
        if (0 != result)
        {
          GoHome();
        }
        else
        {
          MSAPINET.Phone phone = Form1.CurrentPhone;
          String url = HomeURL(phone);
          url = url + "&success=" + js_connector.buy_parameter._feature;
          Purchasing = false;
          Navigate(url);
        }
      }
      catch (System.Exception exc)
      {
        Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), exc);
      }
    }

    /// <summary>
    /// For a non-zero argument, collects the drive's download items for the bought package ids and
    /// skips ids the drive does not know. It starts one download sized by the sum of their content
    /// sizes; items of 30 and 70 bytes give a restore size of 100. Nothing starts when no id
    /// matched.
    /// </summary>
    public void DownloadPurchased(int download)
    {
      try
      {
        if (0 != download)
        {
          List<DownloadItem> download_items = new List<DownloadItem>();
          UInt64 restore_size = 0;
          foreach (uint pid in js_connector.buy_parameter._package_ids)
          {
            DownloadItem item = Form1.CurrentDrive.GetDownloadItem(pid);
            if (null != item)
            {
              download_items.Add(item);
              restore_size += item.content_size();
            }
          }

          if (download_items.Count > 0)
          {
            Downloader downloader = new Downloader(Form1.CurrentDrive, OnDownloadIDsComplete, null);
            downloader.Download(download_items, (Int64)restore_size);
          }
        }
      }
      catch (System.Exception exc)
      {
        Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), exc);
      }
    }

    /// <summary>
    /// Adapter matching the Downloader callback signature; param is ignored because
    /// DownloadPurchased passes null.
    /// </summary>
    public void OnDownloadIDsComplete(MSAPINET.MSAPI.Result res, object param)
    {
      OnShopDownloadComplete(res);
    }

    /// <summary>
    /// True when the main item id or any of its parent ids holds a valid license in ob_licenses;
    /// with an empty parent list only the main id is checked.
    /// </summary>
    bool IsLicensed()
    {
      if (ob_licenses.IsLicenseValid(js_connector.buy_parameter._lmaid))
        return true;

      foreach (string parent_id in js_connector.buy_parameter._parent_ids)
      {
        if (ob_licenses.IsLicenseValid(parent_id))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Runs the purchase checks in order. It returns 1 when the purchase does not proceed or one is
    /// already running, and 0 once the download of bought items has started. On the 0 path
    /// Purchasing stays set, and only GoHome or OnPurchase clear it afterwards.
    /// </summary>
    public int BuySelected()
    {
      if (Purchasing)
        return 1;
      Purchasing = true;

      // check license
      if (IsLicensed())
      {
        // Already licensed: for the feature "guides", compared case-insensitively, the user may
        // confirm downloading the files again without the PelvatiaServer step; other features only
        // show a message. Either way the call returns 1.
        if (js_connector.buy_parameter._feature.ToLower()== "guides")
        {

          string license_text = Program.GetString("_LICENSE_GUIDE_EXIST");
          DialogBoxCtrl b = new DialogBoxCtrl(Program.MainForm, license_text, Program.AppTitle, "ok", "cancel");
          b.ShowDialog();

          if (b.GetResult())
          {
            DownloadBuyItems(false);
          }
        }
        else
        {
          Program.ShowResMsgBox("_LICENSE_EXIST");
        }

        Purchasing = false;
        return 1;
      }

      // CheckSpace returns false when either check fails or when the drive is missing or offline;
      // in the offline case both flags stay true, so neither message appears and the purchase
      // continues.
      bool hasEnoughDiskSpaceRequired, hasEnoughDiskSpaceOptional;

      if (!CheckSpace(out hasEnoughDiskSpaceRequired, out hasEnoughDiskSpaceOptional))
      {
        // Too little required space ends the purchase; the message key depends on Form1.S40.
        if (!hasEnoughDiskSpaceRequired)
        {
            Program.ShowResMsgBox(Form1.S40 ? "ENOTENOUGHSPACES40" : "ENOTENOUGHSPACE");
            Purchasing = false;
            return 1;
        }
        // Too little optional space only warns and lists the item names one per line, so "A;;B"
        // becomes "A" and "B" on separate lines; the purchase then goes on.
        if (!hasEnoughDiskSpaceOptional)
        {

          String aid_names = GetAIDNames().Replace(";;", Environment.NewLine);
          Program.ShowResMsgBox("_WARNING_SPACE", aid_names);
        }
      }

      // Declining the disclaimer clears the guard and ends the call with 1.
      if (!AcceptDisclaimer())
      {
        Purchasing = false;
        return 1;
      }

      // start download buy-items
      DownloadBuyItems(true);
      // DownloadBuyItems(true) posts to the PelvatiaServer page after the downloads succeed, or at
      // once when no file has a URI.
      return 0;
    }

    /// <summary>
    /// Closes the wait box if the arrived page's host is the one awaited and attaches the script
    /// error handler to the new document's window. It also warns when the event URL's host differs
    /// from the loaded document's host.
    /// </summary>
    void _web_control_top_Navigated(object sender, WebBrowserNavigatedEventArgs e)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "Navigated event: {0}", e.Url);
      StopNavigating(e.Url.OriginalString);
      _web_control_top.Document.Window.Error +=
        new HtmlElementErrorEventHandler(Window_Error);

      if (e.Url.Host != _web_control_top.Document.Url.Host)
      {
        Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), "Document.Url.Host {0} differs from Url.Host {1}",
          new object[] { _web_control_top.Document.Url.Host, e.Url.Host });
        Program.ShowResMsgBox("EINTERNET");
      }
    }

    /// <summary>
    /// Logs the description, line and URL of a script error, shows the generic internet error
    /// message, and marks the error handled so the browser does not process it further.
    /// </summary>
    private void Window_Error(object sender,
        HtmlElementErrorEventArgs e)
    {
      Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), "SCRIPT ERROR: Description:{0}, line:{1}, url:{2}",
        new Object[] { e.Description, e.LineNumber, e.Url });
      Program.ShowResMsgBox("EINTERNET");
      e.Handled = true;
    }

        /// <summary>
        /// A navigation whose query is exactly "?op=download", ignoring case, records the URL in
        /// OB_ResponseHandler and starts watching for a response; other navigations are only
        /// logged. A URL ending in "?op=download" matches, while "?op=download&amp;id=1" does not.
        /// </summary>
        private void _web_control_Navigating(object sender, WebBrowserNavigatingEventArgs e)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "Navigating event: {0} / {1}", e.Url, e.TargetFrameName);
      if (e.Url.Query.ToLower() == "?op=download")
      {
        OB_ResponseHandler.Instance.Url = e.Url;
        start_watch_response();
      }
    }
    
    /// <summary>
    /// Repaints the document background in the shop color for every page. Only for a path ending in
    /// "/src_20/main.html" with a phone connected does it build ob_licenses from phone identity,
    /// language and version and fetch the licenses.
    /// </summary>
    private void _web_control_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "DocumentCompleted event: {0}", e.Url);
      _web_control_top.Document.BackColor = PageShop.GetColor();
      if (e.Url.AbsolutePath.ToLower().EndsWith("/src_20/main.html"))
      {
        MSAPINET.Phone phone = Form1.CurrentPhone;
        if (null != phone)
        {
          string ob_url = Program.PelvatiaServer + "MapLoader/MapLoaderServlet";
          ob_licenses = new PelvatiaLicenses(ob_url, IMEI(phone), IMSI(phone), ICCID(phone), Language, Version);

          List<PelvatiaLicenses.LicenseInfo> licenses = new List<PelvatiaLicenses.LicenseInfo>();
          // When the fetch succeeds with at least one license, the page gets one setLicenseInfo(0)
          // call and then one five-argument call per license. Each entry gets flags 1 except the
          // last, which gets 2, so three licenses produce calls carrying 0, 1, 1 and 2.
          if (ob_licenses.GetLicenses(licenses) && licenses.Count > 0)
          {
            _web_control_top.Document.InvokeScript("setLicenseInfo", new object[] { (int)0 });
            for (int i = 0; i < licenses.Count; i++)
            {
              PelvatiaLicenses.LicenseInfo info = licenses[i];
              int flags = 1;
              if (licenses.Count - 1 == i)
                flags = 2;
              // The expiration is converted to milliseconds since 1970 and passed as text,
              // alongside the name and the license type and category cast to int.
              Int64 expiration_time = AppHelpers.TimeToMillisec1970(info.expiration_time);
              Object[] Params = new Object[5] {
                                                (int)(flags),
                                                info.name,
                                                (int)info.license_type,
                                                expiration_time.ToString(),
                                                (int)info.category 
                                             };
              _web_control_top.Document.InvokeScript("setLicenseInfo", Params);
            }
          }
        }
      }
    }

    //********* PELVATIA RESPONSE *********

    private void start_watch_response()
    {
      // Starts the shared PelvatiaResponse with the page's form. If it starts, a BackgroundWorker
      // blocks in Wait4Response off the calling thread and then calls Stop in its completion
      // handler; if it fails to start, a modal license-info error is shown.
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "PageShop: begin watching for response", null);
      PelvatiaResponse resp = PelvatiaResponse.Instance;
      if (resp.Start(this.Control.FindForm()))
      {
        BackgroundWorker worker = new BackgroundWorker();
        worker.DoWork += new DoWorkEventHandler(response_thread_DoWork);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(response_thread_RunWorkerCompleted);
        worker.RunWorkerAsync(resp);
      }
      else
      {
        MessageBox dlg = new MessageBox(Program.MainForm, Program.GetString("_ERR_LICENSE_INFO"), true, false);
        dlg.ShowDialog();
      }
    }
    /// <summary>
    /// Runs on a worker thread; exceptions from waiting are logged and the response is still
    /// returned as the result, so the completion handler has an object to stop.
    /// </summary>
    private void response_thread_DoWork(Object sender, DoWorkEventArgs e)
    {
      PelvatiaResponse response = (PelvatiaResponse)e.Argument;
      try
      {
        response.Wait4Response();
      }
      catch (System.Exception exc)
      {
        Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), exc);
      }

      e.Result = response;
    }
    /// <summary>
    /// Runs after DoWork and stops the response object that DoWork placed in the result.
    /// </summary>
    private void response_thread_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
    {
      PelvatiaResponse response = (PelvatiaResponse)e.Result;
      response.Stop();
    }
    /// <summary>
    /// Builds the form body for the PelvatiaServer post: _GetPelvaTiaParam runs on a MsgBoxThread
    /// while a wait box is shown, and its string is converted to ASCII bytes. A missing phone
    /// yields an empty string and so an empty body.
    /// </summary>
    byte[] PelvaTiaBody()
    {
      MsgBoxThread.StringArg arg = new MsgBoxThread.StringArg();
      MsgBoxThread th = new MsgBoxThread(get_ob_param_thread_DoWork, null, arg);
      th.RunAndWait(Program.MainForm, Program.GetString("_WAIT", "Please wait..."), false, true);
      byte[] bytes = System.Text.Encoding.ASCII.GetBytes(arg._string);
      return bytes;
    }
    /// <summary>
    /// Stores the parameter string in the shared StringArg, where PelvaTiaBody reads it after
    /// RunAndWait returns.
    /// </summary>
    void get_ob_param_thread_DoWork(Object sender, DoWorkEventArgs args)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "start");
      MsgBoxThread.StringArg arg = (MsgBoxThread.StringArg)args.Argument;
      arg._string = _GetPelvaTiaParam();
      args.Result = arg;
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "stop");
    }
    /// <summary>
    /// Builds the form fields in this order: phone time, identity and item ids, then ICCID only
    /// when Form1.S40 and item names only when non-empty. The account fields, user agent from the
    /// model name, translated language, platform 1 for S40 or 0 otherwise, and rid follow. The log
    /// line masks the password value with asterisks.
    /// </summary>
    string _GetPelvaTiaParam()
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "start");
      MSAPINET.Phone phone = Form1.CurrentPhone;
      if (null == phone)
      {
        Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), "unable to get current phone object");
        return "";
      }
      string model_name = phone.model_name();
      string op_data = "clientversion=new&phonetime=" + PhoneTime(phone)
        + "&imsi=" + IMSI(phone) + "&imei=" + IMEI(phone)
        + "&aid=" + GetAIDs();
      if (Form1.S40)
        op_data += "&iccid=" + ICCID(phone);
      string aid_names = GetAIDNamesEncoded();
      if (!String.IsNullOrEmpty(aid_names))
        op_data += "&appnames=" + aid_names;
      op_data +=
          "&usern=" + Program.PelvatiaUsername
        + "&pw=" + Program.PelvatiaPassword
        + "&devid=" + Program.PelvatiaDevID
        + "&ua=" + model_name + "&lang=" + AppHelpers.TranslateNokiaLID(Language)
        + "&platform=" + (Form1.S40 ? "1" : "0")
        + "&rid=" + Program.PelvatiaRID;

      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "returns: " + op_data.Replace("&pw=" + Program.PelvatiaPassword, "&pw=***"));

      return op_data;
    }

    /// <summary>
    /// Characters above code 255 become numeric character references, so code 8364 becomes
    /// "&amp;#8364;". The whole string is then URL-encoded with ISO-8859-15, which sends that
    /// reference as "%26%238364%3b" and encodes the remaining characters in that charset.
    /// </summary>
    private string UrlEncode(String source)
    {
      String unicode_str = "";
      foreach (char ch in source)
      {
        int code_point = System.Convert.ToInt32(ch);
        if (code_point > 255)
        {
          unicode_str += "&#" + code_point.ToString() + ";";
        }
        else unicode_str += ch;
      }
      String code_string = HttpUtility.UrlEncode(unicode_str, Encoding.GetEncoding("ISO-8859-15"));
      return code_string;
    }

    /// <summary>
    /// Joins the URL-encoded names of the main item and each cross-sell item with ";;". The
    /// separator is added only after a non-empty prefix, so an empty main name with cross-sells B
    /// and C gives "B;;C".
    /// </summary>
    private string GetAIDNamesEncoded()
    {
      string aid_names = UrlEncode(js_connector.buy_parameter._name);
      foreach (var cross_sell in js_connector.buy_parameter._cross_selling)
      {
        if (aid_names.Length > 0)
          aid_names += ";;";
        aid_names += UrlEncode(cross_sell._name);
      }

      return aid_names;
    }
    /// <summary>
    /// Same join without encoding; BuySelected uses it for the space warning text.
    /// </summary>
    private string GetAIDNames()
    {
      string aid_names = js_connector.buy_parameter._name;
      foreach (var cross_sell in js_connector.buy_parameter._cross_selling)
      {
        if (aid_names.Length > 0)
          aid_names += ";;";
        aid_names += cross_sell._name;
      }

      return aid_names;
    }

    /// <summary>
    /// Joins the encoded main id and the cross-sell ids with commas, so ids 7 and 9 give "7,9".
    /// </summary>
    string GetAIDs()
    {
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "begin");
      string id_list = UrlEncode(js_connector.buy_parameter._lmaid);
      foreach (var cross_sell in js_connector.buy_parameter._cross_selling)
      {
        if (id_list.Length > 0)
          id_list += ",";
        id_list += UrlEncode(cross_sell._lmaid);
      }
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "end");
      return id_list;
    }

    /// <summary>
    /// True only when the disclaimer dialog reports acceptance.
    /// </summary>
    private bool AcceptDisclaimer()
    {
      string disclaimer = Program.GetString("_DISCLAIMER_PURCHASE");
      DisclaimerMessageBox msgbox = new DisclaimerMessageBox(Program.MainForm, disclaimer);
      msgbox.ShowDialog();
      if (!msgbox.GetResult())
        return false;
      return true;
    }

    /// <summary>
    /// Adds one file to both lists, or adds nothing and returns false when the URL is null or
    /// empty; a null name becomes "???". Each URLInfo is appended together with its DownloadItem,
    /// so the two lists keep the same length and order.
    /// </summary>
    bool AddUri(List<URLInfo> uris, List<DownloadItem> download_items, string name,
      string url, string type, long filesize, long contentsize)
    {
      if (string.IsNullOrEmpty(url))
        return false;

      URLInfo info = new URLInfo();
      info.m_size = (UInt64)filesize;
      info.m_content_size = (UInt64)contentsize;
      info.m_name = name;
      if (info.m_name == null)
        info.m_name = "???";
      info.m_url = url;
      info.m_type = type;
      
      uris.Add(info);
      DownloadItem item = new DownloadItem(info);
      download_items.Add(item);
      return true;
    }

    /// <summary>
    /// Collects up to two files per item for the main item and each cross-sell: a "Guide" from _uri
    /// and a "MultiMedia" archive from _zip_uri. A guide uses its file size as its content size
    /// too. With nothing to fetch it goes straight on, posting if requested, and returns 0;
    /// otherwise it starts one package download and returns the number of files queued.
    /// </summary>
    int DownloadBuyItems(bool navigate_pelvatia)
    {
      List<URLInfo> uris = new List<URLInfo>();
      List<DownloadItem> download_items = new List<DownloadItem>();

      AddUri(uris, download_items, js_connector.buy_parameter._name, js_connector.buy_parameter._uri,
        "Guide", js_connector.buy_parameter._filesize, js_connector.buy_parameter._filesize);
      AddUri(uris, download_items, js_connector.buy_parameter._name, js_connector.buy_parameter._zip_uri,
        "MultiMedia", js_connector.buy_parameter._zip_size, js_connector.buy_parameter._zip_content_size);
      foreach (var cross_sell in js_connector.buy_parameter._cross_selling)
      {
        AddUri(uris, download_items, cross_sell._name, cross_sell._uri, "Guide", 
          cross_sell._filesize, cross_sell._filesize);
        AddUri(uris, download_items, cross_sell._name, cross_sell._zip_uri, "MultiMedia",
          cross_sell._zip_size, cross_sell._zip_content_size);
      }

      if (uris.Count == 0)
      {
        // no download required
        if (navigate_pelvatia)
          GoToPelvatia();
        return 0;
      }

      // The navigate flag travels as the callback parameter, so OnDownloadBuyItemsComplete knows
      // whether to post afterwards. The restore size is the sum of content sizes, so a 100-byte
      // guide plus an archive with content size 400 gives 500.
      Downloader downloader = new Downloader(Form1.CurrentDrive, OnDownloadBuyItemsComplete, navigate_pelvatia);
      downloader.NewPackage();
      UInt64 restore_size = 0;
      foreach (URLInfo uri in uris)
      {
        downloader.AddToPackage(uri);
        restore_size += uri.m_content_size;
      }
      downloader.DownloadEx(download_items, (Int64)restore_size);
      return uris.Count;
    }

    /// <summary>
    /// After a download of bought items, the drive is rechecked and the result shown. Failure
    /// returns to the home page, which clears Purchasing; success posts to PelvatiaServer only when
    /// the flag was set.
    /// </summary>
    public void OnDownloadBuyItemsComplete(MSAPINET.MSAPI.Result res, object param)
    {
      bool navigate_pelvatia = (bool)param;

      OnShopDownloadComplete(res);
      if (MSAPI.Result.SUCCESS != res)
      {
        GoHome();
      }
      else
      {
        if (navigate_pelvatia)
        {
          GoToPelvatia();
        }
      }
    }

    /// <summary>
    /// Shared tail of both download callbacks: refreshes the current drive's state and passes the
    /// result to the main form for display.
    /// </summary>
    private void OnShopDownloadComplete(MSAPINET.MSAPI.Result ret)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "OnShopDownloadComplete: {0}", ret);
      Form1 form = Program.MainForm;
      form.Drives.ReCheck(Form1.CurrentDrive);
      form.ShowErrorCode(ret);
    }

    /// <summary>
    /// Loads the home page only while the browser has no document yet; later activations keep the
    /// current page.
    /// </summary>
    public override void OnActivate()
    {
      if (null == _web_control_top.Document)
        GoHome();
      base.OnActivate();
    }

    /// <summary>
    /// Places the browser at the client rectangle, converted from element to device coordinates and
    /// then to clip bounds; rc2 is computed only for the log.
    /// </summary>
    protected override void SetControlBounds()
    {
      Rectangle rc1 = ML.CoordMath.RectangleToClipBounds(_client_rect.RectangleElementToDevice(_client_rect.Bounds));
      Rectangle rc2 = ML.CoordMath.RectangleDeviceToPixel(_client_rect.DeviceBounds);
      Program.Log_Verbose(System.Reflection.MethodBase.GetCurrentMethod(), "rc1:{0}, rc2:{1}", rc1.ToString(), rc2.ToString());
      _web_control_top.Bounds = rc1;
    }
    #region overrides
    /// <summary>
    /// Prefers the bounds held by the layout builder and falls back to the base bounds while those
    /// are empty.
    /// </summary>
    protected override ML.FRectangle GetBoundsCore()
    {
      if (_layoutBuilder.Bounds.IsEmpty)
        return base.GetBoundsCore();
      else
        return _layoutBuilder.Bounds;
    }

    /// <summary>
    /// The layout builder decides whether the bounds changed, and only then is the browser
    /// repositioned.
    /// </summary>
    protected override bool SetBoundsCore(ML.FRectangle newBounds, ML.BoundsChanges changes)
    {
      bool res = _layoutBuilder.SetBoundsCore(newBounds, changes);
      if (res)
        SetControlBounds();
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "newBounds:{0}", newBounds.ToString());
      return res;
    }
    #endregion

    #region customized functions

    /// <summary>
    /// Opens the modeless wait box only when no host is awaited; while one is pending, later calls
    /// neither replace the host nor open a second box.
    /// </summary>
    void StartNavigating(string host)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "host = {0}", host);
      if (0 == _navigating_host.Length)
      {
        _navigating_host = host;
        
        Form1 form = Program.MainForm;
        String wait_text = Program.GetString("_WAIT", "Please wait...");
        _wait_msg_box = new MessageBox(form, wait_text, false, true);
        _wait_msg_box.Show(form);
      }
    }
    /// <summary>
    /// Closes the wait box only when the arrived URL's host equals the awaited one; pages from
    /// other hosts leave it open.
    /// </summary>
    void StopNavigating(string url)
    {
      Uri uri = new Uri(url);
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "host = {0}", uri.Host);
      if (uri.Host == _navigating_host && null != _wait_msg_box)
      {
        _wait_msg_box.Close();
        _wait_msg_box.Dispose();
        _wait_msg_box = null;
        _navigating_host = "";
      }
    }

    delegate void DownloadURIsDelegate();

    /// <summary>
    /// Posts data with an extra header into the browser's own frame, using an empty target name.
    /// Unlike the one-argument overload it does not call StartNavigating, so callers such as
    /// GoToPelvatia open the wait box first.
    /// </summary>
    private void Navigate(string url, byte[] post_data, string additional_header)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "start navigate to {0} with data:{1}",
        url, post_data.ToString());
      try
      {
        _web_control_top.Navigate(url, "", post_data, additional_header);
        if (WebBrowserReadyState.Uninitialized == _web_control_top.ReadyState)
          StopNavigating(url); // no browser engine: nothing will load
      }
      catch (System.Exception exc)
      {
        Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), 
          "Navigate({0}) post_data:{1} failed: ", url, post_data.ToString());
        Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), exc);
        Program.ShowResMsgBox("EINTERNET");
      }
    }

    /// <summary>
    /// Navigates by GET. The host is recorded and the wait box opened before navigating, so the
    /// Navigated event can close it. An unparsable URL is caught here, logged and reported with the
    /// internet error message.
    /// </summary>
    private void Navigate(string url)
    {
      Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "start navigate to {0}", url);
      try
      {
        Uri uri = new Uri(url);
        StartNavigating(uri.Host);
        _web_control_top.Navigate(url);
        if (WebBrowserReadyState.Uninitialized == _web_control_top.ReadyState)
          StopNavigating(url); // no browser engine: nothing will load
      }
      catch (System.Exception exc)
      {
        Program.Log_Error(System.Reflection.MethodBase.GetCurrentMethod(), "Navigate({0}) failed: ", url);
        Program.Log_Exception(System.Reflection.MethodBase.GetCurrentMethod(), exc);
        Program.ShowResMsgBox("EINTERNET");
      }
    }

    /// <summary>
    /// Opens the wait box for the PelvatiaServer host, then posts the form fields from PelvaTiaBody
    /// to its MapLoader/index.jsp page.
    /// </summary>
    void GoToPelvatia()
    {
      string url = Program.PelvatiaServer + "MapLoader";
      Uri uri = new Uri(url);
      StartNavigating(uri.Host);
      this.Navigate(url + "/index.jsp?", PelvaTiaBody(), "Content-Type: application/x-www-form-urlencoded\n\r");
    }

    /// <summary>
    /// Required space is the sum of guide file sizes; download size is the sum of archive content
    /// sizes plus the content size of each known package id, for the main item and every
    /// cross-sell. Guide 100, archive 50 and package 30 with a cross-sell of guide 20 and archive
    /// 10 give space 120 and download 90. Then required holds when 120 &lt; FreeQuotaBytes and
    /// optional when 210 &lt; Capacity. It returns true only when both hold; a missing or offline
    /// drive returns false with both flags still true.
    /// </summary>
    bool CheckSpace(out bool required, out bool optional)
    {
      required = true; optional = true;
      
      long required_download = js_connector.buy_parameter._zip_content_size;
      long required_space = js_connector.buy_parameter._filesize;

      foreach (uint pid in js_connector.buy_parameter._package_ids)
      {
        MSAPINET.DownloadItem item = Form1.CurrentDrive.GetDownloadItem(pid);
        if (null != item)
          required_download += (long)item.content_size();
      }

      foreach (var cross_sell in js_connector.buy_parameter._cross_selling)
      {
        required_download += cross_sell._zip_content_size;
        required_space += cross_sell._filesize;

        foreach (uint pid in cross_sell._package_ids)
        {
          MSAPINET.DownloadItem item = Form1.CurrentDrive.GetDownloadItem(pid);
          if (null != item)
            required_download += (long)item.content_size();
        }
      }

      DriveInfo drive = Form1.CurrentDrive;
      if (null != drive && drive.is_online)
      {
        required = required_space < drive.FreeQuotaBytes;
        optional = (required_download + required_space) < (long)drive.Capacity;
        if (required) return optional;
        return false;
      }

      return false;
    }

    #endregion

    /// <summary>
    /// Designer-style setup inside BeginInit/EndInit: a 950 by 496 client rectangle filled with the
    /// "main_background" style is added to the page's elements, and two gradient styles are
    /// registered.
    /// </summary>
    private void InitializeComponent()
    {
      Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(
        System.Drawing.Color.FromArgb(34, 34, 34));
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
      this._client_rect = new Prodige.Drawing.Rectangle();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      //
      // _client_rect
      //
      this._client_rect.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
      this._client_rect.Location = new Prodige.Drawing.Vector(((float)(0)), ((float)(0)));
      this._client_rect.Size = new Prodige.Drawing.FSize(950, 496);
      this._client_rect.Style = "main_background";
      this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._client_rect});
      //
      // PageShop
      //
      this.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Lime);
      stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
      stroke1.Width = 1F;
      linearGradientFill1.Angle = 180F;
      linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(93, 93, 82);
      linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(70, 70, 62);
      linearGradientFill2.Angle = 90F;
      linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(84, 83, 74);
      linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(49, 48, 42);
      this.Styles.Add(new Prodige.Drawing.Styles.Style("top_background_", stroke1, linearGradientFill1, null, null));
      this.Styles.Add(new Prodige.Drawing.Styles.Style("main_background_", null, linearGradientFill2, null, null));
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
    }
  }
}
