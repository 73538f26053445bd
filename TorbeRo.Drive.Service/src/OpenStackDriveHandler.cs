using TorbeRo.Client.Options;

/// <summary>
/// The drive handler of OpenStack Swift accounts: the OpenStack client's provider.
/// </summary>
public class OpenStackDriveHandler : CloudDriveHandler
{
    public OpenStackDriveHandler(OpenStackSettings account) : base(account)
    {
    }

    protected override StorageProviderBase CreateProvider(Settings account)
    {
        return new CloudProvider((OpenStackSettings)account);
    }
}
