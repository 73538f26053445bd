using System;

/// <summary>
/// Where a mapped drive stands; the service reports it to the options program. DriveConnected is
/// the name some callers use for a mounted drive.
/// </summary>
[Serializable]
public enum DriveStatus
{
    Unmounted = 0,
    Mounting = 1,
    Mounted = 2,
    Unmounting = 3,
    DriveConnected = Mounted
}

/// <summary>
/// The state of the trial as the service reports it. The service runs unlicensed only in the
/// default state, a running trial; Confirm is the name some callers use for it.
/// </summary>
[Serializable]
public enum TrialInfo
{
    Trial = 0,
    ExtendedTrial = 1,
    Expired = 2,
    NotStarted = 3,
    Unknown = 4,
    Confirm = Trial
}

/// <summary>
/// A drive's new status, told to its status subscribers.
/// </summary>
public class DriveStatusEventArgs : EventArgs
{
    private readonly DriveStatus status;

    public DriveStatusEventArgs(DriveStatus status)
    {
        this.status = status;
    }

    /// <summary>
    /// The new status.
    /// </summary>
    public DriveStatus GetStatus()
    {
        return status;
    }
}
