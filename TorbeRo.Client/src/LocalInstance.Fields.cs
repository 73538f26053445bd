using TorbeRo.Client.Options;

/// <summary>
/// The account the local provider serves (always the physical file settings).
/// </summary>
public partial class LocalInstance
{
    private PhysicalFileSettings physicalSettings
    {
        get { return (PhysicalFileSettings)GetSettings(); }
        set { SetSettings(value); }
    }
}
