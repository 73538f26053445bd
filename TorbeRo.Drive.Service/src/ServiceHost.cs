/*
 * Windows service entry point for the drive host. OnStart builds a folder path under the common
 * application data folder, sets global client options and logging, installs the certificate
 * validator and hands the rest to RunService on a foreground thread. RunService creates the
 * remoting server. It stops early on the license check, on a missing or inactive virtual disk
 * driver, or on any exception; otherwise it subscribes the operation tracker and calls
 * MountDrivesOnStart. That method finds profile settings folders through the registry and loads
 * each profile's account and drive settings. It keeps a watcher for each loaded profile and mounts
 * the drives marked to mount at startup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using TorbeRo.Base;
using LogConfigurator = AppLogger;
using FG = TrialInfo;
using TorbeRo.Base.Options.Certificates;
using TorbeRo.CbfsInterface;
using Cbfs = TorbeRo.CbfsInterface.Cbfs;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Service;
using Microsoft.Win32;
using Environment = System.Environment;

public class ServiceHost : ServiceBase
{
    #region local properties & cons & descructors

    /// <summary>
    /// Set by RunService and handed to MappedDriveManager and to each MappedDriveWatcher.
    /// </summary>
    internal RemoteServer remoteServer;

    // One settings watcher for each profile whose settings were read at start, kept while the
    // service runs.
    private readonly List<MappedDriveWatcher> watchers = new List<MappedDriveWatcher>();

    /// <summary>
    /// Worker that runs RunService. It is a foreground thread, so it keeps the process alive until
    /// it ends.
    /// </summary>
    Thread thread;

    private System.ComponentModel.IContainer components;

    public ServiceHost()
    {
        InitializeComponent();
        // Replaces the name set in InitializeComponent. ServiceInstallerComponent applies the same
        // FileNames.C() value, so the running name equals the installed one.
        ServiceName = FileNames.C();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ServiceName = Messages.F();
    }

    #endregion

    #region service overrides

    protected override void OnStart(string[] args)
    {
        // Built from four segments under CommonApplicationData and passed to LogConfigurator.A
        // below.
        string percentForCacheStr = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        percentForCacheStr = Path.Combine(percentForCacheStr, Messages.f());
        percentForCacheStr = Path.Combine(percentForCacheStr, Messages.G());
        percentForCacheStr = Path.Combine(percentForCacheStr, Messages.g());
        percentForCacheStr = Path.Combine(percentForCacheStr, Messages.H());

        // These global options are set on every start, before the worker thread begins, so every
        // drive mounted later shares them.
        ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt = true;
        ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseParallelUpload = true;
        ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts = 1000;
        ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts = 7;
        LogConfigurator.A(200);
        LogConfigurator.A(percentForCacheStr);
        LogConfigurator.A(LoggingLevel.Info);

        Log.LogInfo(Messages.h(), Messages.G(), FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);

        CertificateValidator.GetInstance().Install(true);

        // The slow startup runs on a separate thread so that OnStart returns promptly; the service
        // control manager treats an OnStart that runs too long as a failed start.
        thread = new Thread(() => RunService(args));
        thread.Name = Messages.I();
        thread.IsBackground = false;
        thread.Start();
    }

    /// <summary>
    /// Apart from the LogConfigurator.A call and a log entry it does nothing: mounted drives,
    /// watchers and the worker thread are left as they are.
    /// </summary>
    protected override void OnStop()
    {
        LogConfigurator.A(LoggingLevel.Info);
        Log.LogInfo((object)Messages.i());
    }

    #endregion service overrides

    #region private methods

    /// <summary>
    /// Public way to run the OnStart sequence directly, with an empty argument array.
    /// </summary>
    public void StartService()
    {
        OnStart(new string[] {});
    }

    /// <summary>
    /// args is not read. ThreadCount is set before the server exists. An exception in the guarded
    /// block is logged and ends startup, as the early returns do; the tracker is subscribed and
    /// drives are mounted only when the driver reports Active.
    /// </summary>
    internal void RunService(string[] args)
    {
        try
        {
            ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount = 15;
            remoteServer = RemoteServer.CreateAndStartServer();
            // Startup stops here only when LicenseManager.A() is false and LicenseManager.C()
            // differs from default(FG). The remoting server then already exists, but nothing is
            // mounted.
            if (!LicenseManager.A() && LicenseManager.C() != default(FG))
                return;

            MappedDriveManager.Instance.Server = remoteServer;

            Version driverVersion;
            var driverStatus = Cbfs.DriverManager.GetVirtualDiskDriverStatus(FileNames.b(), out driverVersion);

            // Active initializes the library with the driver name. NotInstalled and every other
            // status log a warning and end startup.
            switch (driverStatus)
            {
                case Cbfs.DriverStatus.Active:
                    Log.LogInfo(Messages.J(), driverVersion);
                    CallbackFsLibrary.Initialize(FileNames.b());
                    break;
                case Cbfs.DriverStatus.NotInstalled:
                    Log.LogWarn((object)Messages.j());
                    return;
                default:
                    Log.LogWarn(Messages.K(), driverStatus, driverVersion);
                    return;
            }
        }
        catch (Exception x)
        {
            Log.LogError((object)Messages.k(), x);
            return;
        }

        OperationTracker.Instance.Subscribe();
        MountDrivesOnStart();
    }

    /// <summary>
    /// Works in two phases: it collects existing settings folders from the registry, then loads and
    /// mounts. A registry failure is logged, and folders found before it are still used.
    /// </summary>
    private void MountDrivesOnStart()
    {
        List<string> settingsFolders = new List<string>();
        try
        {
            string suffix = GetLocalAppDataSuffix();
            using (RegistryKey hklm = Registry.LocalMachine.OpenSubKey(Messages.L()))
            {
                if (hklm == null)
                {
                    Log.LogError((object)Messages.l());
                }
                else
                {
                    var subkeys = new List<string>();
                    foreach (var subed in hklm.GetSubKeyNames())
                    {
                        // Subkey names of 10 characters or fewer are skipped; only longer ones are
                        // read for the Messages.M() value.
                        if (subed.Length > 10)
                        {
                            using (RegistryKey subkey = hklm.OpenSubKey(subed))
                            {
                                var profilePathValue = subkey.GetValue(Messages.M());
                                if (profilePathValue != null)
                                {
                                    // Every profile path gets the same suffix from
                                    // GetLocalAppDataSuffix, e.g. \AppData\Local.
                                    var profilePath = profilePathValue + suffix;
                                    subkeys.Add(profilePath);
                                }
                            }
                        }
                    }

                    foreach (var profile in subkeys)
                    {
                        var profilePath = PathHelper.a(profile, FileNames.H());
                        // Only folders that exist are kept; missing ones are logged and skipped.
                        if (Directory.Exists(profilePath))
                        {
                            settingsFolders.Add(profilePath);
                            Log.LogInfo(Messages.N(), profilePath);
                            continue;
                        }

                        Log.LogInfo(Messages.n(), profilePath);
                    }
                    hklm.Close();
                }
            }
        }
        catch (Exception x)
        {
            Log.LogError((object)Messages.O(), x);
        }

        // With no folder, nothing is mounted and no watcher is created.
        if (settingsFolders.Count == 0)
        {
            Log.LogError((object)Messages.o());
        }
        else
        {
            // accounts and mappedDriveSettings keep the most recently loaded values. They serve
            // only the check after the loop.
            var accounts = (TorbeRo.Drive.Options.Accounts)null;
            var mappedDriveSettings = (MappedDrives)null;
            var loggingLevel = LogConfigurator.A();
            var loggingLevelFound = false;
            var ignoreListLoaded = false;
            var profilesToMount = new List<KeyValuePair<TorbeRo.Drive.Options.Accounts, MappedDrives>>();
            foreach (var profile in settingsFolders)
            {
                try
                {
                    var accPath = PathHelper.a(profile, FileNames.E());
                    var drvPath = PathHelper.a(profile, FileNames.e());
                    // A folder needs both the accounts file and the drive settings file; otherwise
                    // it is skipped and gets no watcher.
                    if (!File.Exists(accPath) || !File.Exists(drvPath))
                    {
                        Log.LogDebug(Messages.P(), profile);
                        continue;
                    }

                    Log.LogInfo(Messages.p(), drvPath);
                    accounts = TorbeRo.Drive.Options.Accounts.Load(accPath);
                    accounts.ProxySettings.Apply();
                    mappedDriveSettings = MappedDrives.Load(drvPath);
                    profilesToMount.Add(new KeyValuePair<TorbeRo.Drive.Options.Accounts, MappedDrives>(accounts, mappedDriveSettings));
                    // A watcher is created only after both loads for that profile have succeeded.
                    watchers.Add(new MappedDriveWatcher(profile, remoteServer));

                    // Only the first profile with a Logging section supplies loggingLevel; later
                    // ones are ignored.
                    if (mappedDriveSettings.Logging != null
                        && !loggingLevelFound)
                    {
                        loggingLevelFound = true;
                        loggingLevel = mappedDriveSettings.Logging.Level;      
                    }

                    // Only the first profile holding the SSL ignore file is used. The provider is
                    // a lambda, so the file is read each time CertificateValidator calls it, not
                    // here. A failure here is caught separately, so the profile is still mounted.
                    if (!ignoreListLoaded)
                    {
                        try
                        {
                            var sslIgnoreHostPath = PathHelper.a(profile, FileNames.G());
                            if (File.Exists(sslIgnoreHostPath))
                            {
                                Log.LogInfo(Messages.Q(), sslIgnoreHostPath);
                                CertificateValidator.storeProvider = () => SslIgnoreListInOptions.Load(sslIgnoreHostPath);
                                ignoreListLoaded = true;
                            }
                        }
                        catch (Exception x)
                        {
                            Log.LogWarn(Messages.q(), (object)x);
                        }
                    }

                }
                catch (Exception x)
                {
                    // A failure in one profile is logged and the loop goes on. The profile is
                    // queued for mounting only if both loads finished.
                    Log.LogError((object)String.Format(Messages.R(), profile), x);
                }
            }

            // loggingLevel is passed to LogConfigurator.A once, after all profiles. If no profile
            // had a Logging section, it is the value read from LogConfigurator.A() before the
            // loop.
            LogConfigurator.A(loggingLevel);

            // Ends here when no profile's drive settings loaded, e.g. two folders that each lack
            // the drive settings file.
            if (mappedDriveSettings == null || accounts == null)
                return;

            // Each drive is mounted with the account settings, Logging and CacheOptions of its own
            // profile.
            foreach (var entry in profilesToMount)
            {
                foreach (var drive in entry.Value.MappedDriveCollection)
                {
                    if (drive.MountAtStartup)
                        MappedDriveManager.Instance.Mount(drive, entry.Key.SettingsCollection, entry.Value.Logging, entry.Value.CacheOptions);
                }
            }

        } //else no configs
    }

   /// <summary>
   /// Returns the last two segments of this process's LocalApplicationData path, including the
   /// leading backslash. For C:\Users\svc\AppData\Local, trailing backslashes and spaces are
   /// trimmed first. index then points at the backslash before Local, to points at the one before
   /// AppData, and the result is \AppData\Local. If there are not two such backslashes past
   /// position 0, it logs an error and returns an empty string, so profile paths are then used
   /// without a suffix.
   /// </summary>
   public static string GetLocalAppDataSuffix()
    {
        string returnedValue = string.Empty;
        string driveSettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string folder = driveSettingsFolder.TrimEnd(new[] { '\\', ' ' });
        int to = 0;
        int index = folder.LastIndexOf('\\', folder.Length - 1);
        if (index > 0)
            to = folder.LastIndexOf('\\', index - 1);
        if (to > 0)
            returnedValue = folder.Substring(to);
        else
            Log.LogError(Messages.r(), folder);

        return returnedValue;
    }

#endregion
}
