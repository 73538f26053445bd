using System;
using TorbeRo.Client.Options;

/// <summary>
/// The drive handler of Dropbox accounts. This program holds no Dropbox storage client, so the
/// drive's storage refuses every call.
/// </summary>
public class DropboxDriveHandler : CloudDriveHandler
{
    public DropboxDriveHandler(Settings account) : base(account)
    {
    }

    protected override StorageProviderBase CreateProvider(Settings account)
    {
        throw new NotSupportedException("This program has no Dropbox storage client: the drive of account '" + account.Name + "' cannot reach its storage.");
    }
}
