using System.Reflection;
using System.Resources;


namespace TorbeRo.Drive.Utils
{
    /// <summary>
    /// Obfuscation suppressed because drive installation script uses string names of the driver statuses.
    /// </summary>
    [Obfuscation]
    public enum DriverStatus
    {
        /// <summary>
        /// Values 1 to 7 follow the Windows service state codes in order; NotInstalled and Unknown
        /// fall outside them.
        /// </summary>
        NotInstalled=0,
        Stopped=1,
        StopPending=3,
        StartPending=2,
        Running=4,
        ContinuePending=5,
        PausePending=6,
        Paused=7,
        Unknown=999
    }

}
