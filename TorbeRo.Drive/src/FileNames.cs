using System;
using System.IO;
using TorbeRo.Drive.Options;

/// <summary>
/// The hidden file and object names that the service and the options program share, so that the
/// writer and the reader of each file use one accessor. Each name is a placeholder: its own name.
/// </summary>
public static class FileNames
{
    private static ServiceSettings serviceSettings;

    /// <summary>The accounts file name.</summary>
    public static string E() { return "FileNames.E"; }

    /// <summary>The mapped drives file name.</summary>
    public static string e() { return "FileNames.e"; }

    /// <summary>The SSL ignore list file name.</summary>
    public static string G() { return "FileNames.G"; }

    /// <summary>The service name.</summary>
    public static string C() { return "FileNames.C"; }

    /// <summary>The disk driver's product id.</summary>
    public static string b() { return "FileNames.b"; }

    /// <summary>The settings folder under the user's local application data.</summary>
    public static string H() { return "FileNames.H"; }

    /// <summary>The remoting port and object name.</summary>
    public static string c() { return "FileNames.c"; }

    /// <summary>The service settings, read from their file on first use.</summary>
    public static ServiceSettings L()
    {
        return serviceSettings ?? (serviceSettings = ServiceSettings.Load(ServiceSettingsFile()));
    }

    /// <summary>Reads the service settings from their file again.</summary>
    public static void M()
    {
        serviceSettings = ServiceSettings.Load(ServiceSettingsFile());
    }

    /// <summary>Saves the service settings to their file.</summary>
    public static void m()
    {
        ServiceSettings.Save(L(), ServiceSettingsFile());
    }

    private static string ServiceSettingsFile()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FileNames.L");
    }
}
