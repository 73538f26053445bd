public class SettingsHolder
{
    public SettingsHolder()
    {
        // New holders start at Debug level until changed.
        Mode = DateHeaderMode.Debug;
    }

    public DateHeaderMode Mode { get; set; }

    /// <summary>How the modification date is written into uploads (Mode).</summary>
    public DateHeaderMode GetModifiedDateMode()
    {
        return Mode;
    }
}
