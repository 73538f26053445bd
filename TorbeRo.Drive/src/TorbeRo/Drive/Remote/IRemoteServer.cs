/*
 * Remote surface for drives: mounts and unmounts by settings ID, reports drive status, traffic,
 * licence and trial state, lists operations, and raises message and status events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TorbeRo.Base.Exceptions;

namespace TorbeRo.Drive.Remote
{
    [Obfuscation]
    public interface IRemoteServer
    {
        bool IsLicensed { get;}
        List<OperationInfo> GetOperationsList();

        event MessageArrivedEvent MessageArrived;
        event DriveStatusChangedEvent DriveStatusChanged;

        MappedDriveInfo GetDriveStatus(String driveSettingsID);
        void MountDrive(String settingsFolder, String driveSettingsID);
        void UnmountDrive(String driveSettingsID);

        TrafficDetails GetTrafficDetails();
        void ResetTrafficDetails();

        TrialInfo TrialStatus { get; }
    }

    /// <summary>
    /// Serializable, with values assigned by position from Unknown 0 to AZUpload 12, so reordering
    /// members changes stored numbers.
    /// </summary>
    [System.Serializable]   
    [Obfuscation]
    public enum OperationType
    {
        Unknown,
        List,
        GetInfo,
        Upload,
        Download,
        Delete,
        Move,
        S3Download,
        S3Upload,
        GlacierDownload,
        GlacierUpload,
        AZDownload,
        AZUpload
    }

    [Obfuscation]
    public delegate void MessageArrivedEvent(String Message);

    [Obfuscation]
    public delegate void DriveStatusChangedEvent(String driveSettingsID, DriveStatus driveStatus);
}
