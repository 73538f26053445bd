/*
 * Static helpers resolve the application's folder and file paths and lazily load the UI settings,
 * caching each computed path and the settings object in static fields. Settings loads from
 * SettingsFilePath on first access, and LogFolderPath reads Settings, so its first use triggers
 * that load. SaveSettings writes the cached settings back to the same path.
 */
using System;
using System.IO;

using TorbeRo.Drive.UI.Options;

using System.Drawing;

using TorbeRo.Drive.UI.Properties;
using App.Text;

public class AppPaths
{
    public static string ProductName()
    {
        return StringTable.GetText88();
    }

    public static string ProductFolder()
    {
        return StringTable.GetText89();
    }

    public static string LogFolderPath
    {
        // Reading Settings here loads the settings file if it has not been loaded yet.
        get { return Path.Combine(Settings.Logging.LogFolder, ProductFolder()); }
    }

    private static string m_CsUsersFolder;
    public static string DataFolderPath
    {
        get {
        // Built once, then cached: four string-table segments are appended under the machine-wide
        // common application data folder.
        if (string.IsNullOrEmpty(m_CsUsersFolder))
        {
            m_CsUsersFolder =
                System.Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData);
            m_CsUsersFolder = Path.Combine(m_CsUsersFolder, StringTable.GetText90());
            m_CsUsersFolder = Path.Combine(m_CsUsersFolder, StringTable.GetText91());
            m_CsUsersFolder = Path.Combine(m_CsUsersFolder, StringTable.GetText92());
            m_CsUsersFolder = Path.Combine(m_CsUsersFolder, StringTable.GetText93());
        }

        return m_CsUsersFolder;
        }
    }

    //drive tray icon
    public static Icon TrayIcon()
    {
        return Resources.TordaFenDriveTray;
    }

    public static string ConfigFileName()
    {
        return StringTable.GetText94();
    }

    private static UISettings config;
    public static UISettings Settings
    {
        get {
        if (config == null)
        {
            // Loaded only on first access; later reads return the same instance, so in-memory
            // changes persist until SaveSettings.
            config = UISettings.Load(SettingsFilePath());
        }
        return config;
        }
    }

    private static string m_ConfigFilePath;
    public static string SettingsFilePath()
    {
        if (string.IsNullOrEmpty(m_ConfigFilePath))
        {
            m_ConfigFilePath =
                Path.Combine(AppInfo.CommonFolder(), ProductName());
        }
        return m_ConfigFilePath;
    }

    #region methods

    public static void SaveSettings()
    {
        // Writes the instance cached by Settings back to the path it was loaded from.
        UISettings.Save(config, SettingsFilePath());
    }
    #endregion
}
