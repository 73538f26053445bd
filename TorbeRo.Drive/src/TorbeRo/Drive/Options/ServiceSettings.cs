/*
 * Settings for the service's channel, kept in an XML file: a channel name that defaults to "ipc"
 * and a port that defaults to 0. Load and Save each hold PathLock for the file name and release it
 * in finally. Load returns the parsed settings. When the file is missing or cannot be read, Load
 * returns a fresh default object instead, first renaming a file that cannot be read aside as a
 * backup. Save creates the folder when needed, overwrites the file and logs failures instead of
 * throwing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Drive.Options
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ServiceSettings
    {
        private string m_channel = "ipc";
        public string Channel
        {
            get { return m_channel; }
            set { m_channel = value; }
        }

        /// <summary>
        /// An auto-property with no initializer, so it stays 0 unless the file or a caller sets it.
        /// </summary>
        public int Port { get; set; }

        public static ServiceSettings Load(string fileName)
        {
            Logger.a(string.Format("Load service settings from: '{0}'", fileName));
            try
            {
                // The catch block, including the backup rename, runs before finally, so the lock
                // covers that rename too.
                PathLock.Acquire(fileName);
                var file = new FileInfo(fileName);
                if (file.Exists)
                {
                    using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var deserializer = new XmlSerializer(typeof(ServiceSettings));
                        var result = (ServiceSettings)deserializer.Deserialize(fileStream);
                        // The finally block still runs before this value reaches the caller.
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.b("Failed to read service settings", ex);
                //create backup copy if file exists
                try
                {
                    // Example of the name pattern: the original file name, a dot, fourteen digits
                    // of local time from year to second, then .bak.
                    string backupfileName = String.Format("{0}.{1:yyyyMMddHHmmss}.bak", fileName, DateTime.Now);
                    var file = new FileInfo(fileName);
                    if (file.Exists)
                    {
                        file.MoveTo(backupfileName);
                        Logger.b("Bad settings file moved to {0}", backupfileName);
                    }
                }
                catch (Exception ex2)
                {
                    Logger.b("Filed to create service settings file", ex2);
                }
            }
            finally
            {
                PathLock.Release(fileName);
            }

            // A missing file or any failure in the steps above ends here with default settings.
            return new ServiceSettings();
        }

        public static void Save(ServiceSettings target, string fileName)
        {
            Logger.a(string.Format("Save service settings to: '{0}'", fileName));
            try
            {
                PathLock.Acquire(fileName);
                // The file's folder is made when it is missing; the platform's separator splits the
                // path.
                var path = new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                if (!path.Exists)
                {
                    path.Create();
                }
                // FileMode.Create replaces existing contents, and FileShare.Read lets readers open
                // the file during the write.
                using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    var serializer = new XmlSerializer(typeof(ServiceSettings));
                    serializer.Serialize(fileStream, target);
                }
            }
            catch (Exception ex)
            {
                Logger.b("Failed to save service settings", ex);
            }
            finally
            {
                PathLock.Release(fileName);
            }
        }
    }
}
