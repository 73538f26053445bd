// Stand-in for the callback file system driver's installation calls. No driver is installed: an
// install is recorded as a file in the stand-in's state folder (CALLBACKFS_STATE_DIR, or
// CommonApplicationData/CallbackFS), so the service and the options program, which run as separate
// processes, see the same state. An installed stand-in driver reports itself running.
using System;
using System.IO;

namespace CallbackFS
{
    public partial class CallbackFileSystem
    {
        /// <summary>The Windows service state code of a running driver.</summary>
        public const int DriverRunning = 4;

        private static string StateFolder()
        {
            string folder = Environment.GetEnvironmentVariable("CALLBACKFS_STATE_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CallbackFS");
            }
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string StateFile(string name, string extension)
        {
            if (string.IsNullOrEmpty(name)) throw new ECBFSError(ErrorInvalidParameter, "No name.");
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return Path.Combine(StateFolder(), name + extension);
        }

        private static Version DriverVersion()
        {
            return typeof(CallbackFileSystem).Assembly.GetName().Version;
        }

        public static void InstallDriver(string productId, out bool rebootNeeded)
        {
            File.WriteAllText(StateFile(productId, ".driver"), DriverVersion().ToString());
            rebootNeeded = false;
        }

        public static void UninstallDriver(string productId, out bool rebootNeeded)
        {
            File.Delete(StateFile(productId, ".driver"));
            rebootNeeded = false;
        }

        /// <summary>The date the driver's licence runs out. The stand-in driver holds no licence, so
        /// its licence has always run out.</summary>
        public static DateTime GetExpirationDate()
        {
            return DateTime.MinValue;
        }

        /// <summary>False when the driver is not installed for the product; otherwise its version
        /// and service state.</summary>
        public static bool GetDriverStatus(string productId, out Version version, out int serviceState)
        {
            string file = StateFile(productId, ".driver");
            version = null;
            serviceState = 0;
            if (!File.Exists(file)) return false;
            version = new Version(File.ReadAllText(file).Trim());
            serviceState = DriverRunning;
            return true;
        }

        /// <summary>The library's start in a process whose drives mount through the product's
        /// driver: it fails when that driver is not installed.</summary>
        public static void Initialize(string productId)
        {
            if (!File.Exists(StateFile(productId, ".driver"))) throw new ECBFSError(ErrorNotReady, "The driver is not installed.");
        }

        public static void InstallIcon(string iconPath, string iconId, out bool rebootNeeded)
        {
            File.Copy(iconPath, StateFile(iconId, ".ico"), true);
            rebootNeeded = false;
        }

        public static void UninstallIcon(string iconId, out bool rebootNeeded)
        {
            File.Delete(StateFile(iconId, ".ico"));
            rebootNeeded = false;
        }
    }
}
