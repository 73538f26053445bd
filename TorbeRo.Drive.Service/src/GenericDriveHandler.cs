using TorbeRo.Client.Options;

/// <summary>
/// The drive handler of every other account: the provider of the account's own kind, chosen as the
/// options program's StorageProviderFactory chooses it (a local folder, Nirvanix, the OpenStack
/// family); the S3 family, and any kind the S3 client refuses, through the S3 client's provider.
/// </summary>
public class GenericDriveHandler : CloudDriveHandler
{
    public GenericDriveHandler(Settings account) : base(account)
    {
    }

    protected override StorageProviderBase CreateProvider(Settings account)
    {
        if (account is PhysicalFileSettings) return new LocalInstance(account);
        if (account is OpenStackSettings) return new CloudProvider((OpenStackSettings)account);
        if (account is NirvanixSettings) return new NirvanixFolderProvider(account);
        return new S3Storage(account);
    }
}
