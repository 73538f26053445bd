using TorbeRo.Client.Options;

/// <summary>
/// The drive handler of Google storage accounts: the Google client's provider.
/// </summary>
public class GoogleDriveHandler : CloudDriveHandler
{
    public GoogleDriveHandler(Settings account) : base(account)
    {
    }

    protected override StorageProviderBase CreateProvider(Settings account)
    {
        return new GoogleStorageProvider(account);
    }
}
