/*
 * Keeps the running drives in one manager reached through Instance, keyed by drive-settings ID.
 * Mount resolves the account, picks a cloud handler by account type, settles a volume serial
 * number, then builds, registers and mounts the drive. Unmount reverses this, and Remount runs
 * both in that order. Registering subscribes OnDriveStatusChanged, which maps a drive back to its
 * ID and forwards its status to Server. Mount and Unmount catch their own exceptions and send them
 * as alarm text through Server, so Server must be assigned first.
 */
using TorbeRo.Base;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using MappedDrive = DriveBase;
using DriveInstance = MountedDrive;

public class MappedDriveManager
{ 
    public MappedDriveManager() { }
    private static MappedDriveManager instance;
    private RemoteServer server;
    private Dictionary<string, MappedDrive> drives = new Dictionary<string, MappedDrive>();
    private object syncRoot = new object();

    public RemoteServer Server
    {
        get { return this.server; }
        set { this.server = value; }
    }

    public static MappedDriveManager Instance
    {
        get { return instance ?? (instance = new MappedDriveManager()); }
    }

    public void Mount(MappedDriveSettings driveSettings, List<Settings> accounts, LogSettings logging, CacheOptions cacheOptions)
    {
        Settings account = null;
        bool added = false;
        try
        {
            // GetDriveInfo reports Unmounted for an ID that is not in drives, so a new drive
            // proceeds. A registered drive in any other status falls through; AddDrive then throws
            // on the duplicate key, and because added is still false the catch leaves the existing
            // entry in place.
            if (GetDriveInfo(driveSettings.ID).DriveStatus == DriveStatus.Mounted) { return; }

            foreach (var a in accounts)
            {
                if (!a.ID.Equals(driveSettings.AccountID, StringComparison.InvariantCultureIgnoreCase)) continue;
                account = a; break;
            }

            if (account == null)
            {
                throw new ApplicationException(string.Format(Messages.W(), driveSettings.AccountID));
            }

            CloudDriveHandler client;

            switch (account.CloudType)
            {
                case CloudType.Google: client = new GoogleDriveHandler(account); break;
                case CloudType.Dropbox: client = new DropboxDriveHandler(account); break;
                // All five OpenStack types share one handler, and the cast requires the account
                // object to be OpenStackSettings; any other object throws InvalidCastException
                // into the catch. Types not listed get GenericDriveHandler.
                case CloudType.OpenStack: case CloudType.OpenStackDhcs: case CloudType.OpenStack002: case CloudType.OpenStackV2: case CloudType.OpenStackV3: client = new OpenStackDriveHandler((OpenStackSettings)account); break;
                case CloudType.Azure: client = new AzureDriveHandler(account); break;
                default: client = new GenericDriveHandler(account); break;
            }

            bool readOnly = false;
            uint serialNumber;

            // The serial is read as bare hex, without a 0x prefix, so "1A2B3C4D" parses to
            // 439041101. If that fails, the first eight characters of the upper-cased ID are tried
            // the same way. An ID shorter than eight characters makes Substring throw, which ends
            // the mount in the catch.
            if (!uint.TryParse(driveSettings.SerialNumber, NumberStyles.AllowHexSpecifier, null, out serialNumber))
            {
                Log.LogWarn(Messages.w(), driveSettings.SerialNumber);

                if (!uint.TryParse(driveSettings.ID.ToUpper().Substring(0, 8), NumberStyles.AllowHexSpecifier, null, out serialNumber))
                {
                    // As a last fallback, the tick count is shifted right by 10 bits and its low
                    // 32 bits are kept. That value steps about every 102.4 microseconds and wraps
                    // about every 5.1 days.
                    serialNumber = (uint)((DateTime.UtcNow.Ticks >> 10) & 0xffffffff);
                }

                driveSettings.SerialNumber = serialNumber.ToString(Messages.X());
            }

            MappedDrive drive = new DriveInstance(client, driveSettings.Path, cacheOptions, serialNumber, driveSettings.VolumeLabel, readOnly);

            // Registering before MountAt lets FindDriveId resolve status events raised during
            // mounting. Setting added only after AddDrive succeeds makes the catch remove just
            // what this call registered.
            AddDrive(driveSettings.ID, drive);
            added = true;

            drive.ApplyLoggingOptions(logging);
            
            drive.MountAt(driveSettings.DriveLetter);

            Log.LogInfo(Messages.x(), account.Name, driveSettings.AccountID, driveSettings.DriveLetter);
        }
        catch (Exception exception)
        {
            string exMessage;
            if (exception is System.ComponentModel.Win32Exception)
            {
                // ErrorCode is the HRESULT inherited from ExternalException; the Win32 code itself
                // is in NativeErrorCode.
                int ErrorCode = ((System.ComponentModel.Win32Exception)exception).ErrorCode;
                string Message = exception.Message;
                exMessage = string.Format(Messages.Y(), ErrorCode, Message);
            }
            else
            {
                exMessage = exception.Message;
            }

            string arg = string.Format(Messages.y(), account == null ? Messages.Z() : account.Name, driveSettings.AccountID, driveSettings.DriveLetter);

            Log.LogError((object)arg, exception);

            if (added) { RemoveDrive(driveSettings.ID, null); }

            server.Alarm(arg + Messages.z() + exMessage);
        }
    }

    /// <summary>
    /// The drive is dismounted, then dropped from drives and unsubscribed, then disposed, and only
    /// then is the alarm sent. An unknown ID only logs a warning.
    /// </summary>
    public void Unmount(string drieSettigsID)
    {
        try
        {
            Log.LogInfo((object)string.Format(Messages.aA(), drieSettigsID));
            MappedDrive driveThread;
            drives.TryGetValue(drieSettigsID, out driveThread);

            if (driveThread == null)
            {
                Log.LogWarn((object)string.Format(Messages.aa(), drieSettigsID));
                return;
            }
            driveThread.Dismount();
            RemoveDrive(drieSettigsID, driveThread);
            driveThread.Dispose();
            server.Alarm(string.Format(Messages.aB(), drieSettigsID));
        }
        catch (Exception ex)
        {
            Log.LogError((object)string.Format(Messages.ab(), drieSettigsID), ex);
            server.Alarm(string.Format(Messages.aC(), drieSettigsID) + ex.Message);
        }
    }

    /// <summary>
    /// Unmount handles its own failures, so Mount always runs afterwards. If the dismount threw,
    /// the old drive stays registered, and Mount returns early when that drive still reports
    /// Mounted.
    /// </summary>
    public void Remount(MappedDriveSettings driveSettings, List<Settings> accounts, LogSettings logging, CacheOptions cacheOptions)
    {
        Unmount(driveSettings.ID);
        Mount(driveSettings, accounts, logging, cacheOptions);
    }

    public MappedDriveInfo GetDriveInfo(string drieSettigsID)
    {
        MappedDrive driveThread;
        drives.TryGetValue(drieSettigsID, out driveThread);

        MappedDriveInfo driveInfo = new MappedDriveInfo();
        driveInfo.DriveSettignsID = drieSettigsID;
        driveInfo.DriveStatus = driveThread == null ? DriveStatus.Unmounted : driveThread.GetStatus();
        return driveInfo;
    }

    private void AddDrive(string drieSettigsID, MappedDrive driveTread)
    {
        lock (this.syncRoot)
        {
            drives.Add(drieSettigsID, driveTread);
            driveTread.AddStatusChanged(OnDriveStatusChanged);
        }
    }

    /// <summary>
    /// With a null drive the entry is looked up by ID, which is how Mount's cleanup calls this.
    /// Removing an ID that is absent does nothing.
    /// </summary>
    private void RemoveDrive(string drieSettigsID, MappedDrive driveTread)
    {
        lock (this.syncRoot)
        {
            if (driveTread == null)
            {
                this.drives.TryGetValue(drieSettigsID, out driveTread);
            }
            if (driveTread != null)
            {
                driveTread.RemoveStatusChanged(OnDriveStatusChanged);
            }
            this.drives.Remove(drieSettigsID);
        }
    }

    private string FindDriveId(MappedDrive drive)
    {
        foreach (KeyValuePair<string, MappedDrive> current in drives)
        {
            bool condition = (drive == current.Value); if (!condition) { continue; }
            return current.Key;
        }
        return null;
    }

    private void OnDriveStatusChanged(object sender, DriveStatusEventArgs e)
    {
        MappedDrive drive = (MappedDrive)sender;
        string text = this.FindDriveId(drive);
        bool isUnknown = string.IsNullOrEmpty(text);
        // An event from a drive that is no longer in drives is only logged as a warning and is not
        // sent to the server.
        if (!isUnknown)
        {
            Log.LogInfo((object)string.Format(Messages.aD(), text, e.GetStatus()));
            server.SendDriveStatusChanged(text, e.GetStatus());
        }
        else
        {
            Log.LogWarn((object)Messages.ac());
        }
    }
}
