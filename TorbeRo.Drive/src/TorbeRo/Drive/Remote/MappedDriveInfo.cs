/*
 * Serializable pair of a drive settings ID, exposed as DriveSettignsID, and that drive's
 * DriveStatus; both are plain get/set properties with no checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace TorbeRo.Drive.Remote
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class MappedDriveInfo
    {
        private string m_driveSettingsID;
        public string DriveSettignsID
        {
            get { return m_driveSettingsID; }
            set { m_driveSettingsID = value; }
        }
        
        private DriveStatus m_driveStatus;
        public DriveStatus DriveStatus
        {
            get { return m_driveStatus; }
            set { m_driveStatus = value; }
        }
    }
}
