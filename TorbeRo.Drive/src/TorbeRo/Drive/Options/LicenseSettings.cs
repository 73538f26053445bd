/*
 * Holds license and trial data as one process-wide instance, read from and written to an XML file
 * at the path PathProvider.J() returns. The Instance getter loads the file on first use. A missing
 * file gives default values, and a file that cannot be read gives defaults plus a logged error,
 * because Load catches every exception. Save writes the static instance. RemoveLicense deletes the
 * file and clears the instance, so the next Instance read loads again. Load and Save both lock the
 * shared XmlSerializer around their file access.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Drive.Options
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class LicenseSettings
    {
        /// <summary>
        /// Cached instance; null until the first Instance read or after RemoveLicense, and
        /// replaceable through the Instance setter without touching the file.
        /// </summary>
        private static LicenseSettings instance;
        private static XmlSerializer s_serializer;
        /// <summary>
        /// Private, so XmlSerializer neither writes nor reads it; only a successful load or save
        /// sets it to true, and a default instance leaves it false.
        /// </summary>
        private bool m_isLicenseDataFileExists;
        private static XmlSerializer XmlSerializer
        {
            // Created on first use and then reused; Load and Save also lock on this same object.
            get { return s_serializer ?? (s_serializer = new XmlSerializer(typeof(LicenseSettings))); }
        }

        public bool IsLicenseDataFileExists
        {
            get { return m_isLicenseDataFileExists; }
        }

        private string m_userName = string.Empty;
        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        private string m_userEmail = string.Empty;
        public string UserEmail
        {
            get { return m_userEmail; }
            set { m_userEmail = value; }
        }

        private string m_registerKey = string.Empty;
        public string RegisterKey
        {
            get { return m_registerKey; }
            set { m_registerKey = value; }
        }

        private string m_activateKey = string.Empty;
        public string ActivateKey
        {
            get { return m_activateKey; }
            set { m_activateKey = value; }
        }

        private string m_licenseKey = string.Empty;
        public string LicenseKey
        {
            get { return m_licenseKey; }
            set { m_licenseKey = value; }
        }

        private DateTime m_trialStartDate = DateTime.MinValue;
        [XmlIgnore]
        public DateTime TrialStartDate
        {
            get { return m_trialStartDate; }
            set { m_trialStartDate = value; }
        }

        public string TrialKey { get; set; }

        /// <summary>
        /// TrialStartDate is skipped by XmlSerializer, so this string is what the file keeps: the
        /// getter converts to UTC and formats with the invariant culture, and the setter parses
        /// with AssumeUniversal, so text without an offset is taken as UTC.
        /// </summary>
        public string TrialStart
        {
            get
            {
                DateTime dateTime = TrialStartDate;
                return dateTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                DateTime result;
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result))
                {
                    TrialStartDate = result.ToUniversalTime();
                }
                else
                {
                    // A value that cannot be parsed is only logged; TrialStartDate keeps its
                    // previous value.
                    Logger.b("Failed to set date for license");
                }
            }
        }

        public static LicenseSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    Load();
                }

                return instance;
            }
            set { instance = value; }
        }

        private static void Load()
        {
            try
            {
                lock (XmlSerializer)
                {
                    FileInfo file = new FileInfo(PathProvider.J());

                    if (file.Exists)
                    {
                        using (FileStream fileStream = new FileStream(PathProvider.J(), FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // Replaces the cached instance with the file contents; the flag is set
                            // afterwards because it is not part of the XML.
                            instance = (LicenseSettings)XmlSerializer.Deserialize(fileStream);
                            instance.m_isLicenseDataFileExists = true;
                        }
                    }
                    else
                    {
                        instance = new LicenseSettings();
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, including malformed XML, leaves a default instance with the file
                // flag false, so the Instance getter still has a value to return.
                instance = new LicenseSettings();
                Logger.b("Failed to load LicenseData", exception);
            }
        }

        /// <summary>
        /// Serializes the static instance rather than this object, so calling Save on some other
        /// LicenseSettings object writes whatever Instance currently holds; errors are logged and
        /// not rethrown.
        /// </summary>
        public void Save()
        {
            try
            {
                Logger.a("Saving license data...");

                lock (XmlSerializer)
                {
                    // Grants full control to the built-in Users group and to LocalSystem; this
                    // access list is passed to the FileStream that creates the file.
                    var fileSecurity = new FileSecurity();
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(
                                               new SecurityIdentifier(
                                               WellKnownSidType.BuiltinUsersSid, null),
                                               FileSystemRights.FullControl, AccessControlType.Allow));
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(
                           new SecurityIdentifier(
                           WellKnownSidType.LocalSystemSid, null),
                           FileSystemRights.FullControl, AccessControlType.Allow));

                    // FileMode.Create replaces any existing file, and FileShare.Read lets readers
                    // open it while it is being written.
                    using (
                        var fileStream = new FileStream(PathProvider.J(), FileMode.Create, FileSystemRights.FullControl, FileShare.Read, 8, FileOptions.None, fileSecurity))
                    {
                        XmlSerializer.Serialize(fileStream, instance);
                        instance.m_isLicenseDataFileExists = true;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.b("Failed to save LicenseData", exception);
            }
        }

        public static bool RemoveLicense()
        {
            Logger.a("Removing license file");

            try
            {
                if (File.Exists(PathProvider.J()))
                {
                    File.Delete(PathProvider.J());
                    // Clearing the cache makes the next Instance read run Load, which then finds
                    // no file and returns defaults.
                    instance = null;
                    return true;
                }

                // Returns false both when there is no file and when deletion throws.
                Logger.b("License file doesn't exist");
            }
            catch (Exception exception)
            {
                Logger.b("Failed to remove license file", exception);
            }

            return false;
        }
    }
}
