using System;
using System.Collections.Generic;
using System.Management;

/// <summary>
/// Facts about this machine for the diagnostic report.
/// </summary>
internal static class MachineInfo
{
    public static bool Is64BitSystem()
    {
        return Environment.Is64BitOperatingSystem;
    }

    public static string GetMachineId()
    {
        return Environment.MachineName;
    }

    /// <summary>
    /// The plug-and-play ids of the video adapters, separated by "; ". WMI errors reach the caller.
    /// </summary>
    public static string GetVideoAdapterIds()
    {
        List<string> ids = new List<string>();
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT PNPDeviceID FROM Win32_VideoController"))
        using (ManagementObjectCollection adapters = searcher.Get())
        {
            foreach (ManagementBaseObject adapter in adapters)
            {
                ids.Add(Convert.ToString(adapter["PNPDeviceID"]));
            }
        }
        return string.Join("; ", ids.ToArray());
    }
}
