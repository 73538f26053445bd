/*
 * Holds ConfigEntry objects keyed by their Key, and exposes four of them through properties that
 * look up fixed resource keys for customer, account, project and group. An index comes either from
 * ReadIndex, which parses a group list reply, or from CreateDefault, which builds one entry per
 * group type from its key alone; both wrap the entries in a ReadOnlyList indexed by
 * ConfigEntry.Key.
 */
using System.Collections.Generic;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using System.Xml;
using System.IO;
using TorbeRo.NirvanixClient.Properties;

  public class ItemIndex  
  {
        /// <summary>
        /// Filled once by ReadIndex or CreateDefault; the private constructor leaves it null until
        /// then.
        /// </summary>
        private ReadOnlyList<ConfigEntry, string> m_supportedStorage;
        public ConfigEntry FirstEntry
        {
            get
            {
                return m_supportedStorage[Resources.GroupType_Customer];
            }
        }
        public ConfigEntry SecondEntry
        {
            get
            {
                return m_supportedStorage[Resources.GroupType_Account];
            }
        }
        public ConfigEntry ThirdEntry
        {
            get
            {
                return m_supportedStorage[Resources.GroupType_Project];
            }
        }
        public ConfigEntry FourthEntry
        {
            get
            {
                return m_supportedStorage[Resources.GroupType_Group];
            }
        }
        private ItemIndex()
        {
        }

        /// <summary>
        /// Parses each group list entry element with ConfigEntry.Parse and returns when the closing
        /// group list element is read; if the reader ends first, throws with
        /// strUnbalancedGroupList.
        /// </summary>
        public static ItemIndex ReadIndex(XmlReader xr)
        {
            string fieldValue = null;
            string strError = null;
            Dictionary<string, ConfigEntry> dict = new Dictionary<string, ConfigEntry>();
            
            
            while (xr.Read())
            {
                XmlReaderHelper.ThrowIfContains(xr, Resources.xnException, ref fieldValue);
                XmlReaderHelper.ThrowIfContains(xr, Resources.xnError, ref strError);
              
                ConfigEntry entry = null;
                if (xr.NodeType == XmlNodeType.Element && xr.Name == Resources.xnGroupListEntry)
                {
                    entry = ConfigEntry.Parse(xr);
                    // Dictionary.Add throws ArgumentException when two entries share a Key, so
                    // duplicate groups in the reply abort the parse.
                    dict.Add(entry.Key, entry);
                }
                if (xr.NodeType == XmlNodeType.EndElement)
                {

                    if (xr.Name == Resources.xnGroupListResult)
                    {
                        // A stored error text is thrown only at the closing element, after all
                        // entries were read.
                        if (strError != null)
                        {
                            throw ClientLibException.Create(strError);
                        }
                        ItemIndex index = new ItemIndex();
                        index.m_supportedStorage = new ReadOnlyList<ConfigEntry, string>(dict.Values, delegate(ConfigEntry match) { return match.Key; });
                        return index;
                    }
                }
            }
           throw ClientLibException.Create(Resources.strUnbalancedGroupList);
        }
      
     
      
        /// <summary>
        /// Each property of the result finds its entry, since the four keys used here are the same
        /// ones the properties look up.
        /// </summary>
        public static ItemIndex CreateDefault()
        {
            string[] groups = new string[]
                                {Resources.GroupType_Customer, 
                                    Resources.GroupType_Account, 
                                    Resources.GroupType_Project, 
                                    Resources.GroupType_Group};
            Dictionary<string, ConfigEntry> dict = new Dictionary<string, ConfigEntry>();
            foreach (string type in groups)
            {
                dict.Add(type, ConfigEntry.FromKey(type));
            }
            ItemIndex list = new ItemIndex();
            list.m_supportedStorage = new ReadOnlyList<ConfigEntry, string>(dict.Values, delegate(ConfigEntry match) { return match.Key; });
            return list;
        }
  }
