/*
 * Keeps one process-wide preferences object that Load replaces from an XML file and Store writes
 * back, both through XmlSerializer over the Prefs type. Load swaps in a new object rather than
 * updating the old one, so callers should fetch Instance after Load.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace MapLoader20
{
    public sealed class Prefs
    {
        [XmlAttribute("showstartup")]
        private bool _showstartup = true;
        [XmlAttribute("massstoragemode")]
        public int _massstoragemode = -1;
        private const string _prefsName = "prefs.xml";
        private static Prefs _prefs = new Prefs();
        private static string _prefsFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Nokia\\Nokia Map Loader");

        public bool ShowAtStartup
        {
            get { return _showstartup; }
            set { _showstartup = value; }
        }

        public bool MassStorageMode
        {
            get { return (1 == _massstoragemode); }
        }
        static public Prefs Instance
        {
            get
            {
                return _prefs;
            }
            set
            {
                _prefs = value;
            }
        }

        static public void Store()
        {
            try
            {
                // Nothing is written unless AppHelpers.CreateFolder reports the folder as usable.
                if (AppHelpers.CreateFolder(_prefsFolder))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(Prefs));
                    using (TextWriter tw = new StreamWriter(Path.Combine(_prefsFolder, _prefsName)))
                        xs.Serialize(tw, Instance);
                }
            }
            catch
            {
            } 
        }
        static public void Load()
        {
            // Any failure, such as the file not existing yet, is caught and ignored, which leaves
            // the current Instance unchanged.
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(Prefs));
                using (TextReader tr = new StreamReader(Path.Combine(_prefsFolder, _prefsName)))
                    _prefs = (Prefs)xs.Deserialize(tr);
            }
            catch
            {

            }
        }
    }
}
