/*
 * Keeps a list of ServerRecord entries and returns the first whose named attribute equals a value,
 * ignoring case.
 */
using System; 
using System.Collections.Generic; 
namespace MSAPINET{
    public class PackageData{
        public PackageData()
        {
            m_package_data = new List<ServerRecord>();
        }
        public ServerRecord Find(String key, String value)
        {
            foreach(ServerRecord record in m_package_data)
            {
                if(record.get_attribute(key).ToLower() == value.ToLower())
                {
                    return record;
                }
            }
            // Null means no record matched, including when the list is empty.
            return null;
        }
        public List<ServerRecord> get_list()
        {
            // Hands out the live list, which is the same one Find searches.
            return m_package_data;
        }

        private List<ServerRecord> m_package_data;
    }
}
