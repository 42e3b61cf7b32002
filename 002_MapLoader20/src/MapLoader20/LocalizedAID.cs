/*
 * Finds the display name of an lmaid in per-language XML lists from the content server, caching
 * each parsed list in one shared instance. The public GetLocalizedName tries the requested version
 * first, then the other versions of its family, and logs and returns null if none yields a name.
 * Lookups hit the cache by language, version and feature and download only on a miss, after
 * DownloadXML turns the feature into the server folder name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;

namespace MapLoader20
{
    public sealed class LocalizedAID
    {
        /// <summary>
        /// Returns null for an unknown key instead of throwing, and ignores an add for a key
        /// already present, so the first cached document wins.
        /// </summary>
        private class XMLDocMap : Dictionary<string, System.Xml.XmlDocument>
        {

            public System.Xml.XmlDocument GetXmlDocument(string key) {
                if (!this.ContainsKey(key)) {
                    return null;
                }
                return this[key];
            }

            public void AddXMLDocument(System.Xml.XmlDocument doc, string key) {
                if (this.ContainsKey(key)) {
                    return;
                }
                this.Add(key, doc);
            }
        }

        /// <summary>
        /// Created once by the static initializer; every public call shares this instance and its
        /// cache.
        /// </summary>
        private static readonly LocalizedAID instance = new LocalizedAID();

        /// <summary>
        /// Fallback families; the other versions are retried in array order, skipping the one
        /// already tried.
        /// </summary>
        private static readonly string[] version_list = new string[] { "v1.0", "v1.2", "v2.0" };
        private static readonly string[] version_list_s40 = new string[] { "v1.0_S40", "v1.2_S40", "v1.2_S40b" };

        private XMLDocMap xml_map = null;



        private LocalizedAID() {
            xml_map = new XMLDocMap();
        }

        private static LocalizedAID Instance {
            get {
                return instance;
            }
        }


        public static String GetLocalizedName(string lmaid, string language_id, string version, string feature) {
            LocalizedAID inst = Instance;
            string result = inst._GetLocalizedName(lmaid, language_id, version, feature);
            if (result != null) {
                return result;
            }

            // Any version containing s40, in any case, picks the S40 family, so v1.2_S40 retries
            // v1.0_S40, then v1.2_S40b.
            string[] ver_list = version.ToLower().Contains("s40") ? version_list_s40 : version_list;

            // try all the other versions
            foreach (string v in ver_list) {
                if (v != version) {
                    result = inst._GetLocalizedName(lmaid, language_id, v, feature);
                    if (result != null) { return result; }
                }
            }
            Program.Log_Error(MethodBase.GetCurrentMethod(), "lmaid {0} lang:{1} feature:{2} not found in all versions", lmaid, language_id, feature);

            return result;
        }


           
        private string _GetLocalizedName(string lmaid, string language_id, string version, string feature) {
            // The key is plain concatenation, e.g. en + v2.0 + guide gives env2.0guide; failed
            // downloads are not cached, so they are retried on the next call.
            string xmlDocMapKey = language_id + version + feature;
            System.Xml.XmlDocument doc = xml_map.GetXmlDocument(xmlDocMapKey);
            
            if (doc != null) {
                return GetLocalizedName(doc, lmaid);
            }

            doc = DownloadXML(lmaid, language_id, version, feature);
            if (doc == null) {
                Program.Log_Error(MethodBase.GetCurrentMethod(), "XML of {0} - {1} - {2} (lmaid={3}) not found", language_id, version, feature, lmaid);
                return null;
            }

            xml_map.AddXMLDocument(doc, xmlDocMapKey);

            return GetLocalizedName(doc, lmaid);
        }


        /// <summary>
        /// Scans lmaid elements for an exact text match and returns the first sibling element named
        /// name; a match without one is logged and the scan goes on to later lmaid elements.
        /// </summary>
        private string GetLocalizedName(System.Xml.XmlDocument doc, string lmaid) {
            XmlNodeList nodes = doc.GetElementsByTagName("lmaid");
            foreach (XmlNode node in nodes) {
                if (node.InnerText == lmaid) {
                    XmlNodeList names = node.ParentNode.ChildNodes;
                    foreach (XmlNode n in names) {
                        if (n.Name == "name") {
                            return n.InnerText;
                        }
                    }

                    Program.Log_Error(MethodBase.GetCurrentMethod(), "name tag of lmaid {0} not found in {1}", lmaid,
                        doc.Name);
                }
            }
            return null;
        }

        
        private XmlDocument DownloadXML(string lmaid, string language_id, string version, string feature) {
            string f_name = feature;
            // guide in any case maps to guides, and drivewalk maps to Drive except for version
            // v2.0; other features keep their own spelling. E.g. en, v1.2, drivewalk yields
            // en/v1.2/Drive/list.xml, appended directly to ContentServer.
            switch (feature.ToLower()) {
                case "guide":
                    f_name = "guides";
                    break;

                case "drivewalk":
                    if (version != "v2.0") {
                        f_name = "Drive";
                    }
                    break;
            }

            string server_file_name = language_id + "/" + version + "/" + f_name + "/list.xml";
            string url = Program.ContentServer;
            url += server_file_name;

            return GetXMLFile(url);
        }

                

        /// <summary>
        /// Returns null when the download fails, the body is empty or the XML cannot be parsed.
        /// </summary>
        private XmlDocument GetXMLFile(string url) {
            XmlDocument doc = null;
            string s = "";
            if (!AppHelpers.DownloadFile(url, "application/xml", null, ref s)) {
                return null;
            }

            if (s.Length > 0) {
                try {
                    doc = new XmlDocument();
                    // A null resolver stops the parser from fetching external DTDs or entities
                    // referenced by the downloaded text.
                    doc.XmlResolver = null;
                    doc.LoadXml(s);
                }
                catch (Exception e) {
                    Program.Log_Exception(MethodBase.GetCurrentMethod(), e);
                    doc = null;
                }
            }

            return doc;
        }
    }
}
