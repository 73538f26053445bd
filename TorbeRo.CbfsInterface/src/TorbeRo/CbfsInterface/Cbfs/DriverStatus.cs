using System.Reflection;

namespace TorbeRo.CbfsInterface.Cbfs {
    /// <summary>
    /// Values 1 to 7 follow the Win32 SERVICE_* state codes; NotInstalled and Unknown lie outside
    /// that range and are set apart.
    /// </summary>
    [Obfuscation]
    public enum DriverStatus {
        NotInstalled = 0,
        Stopped = 1,
        StopPending = 3,
        StartPending = 2,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
        Unknown = 999,
        // Names the service and the options program read: an installed, running driver, and none.
        Active = Running,
        CurrentVersionInstalled = Running,
        DriverNotInstalled = NotInstalled
    }
}
