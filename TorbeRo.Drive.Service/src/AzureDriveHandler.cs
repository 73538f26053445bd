using TorbeRo.Client.Options;

/// <summary>
/// The drive handler of Azure blob storage accounts: the Azure client's provider.
/// </summary>
public class AzureDriveHandler : CloudDriveHandler
{
    public AzureDriveHandler(Settings account) : base(account)
    {
    }

    protected override StorageProviderBase CreateProvider(Settings account)
    {
        return new AzureFileSystemProvider(account);
    }
}
