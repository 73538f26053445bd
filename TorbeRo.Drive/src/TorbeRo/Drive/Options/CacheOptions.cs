using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TorbeRo.Drive.Options
{
    /// <summary>
    /// The drives' cache settings in the drives settings file: where cached file content is kept
    /// and how long a cached folder listing stays valid (written in milliseconds).
    /// </summary>
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class CacheOptions : CacheSettings
    {
        /// <summary>
        /// The folder cached content goes to when the settings name none.
        /// </summary>
        public static readonly string DefaultFileCacheDirectory = Path.GetTempPath();

        private static readonly TimeSpan DefaultFolderCacheExpirationTime = TimeSpan.FromMinutes(10d);

        private string m_fileCacheDirectory = string.Empty;
        public string FileCacheDirectory
        {
            get { return m_fileCacheDirectory; }
            set { m_fileCacheDirectory = value ?? string.Empty; }
        }

        private TimeSpan m_folderCacheExpirationTime = DefaultFolderCacheExpirationTime;
        [XmlIgnore]
        public TimeSpan FolderCacheExpirationTime
        {
            get { return m_folderCacheExpirationTime; }
            set { m_folderCacheExpirationTime = value; }
        }

        /// <summary>
        /// The serialized form of FolderCacheExpirationTime. A value that is no number leaves the
        /// time as it was.
        /// </summary>
        public string FolderCacheExpirationTimeMilliseconds
        {
            get { return FolderCacheExpirationTime.TotalMilliseconds.ToString(CultureInfo.InvariantCulture); }
            set
            {
                double milliseconds;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out milliseconds))
                {
                    FolderCacheExpirationTime = TimeSpan.FromMilliseconds(milliseconds);
                }
            }
        }
    }
}
