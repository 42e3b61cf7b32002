/*
 * Keeps one process-wide preferences object and moves it to and from an XML file in the user's
 * application data folder using XmlSerializer. Load replaces the shared instance with the one read
 * from disk, and Store writes the shared instance back. Both swallow every exception, so a missing
 * or unreadable file leaves the current settings in place.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace LanleFen
{
    public class Prefs
    {
        public Prefs()
        {
        }

        /// <summary>
        /// Starts as a default-constructed object, so Instance has a value even if Load is never
        /// called or fails.
        /// </summary>
        private static Prefs _prefs = new Prefs();
        private static string _prefsFolder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), @"Nokia\Nokia Map Loader" );
        private const string _prefsName = "prefs.xml";

        [XmlAttribute("showstartup")]
		private bool _showstartup = true;

        public bool ShowAtStartup
        {
            get
            {
                return _showstartup;
            }
            set
            {
                _showstartup = value;
            }
        }

		public static Prefs Instance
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

        /// <summary>
        /// Writes only when the preferences folder exists or can be created; otherwise nothing is
        /// written and no error is reported.
        /// </summary>
        public static void Store()
        {
            try
            {
                if ( AppHelpers.CreateFolder( _prefsFolder ) )
                {
                    XmlSerializer s = new XmlSerializer( typeof(Prefs) );
                    TextWriter writer = new StreamWriter( Path.Combine( _prefsFolder, _prefsName ) );
                    s.Serialize( writer, Prefs.Instance );
                    writer.Close();
                }
            }
            catch ( Exception )
            {
                // silent
            }
        }

		/// <summary>
		/// On any failure, such as no file yet or malformed XML, _prefs keeps its previous value,
		/// which is the defaults on a first run.
		/// </summary>
		public static void Load()
		{
			try
			{
				XmlSerializer deserializer = new XmlSerializer( typeof(Prefs) );
    	        using ( TextReader reader = new StreamReader( Path.Combine( _prefsFolder, _prefsName ) ) )
                    _prefs = (Prefs)deserializer.Deserialize( reader );
			}
			catch(Exception)
			{
                // silent
			}
		}
    }
}
