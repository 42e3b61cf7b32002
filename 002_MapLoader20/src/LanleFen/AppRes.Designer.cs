namespace LanleFen {
    /// <summary>
    ///   Přesně typovaný prostředek řetězců atd.
    /// </summary>
    // Tato třída byla vygenerována automaticky s pomocí třídy StronglyTypedResourceBuilder
    // generátoru třídy prostřednictvím nástroje, například ResGen nebo Visual Studio.
    // Chcete-li přidat nebo odstranit člena, upravte soubor .ResX a potom spusťte nástroj ResGen
    // znovu nebo přestavte projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppRes() {
        }
        
        /// <summary>
        ///   Vrací v mezipaměti uloženou instanci třídy ResourceManager používanou touto třídou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanleFen.AppRes", typeof(AppRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Přepíše aktuální vlastnost CurrentUICulture aktuálního
        ///   vláknového prostředku vyhledáváním mapování prostředku pomocí této třídy silného typu.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ALREADYCONTAINED {
            get {
                return ResourceManager.GetString("ALREADYCONTAINED", resourceCulture);
            }
        }
        
        internal static string APPTITLE {
            get {
                return ResourceManager.GetString("APPTITLE", resourceCulture);
            }
        }
        
        internal static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }
        
        internal static string CANCELDOWNLOADQUESTION {
            get {
                return ResourceManager.GetString("CANCELDOWNLOADQUESTION", resourceCulture);
            }
        }
        
        internal static string CHOOSEDRIVE {
            get {
                return ResourceManager.GetString("CHOOSEDRIVE", resourceCulture);
            }
        }
        
        internal static string CHOOSEDRIVENODRIVE {
            get {
                return ResourceManager.GetString("CHOOSEDRIVENODRIVE", resourceCulture);
            }
        }
        
        internal static string CHOOSEDRIVENOTE {
            get {
                return ResourceManager.GetString("CHOOSEDRIVENOTE", resourceCulture);
            }
        }
        
        internal static string CLEARMAPS {
            get {
                return ResourceManager.GetString("CLEARMAPS", resourceCulture);
            }
        }
        
        internal static string COPYINGTOMMC {
            get {
                return ResourceManager.GetString("COPYINGTOMMC", resourceCulture);
            }
        }
        
        internal static string COPYRIGHT {
            get {
                return ResourceManager.GetString("COPYRIGHT", resourceCulture);
            }
        }
        
        internal static string DELETEMAPSQUESTION {
            get {
                return ResourceManager.GetString("DELETEMAPSQUESTION", resourceCulture);
            }
        }
        
        internal static string DELETINGMAPS {
            get {
                return ResourceManager.GetString("DELETINGMAPS", resourceCulture);
            }
        }
        
        internal static string DISKFULL {
            get {
                return ResourceManager.GetString("DISKFULL", resourceCulture);
            }
        }
        
        internal static string DISKLABEL {
            get {
                return ResourceManager.GetString("DISKLABEL", resourceCulture);
            }
        }
        
        internal static string DISKMAPSSPACE {
            get {
                return ResourceManager.GetString("DISKMAPSSPACE", resourceCulture);
            }
        }
        
        internal static string DISKSIZE {
            get {
                return ResourceManager.GetString("DISKSIZE", resourceCulture);
            }
        }
        
        internal static string DISKWRITEPROTECTED {
            get {
                return ResourceManager.GetString("DISKWRITEPROTECTED", resourceCulture);
            }
        }
        
        internal static string DONOTSHOWAGAIN {
            get {
                return ResourceManager.GetString("DONOTSHOWAGAIN", resourceCulture);
            }
        }
        
        internal static string DOWNLOADBEINGCANCELLED {
            get {
                return ResourceManager.GetString("DOWNLOADBEINGCANCELLED", resourceCulture);
            }
        }
        
        internal static string DOWNLOADCANCELLED {
            get {
                return ResourceManager.GetString("DOWNLOADCANCELLED", resourceCulture);
            }
        }
        
        internal static string DOWNLOADFILECORRUPT {
            get {
                return ResourceManager.GetString("DOWNLOADFILECORRUPT", resourceCulture);
            }
        }
        
        internal static string DOWNLOADING {
            get {
                return ResourceManager.GetString("DOWNLOADING", resourceCulture);
            }
        }
        
        internal static string DOWNLOADINGLBL {
            get {
                return ResourceManager.GetString("DOWNLOADINGLBL", resourceCulture);
            }
        }
        
        internal static string DOWNLOADINTERNETERROR {
            get {
                return ResourceManager.GetString("DOWNLOADINTERNETERROR", resourceCulture);
            }
        }
        
        internal static string DOWNLOADMAPS {
            get {
                return ResourceManager.GetString("DOWNLOADMAPS", resourceCulture);
            }
        }
        
        internal static string DOWNLOADMMCERROR {
            get {
                return ResourceManager.GetString("DOWNLOADMMCERROR", resourceCulture);
            }
        }
        
        internal static string DOWNLOADPROGRESSLBL {
            get {
                return ResourceManager.GetString("DOWNLOADPROGRESSLBL", resourceCulture);
            }
        }
        
        internal static string DOWNLOADSIZELBL {
            get {
                return ResourceManager.GetString("DOWNLOADSIZELBL", resourceCulture);
            }
        }
        
        internal static string DOWNLOADSUCCESS {
            get {
                return ResourceManager.GetString("DOWNLOADSUCCESS", resourceCulture);
            }
        }
        
        internal static string EINTERNET {
            get {
                return ResourceManager.GetString("EINTERNET", resourceCulture);
            }
        }
        
        internal static string EMAPDUPLICATE {
            get {
                return ResourceManager.GetString("EMAPDUPLICATE", resourceCulture);
            }
        }
        
        internal static string EMMC {
            get {
                return ResourceManager.GetString("EMMC", resourceCulture);
            }
        }
        
        internal static string EMMCSTARTUP {
            get {
                return ResourceManager.GetString("EMMCSTARTUP", resourceCulture);
            }
        }
        
        internal static string ENOMAPSSELECTED {
            get {
                return ResourceManager.GetString("ENOMAPSSELECTED", resourceCulture);
            }
        }
        
        internal static string ENOTENOUGHSPACE {
            get {
                return ResourceManager.GetString("ENOTENOUGHSPACE", resourceCulture);
            }
        }
        
        internal static string EUNKNOWN {
            get {
                return ResourceManager.GetString("EUNKNOWN", resourceCulture);
            }
        }
        
        internal static string HELP {
            get {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }
        
        internal static string HOURS {
            get {
                return ResourceManager.GetString("HOURS", resourceCulture);
            }
        }
        
        internal static string IEDENIED {
            get {
                return ResourceManager.GetString("IEDENIED", resourceCulture);
            }
        }
        
        internal static string IEOFFLINE {
            get {
                return ResourceManager.GetString("IEOFFLINE", resourceCulture);
            }
        }
        
        internal static string LANGCODE {
            get {
                return ResourceManager.GetString("LANGCODE", resourceCulture);
            }
        }
        
        internal static string MAPDATAUPDATE {
            get {
                return ResourceManager.GetString("MAPDATAUPDATE", resourceCulture);
            }
        }
        
        internal static string MAPSDELETED {
            get {
                return ResourceManager.GetString("MAPSDELETED", resourceCulture);
            }
        }
        
        internal static string MB {
            get {
                return ResourceManager.GetString("MB", resourceCulture);
            }
        }
        
        internal static string MEMCARDSTATUS {
            get {
                return ResourceManager.GetString("MEMCARDSTATUS", resourceCulture);
            }
        }
        
        internal static string MINUTES {
            get {
                return ResourceManager.GetString("MINUTES", resourceCulture);
            }
        }
        
        internal static string MLFont_Bold {
            get {
                return ResourceManager.GetString("MLFont_Bold", resourceCulture);
            }
        }
        
        internal static string MLFont_Light {
            get {
                return ResourceManager.GetString("MLFont_Light", resourceCulture);
            }
        }
        
        internal static string NEWVERSIONINFO {
            get {
                return ResourceManager.GetString("NEWVERSIONINFO", resourceCulture);
            }
        }
        
        internal static string OS {
            get {
                return ResourceManager.GetString("OS", resourceCulture);
            }
        }
        
        internal static string PREPARING {
            get {
                return ResourceManager.GetString("PREPARING", resourceCulture);
            }
        }
        
        internal static string REMAININGDOWNLOADTIME {
            get {
                return ResourceManager.GetString("REMAININGDOWNLOADTIME", resourceCulture);
            }
        }
        
        internal static string RESTART {
            get {
                return ResourceManager.GetString("RESTART", resourceCulture);
            }
        }
        
        internal static string RIGHTTOLEFT {
            get {
                return ResourceManager.GetString("RIGHTTOLEFT", resourceCulture);
            }
        }
        
        internal static string SAVINGPROGRESSLBL {
            get {
                return ResourceManager.GetString("SAVINGPROGRESSLBL", resourceCulture);
            }
        }
        
        internal static string SECONDS {
            get {
                return ResourceManager.GetString("SECONDS", resourceCulture);
            }
        }
        
        internal static string SELECTEDMAPS {
            get {
                return ResourceManager.GetString("SELECTEDMAPS", resourceCulture);
            }
        }
        
        internal static string UPDATEQUESTION {
            get {
                return ResourceManager.GetString("UPDATEQUESTION", resourceCulture);
            }
        }
        
        internal static string UPDATINGMMC {
            get {
                return ResourceManager.GetString("UPDATINGMMC", resourceCulture);
            }
        }
        
        internal static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }
        
        internal static string VERSIONERROR {
            get {
                return ResourceManager.GetString("VERSIONERROR", resourceCulture);
            }
        }
        
        internal static string VERSIONLABEL {
            get {
                return ResourceManager.GetString("VERSIONLABEL", resourceCulture);
            }
        }
    }
}
