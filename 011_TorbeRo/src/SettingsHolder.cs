public class SettingsHolder
{
    public SettingsHolder()
    {
        // New holders start at Debug level until changed.
        Mode = DateHeaderMode.Debug;
    }

    public DateHeaderMode Mode { get; set; }
}
