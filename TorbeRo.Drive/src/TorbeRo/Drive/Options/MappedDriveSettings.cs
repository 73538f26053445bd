/*
 * Describes one mapped drive by its letter, path, volume label, serial number, account, startup
 * flag and ID. The ID becomes a new GUID string the first time it is read while unset. When the
 * serial number is empty, it is derived from the ID on read, so both hold values once they have
 * been read. Equals compares all seven values one by one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace TorbeRo.Drive.Options
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class MappedDriveSettings
    {
        /// <summary>
        /// Becomes true the first time a non-empty serial is assigned and is never cleared
        /// afterwards.
        /// </summary>
        private bool m_serialSetFromoutSide = false;
        private string m_driveLetter = string.Empty;
        public string DriveLetter
        {
            get { return m_driveLetter; }
            set { m_driveLetter = value; }
        }

        private string m_path = string.Empty;
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        private string m_serialNumber = string.Empty;
        private string m_id;

        private string m_volumeLabel = String.Empty;
        public string VolumeLabel
        {
            get { return m_volumeLabel; }
            set { m_volumeLabel = value; }
        }

        public string SerialNumber
        {
            get
            {
                // An empty serial is derived from the ID on read and stored, so it no longer
                // follows later ID assignments.
                if (string.IsNullOrEmpty(m_serialNumber))
                    m_serialNumber = GetSerialFromId();
                return m_serialNumber;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    m_serialSetFromoutSide = true;
                m_serialNumber = value;
            }
        }

        private string GetSerialFromId()
        {
            // Example: an ID of "3f2a9c1e-..." gives the serial "3F2A9C1E", its first eight
            // characters in upper case.
            return ID.Substring(0, 8).ToUpper();
        }

        private string m_accountID = string.Empty;
        public string AccountID
        {
            get { return m_accountID; }
            set { m_accountID = value; }
        }

        private bool m_mountAtStartup = true;
        public bool MountAtStartup
        {
            get { return m_mountAtStartup; }
            set { m_mountAtStartup = value; }
        }

        public string ID
        {
            // Null is replaced by a fresh GUID string on read and kept, so later reads return the
            // same value; an empty string is returned as it is.
            get { return m_id ?? (m_id = Guid.NewGuid().ToString()); }
            set
            {
                if (m_id == String.Empty && !m_serialSetFromoutSide)
                    m_serialNumber = GetSerialFromId();
                m_id = value;
            }
        }

        /// <summary>
        /// An overload rather than an override of Equals(object), so collections and == still
        /// compare references; the string comparisons are ordinal and case-sensitive, and reading
        /// SerialNumber and ID may fill them in on either object.
        /// </summary>
        public bool Equals(MappedDriveSettings driveSettings)
        {
            if (!driveSettings.DriveLetter.Equals(DriveLetter))
                return false;
            if (!driveSettings.Path.Equals(Path))
                return false;
            if (!driveSettings.VolumeLabel.Equals(VolumeLabel))
                return false;
            if (!driveSettings.SerialNumber.Equals(SerialNumber))
                return false;
            if (!driveSettings.AccountID.Equals(AccountID))
                return false;
            if (!driveSettings.MountAtStartup.Equals(MountAtStartup))
                return false;
            if (!driveSettings.ID.Equals(ID))
                return false;

            return true;
        }
    }
}
