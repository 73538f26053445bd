/*
 * Caches the account and mapped-drive settings files from one folder, keyed by ID, and watches
 * both files for changes. A change starts a one-second timer. When the timer fires and no reload
 * is running, the timer is dropped and a BackgroundWorker rereads the drives file and compares it
 * with the cache. Through MappedDriveManager.Instance it then unmounts drives gone from the file,
 * remounts drives whose settings or account changed, and mounts new ones. timerLock, isReloading
 * and worker.IsBusy together allow one pending timer and one reload at a time.
 */
using TorbeRo.Client.Options;
using TorbeRo.Drive;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Service;
using System;
using LogConfigurator = AppLogger;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;

public class MappedDriveWatcher
{
    private RemoteServer remoteServer;
    private string configFolder;
    private string accountsPath;
    private string drivesPath;

    private Dictionary<string, Settings> accountSettings;
    private Dictionary<string, MappedDriveSettings> driveSettings;

    private readonly object timerLock = new object();

    private readonly FileSystemWatcher accountsWatcher;
    private readonly FileSystemWatcher drivesWatcher;

    private readonly BackgroundWorker worker;
    private volatile Timer reloadTimer;
    private bool isReloading;

    public MappedDriveWatcher(string path, RemoteServer remote)
    {
        remoteServer = remote;

        Log.LogInfo((object)string.Format(Messages.t(), path));
        configFolder = path;

        accountsPath = PathHelper.a(configFolder, FileNames.E());
        drivesPath = PathHelper.a(configFolder, FileNames.e());

        // An exception from loading, including a duplicate ID that makes Dictionary.Add throw,
        // leaves the constructor before any watcher is started.
        LoadSettings();

        accountsWatcher = new FileSystemWatcher(path, FileNames.E());
        // Created, Deleted and Renamed events have no handler on either watcher.
        accountsWatcher.Changed += OnAccountsChanged;
        accountsWatcher.IncludeSubdirectories = false;
        accountsWatcher.EnableRaisingEvents = true;

        drivesWatcher = new FileSystemWatcher(path, FileNames.e());
        drivesWatcher.Changed += OnDrivesChanged;
        drivesWatcher.IncludeSubdirectories = false;
        drivesWatcher.EnableRaisingEvents = true;

        worker = new BackgroundWorker();
        worker.DoWork += OnDoWork;
        worker.RunWorkerCompleted += OnWorkCompleted;
    }

    private void LoadSettings()
    {
        var builder = Accounts.Load(accountsPath);
        builder.ProxySettings.Apply();

        accountSettings = new Dictionary<string, Settings>();
        foreach (var settings in builder.SettingsCollection)
        {
            accountSettings.Add(settings.ID, settings);
        }

        {
            var drives = MappedDrives.Load(drivesPath);
            driveSettings = new Dictionary<string, MappedDriveSettings>();
            foreach (var drive in drives.MappedDriveCollection)
            {
                driveSettings.Add(drive.ID, drive);
            }
        }
    }

    private void ScheduleReload()
    {
        lock (timerLock)
        {
            if (reloadTimer == null)
            {
                // Repeated changes while a timer exists are merged into that timer. Due time and
                // period are both 1000 ms, so while a reload is still running the timer retries
                // every second.
                reloadTimer = new Timer(OnTimer, null, 1000, 1000);
            }
        }
    }

    private void OnTimer(object state)
    {
        lock (timerLock)
        {
            if (reloadTimer == null)
                return;

            if (worker.IsBusy)
                return;

            if (isReloading)
                return;

            isReloading = true;
            // Clearing the reference lets the next file change create a new timer; the old timer is
            // disposed here.
            reloadTimer.Dispose();
            reloadTimer = null;

            this.worker.RunWorkerAsync();
        }
    }

    private void OnDoWork(object sender, DoWorkEventArgs e)
    {
        Log.LogInfo((object)Messages.U());
        var drives = MappedDrives.Load(drivesPath);

        LogSettings logInfo = drives.Logging;

        if (logInfo != null)
            LogConfigurator.A(logInfo.Level);

        string[] oldValue = new string[driveSettings.Count];
        driveSettings.Keys.CopyTo(oldValue, 0);
        // This list starts as every cached ID. Each ID still present in the new file is removed
        // from it, and the IDs that remain are unmounted.
        List<string> unProcessedDrive = new List<string>(oldValue);

        var toAdd = new List<string>();
        var toRestartDrive = new List<string>();

        foreach (var newValue in drives.MappedDriveCollection)
        {
            MappedDriveSettings oldSettings = null;

            if (!driveSettings.TryGetValue(newValue.ID, out oldSettings))
            {
                toAdd.Add(newValue.ID);
                continue;
            }

            unProcessedDrive.Remove(oldSettings.ID);

            if (!oldSettings.Equals(newValue))
            {
                toRestartDrive.Add(newValue.ID);
            }
        }

        var accounts = Accounts.Load(accountsPath);

        Settings newSettings1 = null;
        foreach (var oldSettings in accounts.SettingsCollection)
        {
            // Accounts found only in the new file are skipped. When a cached account differs,
            // every drive in the new file using it is queued for remount, unless it is already
            // queued to add or restart. The match on AccountID is case-sensitive.
            if (!accountSettings.TryGetValue(oldSettings.ID, out newSettings1)) continue;
            if (newSettings1.Compare(oldSettings)==false)
            {
                foreach (var drive in drives.MappedDriveCollection)
                {
                    if (drive.AccountID.Equals(oldSettings.ID) && 
                        !toAdd.Contains(drive.ID) 
                        && !toRestartDrive.Contains(drive.ID))
                    {
                        toRestartDrive.Add(drive.ID);
                    }
                }
            }
        }

        // Replacing the caches before mounting makes driveSettings and accountSettings below hold
        // the new values. Both files are read again here, and the mounts use this second read.
        LoadSettings();

        var logging = drives.Logging;
        // Unmounts run first, then remounts, then new mounts, and each call gets the full account
        // list.
        foreach (var s in unProcessedDrive)
        {
            MappedDriveManager.Instance.Unmount(s);
        }

        foreach (var toRestart in toRestartDrive)
        {
            MappedDriveManager.Instance.Remount(driveSettings[toRestart], new List<Settings>(accountSettings.Values), logging, (CacheOptions)drives.CacheOptions);
        }

        foreach (var toStart in toAdd)
        {
            MappedDriveManager.Instance.Mount(driveSettings[toStart], new List<Settings>(accountSettings.Values), logging, (CacheOptions)drives.CacheOptions);
        }

    }

    private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // This is cleared when the worker completes, whether it succeeded or failed, so the next
        // timer tick can start a reload. An error is only logged.
        isReloading = false;
        if (e.Error != null)
        {
            Log.LogError((object)Messages.u(), e.Error);
        }
    }

    private void OnAccountsChanged(object sender, FileSystemEventArgs e)
    {
        Log.LogInfo((object)Messages.V());
        ScheduleReload();
    }

    private void OnDrivesChanged(object sender, FileSystemEventArgs e)
    {
        Log.LogInfo((object)Messages.v());
        ScheduleReload();
    }
}
