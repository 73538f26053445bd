using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;

/// <summary>
/// The options program's product names and its settings: the accounts file and the drives file
/// that the service reads, both kept in the user's settings folder, and the service settings. The
/// names are hidden: each accessor that gives one returns its own name as a placeholder.
/// </summary>
public static class AppInfo
{
    private static Accounts s_accounts;
    private static MappedDrives s_drives;

    public static string ProductName
    {
        get { return "AppInfo.ProductName"; }
    }

    public static string BuyNowUrl
    {
        get { return "AppInfo.BuyNowUrl"; }
    }

    public static string GetProductName()
    {
        return "AppInfo.GetProductName";
    }

    public static string GetApplicationName()
    {
        return "AppInfo.GetApplicationName";
    }

    public static string GetSolutionName()
    {
        return "AppInfo.GetSolutionName";
    }

    public static string ProductTitle()
    {
        return "AppInfo.ProductTitle";
    }

    /// <summary>
    /// The caption of the program's message boxes.
    /// </summary>
    public static string B()
    {
        return "AppInfo.B";
    }

    /// <summary>
    /// The product code the update check and the download page are asked with.
    /// </summary>
    public static string a()
    {
        return "AppInfo.a";
    }

    /// <summary>
    /// The edition the update check is asked with.
    /// </summary>
    public static string D()
    {
        return "AppInfo.D";
    }

    /// <summary>
    /// The service's display name, by which the service controller finds it.
    /// </summary>
    public static string GetTechnicalName()
    {
        return FileNames.C();
    }

    /// <summary>
    /// The product id the disk driver is installed, queried and removed under.
    /// </summary>
    public static string GetProductId()
    {
        return FileNames.b();
    }

    /// <summary>
    /// The remoting port / object name the service publishes itself under.
    /// </summary>
    public static string c()
    {
        return FileNames.c();
    }

    /// <summary>
    /// The service's remoting settings (channel and, for tcp, the port it saved).
    /// </summary>
    public static ServiceSettings L()
    {
        return FileNames.L();
    }

    /// <summary>
    /// Reads the service settings again, so the port the service saved last is seen.
    /// </summary>
    public static void M()
    {
        FileNames.M();
    }

    public static string GetVersion()
    {
        return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
    }

    /// <summary>
    /// The folder shared by every user of the machine that holds the program's own settings file.
    /// </summary>
    public static string CommonFolder()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FileNames.H());
    }

    /// <summary>
    /// The user's settings folder. The service is given it with each mount request and reads the
    /// accounts and drives files from it.
    /// </summary>
    public static string UserFolder()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), FileNames.H());
    }

    /// <summary>
    /// The accounts file.
    /// </summary>
    public static string AccountsFilePath()
    {
        return Path.Combine(UserFolder(), FileNames.E());
    }

    /// <summary>
    /// The drives file.
    /// </summary>
    public static string DrivesFilePath()
    {
        return Path.Combine(UserFolder(), FileNames.e());
    }

    /// <summary>
    /// The accounts and proxy settings, read from the accounts file on first use.
    /// </summary>
    public static Accounts GetInstance()
    {
        return s_accounts ?? (s_accounts = Accounts.Load(AccountsFilePath()));
    }

    public static Accounts GetClientOptions()
    {
        return GetInstance();
    }

    public static Accounts GetAccountSettings()
    {
        return GetInstance();
    }

    /// <summary>
    /// A copy of the accounts: changing it leaves the loaded accounts as they are.
    /// </summary>
    public static Accounts GetClonedSettings()
    {
        var copy = new Accounts();
        foreach (Settings settings in GetInstance().SettingsCollection)
        {
            copy.SettingsCollection.Add((Settings)settings.Clone());
        }
        copy.ProxySettings.Clone(GetInstance().ProxySettings);
        return copy;
    }

    /// <summary>
    /// The mapped drives, cache and logging settings, read from the drives file on first use.
    /// </summary>
    public static MappedDrives GetDriveSettings()
    {
        return s_drives ?? (s_drives = MappedDrives.Load(DrivesFilePath()));
    }

    public static MappedDrives GetDriveOptions()
    {
        return GetDriveSettings();
    }

    public static MappedDrives GetOptions()
    {
        return GetDriveSettings();
    }

    public static MappedDrives DriveSettings
    {
        get { return GetDriveSettings(); }
    }

    public static MappedDrives GetDriveSettingsForCache()
    {
        return GetDriveSettings();
    }

    /// <summary>
    /// Writes the accounts file.
    /// </summary>
    public static void SaveSettings()
    {
        Accounts.Save(GetInstance(), AccountsFilePath());
    }

    /// <summary>
    /// Writes the drives file.
    /// </summary>
    public static void SaveDriveSettings()
    {
        MappedDrives.Save(GetDriveSettings(), DrivesFilePath());
    }

    /// <summary>
    /// Writes the drives file after the cache options changed.
    /// </summary>
    public static void SaveCacheOptions()
    {
        SaveDriveSettings();
    }

    /// <summary>
    /// Writes the accounts file and the drives file.
    /// </summary>
    public static void SaveOptions()
    {
        SaveSettings();
        SaveDriveSettings();
    }

    /// <summary>
    /// What OK and Apply of the options window keep: both settings files.
    /// </summary>
    public static void ApplyChanges()
    {
        SaveOptions();
    }

    /// <summary>
    /// The account with the given ID, or null.
    /// </summary>
    public static Settings GetById(this Accounts accounts, string id)
    {
        foreach (Settings settings in accounts.SettingsCollection)
        {
            if (settings.ID == id)
            {
                return settings;
            }
        }
        return null;
    }
}
