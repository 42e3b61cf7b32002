/*
 * Turns maps service catalogue records into objects. ServerRecord wraps one record's attribute
 * dictionary, and URLInfo copies its text and size fields. DownloadItem adds the record's id and
 * parent and a child list, which MSAPI.download_catalog fills to build a tree. VersionInfo copies
 * a native version struct, and ML_Message carries one progress report.
 */
using System;
using System.Collections.Generic;

namespace MSAPINET{
    public class URLInfo{
        public string m_name = "", m_url = "", m_type = "", m_version = "", m_desc = "";
        public ulong m_size, m_content_size;

        /// <summary>
        /// A missing attribute becomes "" through get_attribute. A size that is missing or not a
        /// number leaves 0, because ulong.TryParse writes 0 on failure.
        /// </summary>
        internal void Set(ServerRecord rec)
        {
            m_name = rec.get_attribute("name");
            m_url = rec.get_attribute("url");
            m_type = rec.get_attribute("type");
            m_version = rec.get_attribute("version");
            m_desc = rec.get_attribute("description");
            ulong.TryParse(rec.get_attribute("size"), out m_size);
            ulong.TryParse(rec.get_attribute("contentsize"), out m_content_size);
        }
    }

    public class ServerRecord{
        readonly Dictionary<string, string> attributes;
        internal ServerRecord(Dictionary<string, string> attributes)
        {
            this.attributes = attributes;
        }
        internal uint id
        {
            get { return MapsService.Catalogue.U(attributes, "id"); }
        }
        internal uint parent
        {
            get { return MapsService.Catalogue.U(attributes, "parent"); }
        }

        public string get_attribute(string name)
        {
            string v;
            // Giving "" rather than null lets callers such as GetUpdatePackage call ToLower on the
            // result without a null check.
            return attributes.TryGetValue(name, out v) ? v : "";
        }
    }

    public class DownloadItem{
        public enum ItemType{
            ITEM_INSTALLER, ITEM_MAP, ITEM_VOICE
        }

        readonly URLInfo info;
        readonly uint m_id, m_parent;
        /// <summary>
        /// Filled only by MSAPI.download_catalog; items built in get_download_size keep it empty.
        /// </summary>
        readonly List<DownloadItem> children = new List<DownloadItem>();

        /// <summary>
        /// Items made this way have id and parent 0.
        /// </summary>
        public DownloadItem(URLInfo info)
        {
            this.info = info;
        }
        internal DownloadItem(ServerRecord rec) : this(new URLInfo())
        {
            info.Set(rec);
            m_id = rec.id;
            m_parent = rec.parent;
        }

        public uint id()
        {
            return m_id;
        }
        public uint parent_id()
        {
            return m_parent;
        }
        public string title()
        {
            return info.m_name;
        }
        /// <summary>
        /// Returns the live list, not a copy; download_catalog attaches children by adding to it.
        /// </summary>
        public List<DownloadItem> sub_items()
        {
            return children;
        }
        public ulong download_size()
        {
            return info.m_size;
        }
        public ulong content_size()
        {
            return info.m_content_size;
        }

        public ItemType type()
        {
            // The match ignores case, so "Region", "AREA" and "area" all give ITEM_MAP. Any other
            // type, including "update" or "", counts as an installer.
            switch (info.m_type.ToLower())
            {
                case "area":
                case "region":
                    return ItemType.ITEM_MAP;
                case "voice":
                    return ItemType.ITEM_VOICE;
            }
            return ItemType.ITEM_INSTALLER;
        }
    }

    public class VersionInfo{
        public uint major, minor, feature, build;
        /// <summary>
        /// The four numbers are copied, so the object does not depend on the pointer after
        /// construction.
        /// </summary>
        public unsafe VersionInfo(MapsService.VersionInfo* v)
        {
            major = v->major;
            minor = v->minor;
            feature = v->feature;
            build = v->build;
        }
        public override string ToString()
        {
            return major + "." + minor + "." + feature + "." + build;
        }
    }

    public class ML_Message{
        public enum ProgressType{
            /// <summary>
            /// MSAPI casts MapsService.Step to this enum by number, so the order of these values
            /// has to match Step's.
            /// </summary>
            PST_PACKAGE_STARTED, PST_ITEM_STARTED, PST_CONTENT_PROGRESS, PST_ITEM_FINISHED, PST_PACKAGE_FINISHED
        }

        public MSAPI.Result m_result;
        public ProgressType m_progress_type;
        public ulong m_bytes_1, m_bytes_2;
        public double m_percent_1, m_percent_2;
        public uint m_id;
    }
}
