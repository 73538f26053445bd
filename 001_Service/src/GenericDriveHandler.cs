using TorbeRo.Client.Options;

/// <summary>
/// The drive handler of every other account: a local folder (PhysicalFile) through the local file
/// provider, the S3 family through the S3 client's provider.
/// </summary>
public class GenericDriveHandler : CloudDriveHandler
{
    public GenericDriveHandler(Settings account) : base(account)
    {
    }

    protected override StorageProviderBase CreateProvider(Settings account)
    {
        if (account is PhysicalFileSettings)
        {
            return new LocalInstance(account);
        }
        return new S3Storage(account);
    }
}
