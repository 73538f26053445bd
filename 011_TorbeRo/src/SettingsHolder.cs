public class SettingsHolder
{
    public SettingsHolder()
    {
        // New holders start at Debug level until changed.
        Mode = LogLevel.Debug;
    }

    public LogLevel Mode { get; set; }
}
