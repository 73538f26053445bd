/*
 * Wraps a cached file for the FTP provider; the path constructor also marks the node's kind as
 * File.
 */
using TorbeRo.Client.IO;

public class FileItem : CachedFile
{
    public FileItem(FtpStorageProvider provider)
        : base(provider, null)
    {
    }

    public FileItem(FtpStorageProvider provider, string path)
        : base(provider, path)
    {
        base.AssignKind(ObjectType.File);
    }
}
