/*
 * Holds process-wide SettingsHolder and GlacierOptions instances, each created on first get under
 * a double-checked lock on _Lock; the volatile fields make a fully built object visible to other
 * threads.
 */
using TorbeRo.S3Client.Options;

public static class Settings2
{
    private static volatile SettingsHolder _Settings;

    private static volatile GlacierOptions _GlacierOptions;

    public static SettingsHolder GetSettings()
    {
        if (_Settings == null)
            lock (_Lock)
                if (_Settings == null)
                    _Settings = new SettingsHolder();
        return _Settings;
    }

    public static GlacierOptions GetGlacierOptions()
    {
        if (_GlacierOptions == null)
            lock (_Lock)
                if (_GlacierOptions == null)
                    _GlacierOptions = new GlacierOptions();
        return _GlacierOptions;
    }

    /// <summary>
    /// Writes without the lock; passing null makes the next GetGlacierOptions create a fresh
    /// default.
    /// </summary>
    public static void SetGlacierOptions(GlacierOptions value) => _GlacierOptions = value;

    private readonly static object _Lock = new object();
}
