using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.Options
{
    /// <summary>
    /// Root object of the accounts settings file: the storage accounts and the proxy settings.
    /// </summary>
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class Accounts
    {
        private SettingsCollection m_settings = new SettingsCollection();
        public SettingsCollection SettingsCollection
        {
            get { return m_settings; }
            // A null assignment is replaced with an empty collection, so readers never see null.
            set { m_settings = value ?? new SettingsCollection(); }
        }

        private ProxySettings m_proxySettings = new ProxySettings();
        public ProxySettings ProxySettings
        {
            get { return m_proxySettings; }
            // As above, null becomes a default ProxySettings.
            set { m_proxySettings = value ?? new ProxySettings(); }
        }

        /// <summary>
        /// Same recovery as MappedDrives.Load: a bad file is moved to a timestamped .bak and
        /// defaults are returned.
        /// </summary>
        public static Accounts Load(string fileName)
        {
            Logger.a(string.Format("Load accounts settings from: '{0}'", fileName));
            try
            {
                // The lock is held across the existence check and the read, and finally releases
                // it on every path.
                PathLock.Acquire(fileName);
                // A missing file is not an error. It falls through to the defaults without making
                // a backup.
                if (File.Exists(fileName))
                {
                    using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return (Accounts)new XmlSerializer(typeof(Accounts)).Deserialize(fileStream);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.b("Failed to read accounts settings", ex);
                try
                {
                    // The backup name is the file name, a dot, the local time as 14 digits
                    // (yyyyMMddHHmmss), and ".bak". A second failure within the same second makes
                    // File.Move throw, and that exception is only logged.
                    string backupfileName = String.Format("{0}.{1:yyyyMMddHHmmss}.bak", fileName, DateTime.Now);
                    if (File.Exists(fileName))
                    {
                        File.Move(fileName, backupfileName);
                        Logger.b("Bad settings file moved to {0}", backupfileName);
                    }
                }
                catch (Exception ex2)
                {
                    Logger.b("Failed to back up accounts settings file", ex2);
                }
            }
            finally
            {
                PathLock.Release(fileName);
            }

            // A missing or unreadable file both end here, so Load never returns null.
            return new Accounts();
        }

        public static void Save(Accounts target, string fileName)
        {
            Logger.a(string.Format("Save accounts settings to: '{0}'", fileName));
            try
            {
                PathLock.Acquire(fileName);
                string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
                if (!Directory.Exists(folder))
                {
                    // The directory is created first, because FileMode.Create does not create
                    // missing folders.
                    Directory.CreateDirectory(folder);
                }
                using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    new XmlSerializer(typeof(Accounts)).Serialize(fileStream, target);
                }
            }
            catch (Exception ex)
            {
                // Save failures are only logged, and the caller is not told.
                Logger.b("Failed to save accounts settings", ex);
            }
            finally
            {
                PathLock.Release(fileName);
            }
        }
    }
}
