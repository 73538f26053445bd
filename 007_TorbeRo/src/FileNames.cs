using System;
using System.IO;
using TorbeRo.Drive.Options;

/// <summary>
/// The hidden names the options program shares with the service: the settings files, the settings
/// folder, the remoting port, the service and the driver's product id. Each name accessor returns
/// its own name as a placeholder. Asked of 006 (REQUESTS-006.md), where the service can use the same
/// accessors; this file goes once 006 holds the class.
/// </summary>
public static class FileNames
{
    private static ServiceSettings s_serviceSettings;

    /// <summary>The accounts file name.</summary>
    public static string E() { return "FileNames.E"; }

    /// <summary>The drives file name.</summary>
    public static string e() { return "FileNames.e"; }

    /// <summary>The SSL ignore list file name.</summary>
    public static string G() { return "FileNames.G"; }

    /// <summary>The service name.</summary>
    public static string C() { return "FileNames.C"; }

    /// <summary>The disk driver's product id.</summary>
    public static string b() { return "FileNames.b"; }

    /// <summary>The remoting port / object name.</summary>
    public static string c() { return "FileNames.c"; }

    /// <summary>The settings folder name, under the user's and the machine's application data.</summary>
    public static string H() { return "FileNames.H"; }

    /// <summary>The service settings file.</summary>
    private static string ServiceSettingsPath()
    {
        return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), H()), "FileNames.h");
    }

    /// <summary>The service settings, read once from their file.</summary>
    public static ServiceSettings L()
    {
        return s_serviceSettings ?? (s_serviceSettings = ServiceSettings.Load(ServiceSettingsPath()));
    }

    /// <summary>Writes the service settings to their file.</summary>
    public static void m()
    {
        ServiceSettings.Save(L(), ServiceSettingsPath());
    }

    /// <summary>Reads the service settings from their file again.</summary>
    public static void M()
    {
        s_serviceSettings = ServiceSettings.Load(ServiceSettingsPath());
    }
}
