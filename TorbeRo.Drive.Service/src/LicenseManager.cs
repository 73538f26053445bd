using TorbeRo.Drive.Options;

/// <summary>
/// The licence and trial state the service runs under, read from the licence data file that the
/// options program writes (LicenseSettings). Only the vendor's licensing service can confirm an
/// activation or trial key, and it cannot be reached from this build (its calls fail), so no key in
/// the file counts here: the service is never licensed, and a trial key that is there is of unknown
/// state. The gate in ServiceHost.RunService therefore mounts no drive at start.
/// </summary>
internal static class LicenseManager
{
    /// <summary>
    /// Whether the service is licensed: an activation key the licensing service has confirmed.
    /// </summary>
    public static bool A()
    {
        return false;
    }

    /// <summary>
    /// The trial's state: not started while the file holds no trial key, unknown while the key
    /// cannot be confirmed.
    /// </summary>
    public static TrialInfo C()
    {
        return string.IsNullOrEmpty(LicenseSettings.Instance.TrialKey) ? TrialInfo.NotStarted : TrialInfo.Unknown;
    }
}
