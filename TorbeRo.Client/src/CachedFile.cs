using System;
using System.IO;
using TorbeRo.Client.FtpClient;
using TorbeRo.Client.IO;

/// <summary>
/// A file on an FTP server, as a folder's listing or a path names it: read, written, renamed and
/// deleted through the provider's FTP client. The path is the file's full remote path.
/// </summary>
public class CachedFile : IOFile, IUploader
{
    private static readonly FtpHeaderMap headerMap = new FtpHeaderMap();
    private readonly FtpStorageProvider provider;
    private string remotePath;
    private FileTypes fileType = FileTypes.Regular;

    public CachedFile(FtpStorageProvider provider, string path)
    {
        this.provider = provider;
        ApplySettings(((StorageProviderBase)provider).GetSettings());
        SetPath(path);
    }

    private void SetPath(string value)
    {
        remotePath = value;
        FileName = value;
        if (string.IsNullOrEmpty(value))
        {
            path = value;
            return;
        }
        string[] parts = value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        path = parts.Length > 0 ? parts[parts.Length - 1] : value;
    }

    public FileTypes GetFileType()
    {
        return fileType;
    }

    public void SetFileType(FileTypes value)
    {
        fileType = value;
    }

    public override string Name
    {
        get { return path; }
    }

    public override string Key
    {
        get { return remotePath; }
    }

    public override string FullPath
    {
        get { return remotePath; }
    }

    /// <summary>
    /// True when the file exists on the server.
    /// </summary>
    public override bool IsDirectory
    {
        get { return provider.GetSettings().FileExists(remotePath, null); }
    }

    public override Stream OpenStream(CancelToken callerInfo)
    {
        return provider.GetSettings().DownloadFile(remotePath, 0, callerInfo);
    }

    protected override void LoadAcl()
    {
        acl = new TorbeRo.Client.Security.FakeCloudClientACL();
    }

    public override CommandExecutor GetItemState()
    {
        return CommandFactory.CreateSyncArgs;
    }

    public override StorageProviderBase GetChildren()
    {
        return provider;
    }

    /// <summary>
    /// Renames the file within its folder.
    /// </summary>
    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        string folder = Parent != null ? Parent.FullPath : PathHelper.GetParentPath(remotePath, '/');
        string target = PathHelper2.CombinePaths(folder, name);
        provider.GetSettings().RenameFile(remotePath, target, options);
        SetPath(target);
    }

    public override void RemoveWith(ResumableRangeTracker options)
    {
        provider.GetSettings().DeleteFile(remotePath, options);
    }

    /// <summary>
    /// Stores the stream as the file's content.
    /// </summary>
    public void Upload(Stream stream, long length, ResumableRangeTracker tracker, CommandObserver observer)
    {
        provider.GetSettings().UploadFile(remotePath, stream, length, tracker);
        knownSize = length;
        modifiedTime = DateTime.UtcNow;
    }

    public IHeaderCollection UploadOptions()
    {
        return headerMap;
    }

    public override HeaderSet Headers
    {
        get { return new HeaderSet(); }
    }

    public override IHeaderCollection GetHeaderMap()
    {
        return headerMap;
    }

    public override bool IsCompressed()
    {
        return false;
    }

    public override bool IsEncrypted()
    {
        return false;
    }

    public override long GetSize()
    {
        return GetBaseSize();
    }

    public override string ToString()
    {
        return remotePath;
    }

    /// <summary>
    /// An FTP server keeps no headers with a file: the names are those of a local file, and no
    /// value is stored under them.
    /// </summary>
    private class FtpHeaderMap : NameMatcher
    {
        public override string ContentType() { return "x-size"; }
        public override string ContentEncoding() { return "x-original-size"; }
        public override string CacheControl() { return "x-modified"; }
        public override string ETag() { return "x-manifest"; }
        public override string LastModified() { return "x-manifest-legacy"; }
    }
}
