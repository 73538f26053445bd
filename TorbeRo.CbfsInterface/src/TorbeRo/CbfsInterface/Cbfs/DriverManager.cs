using System;
using CallbackFS;

namespace TorbeRo.CbfsInterface.Cbfs
{
    /// <summary>
    /// Installs, removes and queries the virtual disk driver and its drive icon for a product.
    /// </summary>
    public static class DriverManager
    {
        /// <summary>
        /// NotInstalled when the driver is missing; otherwise the driver's service state, with its
        /// version.
        /// </summary>
        public static DriverStatus GetVirtualDiskDriverStatus(string productId, out Version version)
        {
            int serviceState;
            if (!CallbackFileSystem.GetDriverStatus(productId, out version, out serviceState))
            {
                return DriverStatus.NotInstalled;
            }
            return Enum.IsDefined(typeof(DriverStatus), serviceState) ? (DriverStatus)serviceState : DriverStatus.Unknown;
        }

        /// <summary>The date the driver's licence runs out.</summary>
        public static DateTime GetExpirationDate()
        {
            return CallbackFileSystem.GetExpirationDate();
        }

        public static void InstallVirtualDiskDriver(string productId, out bool needReboot)
        {
            CallbackFileSystem.InstallDriver(productId, out needReboot);
        }

        public static void UninstallVirtualDiskDriver(string productId, out bool needReboot)
        {
            CallbackFileSystem.UninstallDriver(productId, out needReboot);
        }

        public static void InstallDriveIcon(string iconPath, string iconId, ref bool needReboot)
        {
            bool reboot;
            CallbackFileSystem.InstallIcon(iconPath, iconId, out reboot);
            needReboot |= reboot;
        }

        public static void RemoveDriveIconFromRegistry(string iconId, ref bool needReboot)
        {
            bool reboot;
            CallbackFileSystem.UninstallIcon(iconId, out reboot);
            needReboot |= reboot;
        }
    }
}
