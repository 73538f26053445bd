/*
 * Describes one sync job: two instance names and paths, sync flags, direction, hash use and a
 * filter. Properties marked XmlIgnore hold runtime objects set during a run and are not
 * serialised. PopulateFrom copies the persisted values plus the left and right folders and
 * instances, but not the token, keys, headers, counter or invalidation list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Serialization;
using TorbeRo.Client.Compare;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.Options
{
    [XmlType("SyncSettings")]
    [Serializable]
    public class SyncSettings : ISettings
    {
        public string Name { get; set; }

        /// <summary>
        /// MD5 comparison is on unless turned off.
        /// </summary>
        private bool m_useMD5 = true;
        private CompareDirection m_direction;
        private SyncFilter m_filter;

        [Obsolete("Use the Clone() method instead.")]
        public void PopulateFrom(ISettings sheep)
        {
            // Throws InvalidCastException when the source is not a SyncSettings.
            var sync = (SyncSettings) sheep;
            
            Name = sync.Name;
            Instance1 = sync.Instance1;
            Instance2 = sync.Instance2;
            Path1 = sync.Path1;
            Path2 = sync.Path2;
            QuickSync = sync.QuickSync;
            IncludeSubfolders = sync.IncludeSubfolders;
            DeleteOnTarget = sync.DeleteOnTarget;
            Direction = sync.Direction;
            FolderLeft = sync.FolderLeft;
            FolderRight = sync.FolderRight;
            InstanceLeft = sync.InstanceLeft;
            InstanceRight = sync.InstanceRight;
            UseMD5 = sync.UseMD5;
            // The filter is cloned, not shared; reading sync.Filter never gives null because its
            // getter creates one.
            Filter = sync.Filter.Clone();
            InvalidateCloudFront = sync.InvalidateCloudFront;
        }

    

        public string Instance1 { get; set; }
        

        public string Path1 { get; set; }
      
        public string Instance2 { get; set; }
    
        public string Path2 { get; set; }
      
        public bool QuickSync { get; set; }
      
        public bool IncludeSubfolders { get; set; }
      
        public bool DeleteOnTarget { get; set; }

        public bool UseMD5
        {
            get { return m_useMD5; }
            set { m_useMD5 = value; }
        }

        public SyncFilter Filter
        {
            get
            {
                // Created on first read, so assigning null just makes the next read return a new
                // empty filter.
                return m_filter ?? (m_filter = new SyncFilter());
            }
            set
            {
                m_filter = value; 
            }
        }

        public CompareDirection Direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }

        public bool InvalidateCloudFront { get; set; }

        [XmlIgnore]
        public StorageFolder FolderLeft { get; set; }
        
        [XmlIgnore]
        public StorageFolder FolderRight { get; set; }
        
        [XmlIgnore]
        public StorageProviderBase InstanceLeft { get; set; }
        
        [XmlIgnore]
        public StorageProviderBase InstanceRight { get; set; }
      
        [XmlIgnore]
        public CancelToken StreamSync { get; set; }
      
        [XmlIgnore]
        public StringCollection Keys { get; set; }
      
        [XmlIgnore]
        public HeaderSet Headers { get; set; }
       
        [XmlIgnore]
        public PendingCounter Locker { get; set; }
      
        [XmlIgnore]
        public List<ICloudObject> ObjectsToInvalidate { get; set; }
    }

    /// <summary>
    /// Plain list of sync jobs.
    /// </summary>
    public class SyncSettingsCollection : List<SyncSettings>
    {
        
    }
}
