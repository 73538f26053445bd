/*
 * Root settings document for the mapped drive list, the cache options (written as the Cache
 * element) and the logging settings, with static Load and Save against an XML file. Both methods
 * hold PathLock for the file name during the operation and release it in finally. Load returns the
 * parsed document, or a new default one when the file is missing or cannot be read. A file that
 * cannot be read is first renamed aside as a backup, so the next load finds no file. Save creates
 * the folder if needed, overwrites the file and only logs failures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.Options
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class MappedDrives
    {
        private List<MappedDriveSettings> m_mappedDrives = new List<MappedDriveSettings>();
        public List<MappedDriveSettings> MappedDriveCollection
        {
            get { return m_mappedDrives; }
            set { m_mappedDrives = value; }
        }

        private CacheOptions m_cacheOptions = new CacheOptions();
        [XmlElement("Cache")]
        public CacheOptions CacheOptions
        {
            get { return m_cacheOptions; }
            set { m_cacheOptions = value; }
        }

        /// <summary>
        /// A public field, so it is serialized like the properties; a document without it keeps
        /// this default instance.
        /// </summary>
        public LogSettings Logging = new LogSettings();

        public static MappedDrives Load(string fileName)
        {
            Logger.a(string.Format("Load mapped drives settings from: '{0}'", fileName));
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
                        var deserializer = new XmlSerializer(typeof(MappedDrives));
                        var result = (MappedDrives)deserializer.Deserialize(fileStream);
                        // Returning here still runs the finally block, which releases the lock,
                        // before the caller receives the result.
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.b("Failed to read mapped drives settings", ex);
                //create backup copy if file exists
                try
                {
                    // The backup name is the full file name plus a local timestamp from year down
                    // to second and .bak, so failures in different seconds get different names.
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
                    Logger.b("Filed to create mapped drives settings file", ex2);
                }
            }
            finally
            {
                PathLock.Release(fileName);
            }

            // Reached when the file is missing or any step failed, so the caller still gets a
            // usable object.
            return new MappedDrives();
        }

        public static void Save(MappedDrives target, string fileName)
        {
            Logger.a(string.Format("Save mapped drives settings to: '{0}'", fileName));
            try
            {
                PathLock.Acquire(fileName);
                // The file's folder is made when it is missing; the platform's separator splits the
                // path, a backslash on Windows and a slash under Mono elsewhere.
                var path = new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                if (!path.Exists)
                {
                    path.Create();
                }
                // FileMode.Create replaces any existing contents, and FileShare.Read lets other
                // readers open the file during the write.
                using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    var serializer = new XmlSerializer(typeof(MappedDrives));
                    serializer.Serialize(fileStream, target);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller is not told that the save failed.
                Logger.b("Failed to save mapped drives settings", ex);
            }
            finally
            {
                PathLock.Release(fileName);
            }
        }
    }
}
