using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using Settings = TorbeRo.Client.Options.Settings;

/// <summary>
/// A file of the local file system (the "My Computer" account): read and written in place, its
/// last write time kept from the source on upload. Local files are stored plain, so they are never
/// compressed or encrypted.
/// </summary>
public class LocalFile : IOFile, IUploader
{
    private static readonly LocalHeaderMap headerMap = new LocalHeaderMap();
    private Process process;

    public LocalFile(Settings settings, string path)
    {
        ApplySettings(settings);
        AssignKind(ObjectType.File);
        this.path = FixPath(path);
        FileName = this.path;
        NativeFile file = new NativeFile(this.path);
        if (file.IsExistAndLocal())
        {
            knownSize = file.Length;
            modifiedTime = file.LastWriteTimeUtc;
        }
    }

    /// <summary>
    /// The path with '/' turned into the local separator and without a trailing separator.
    /// </summary>
    public static string FixPath(string path)
    {
        if (path == null)
        {
            return null;
        }
        string fixedPath = path.Replace('/', System.IO.Path.DirectorySeparatorChar);
        return fixedPath.Length > 1 ? fixedPath.TrimEnd(System.IO.Path.DirectorySeparatorChar) : fixedPath;
    }

    /// <summary>
    /// As FixPath, but a path of at most minLength characters (a drive root such as "C:\") keeps
    /// its separator.
    /// </summary>
    public static string FixPath(string path, int minLength)
    {
        if (path == null || path.Length <= minLength)
        {
            return path == null ? null : path.Replace('/', System.IO.Path.DirectorySeparatorChar);
        }
        return FixPath(path);
    }

    /// <summary>
    /// Shows the folder in the desktop's file manager.
    /// </summary>
    public static void OpenSelectedFolder(string folder)
    {
        Process.Start(folder);
    }

    /// <summary>
    /// Opens the file with the program the desktop associates with it; Completed is raised when
    /// that program exits.
    /// </summary>
    public void D()
    {
        process = new Process();
        process.StartInfo = new ProcessStartInfo(Key) { UseShellExecute = true };
        process.EnableRaisingEvents = true;
        process.Exited += delegate { Remove2(); };
        process.Start();
    }

    /// <summary>
    /// True once the program D() started for the file has exited.
    /// </summary>
    public bool IsCanceled
    {
        get { return process != null && process.HasExited; }
    }

    public override string Name
    {
        get { return System.IO.Path.GetFileName(path); }
    }

    public override string Key
    {
        get { return path; }
    }

    /// <summary>
    /// The file's name within its folder (what a copy names its target by); Key and FullPath give
    /// the whole local path.
    /// </summary>
    public override string Path
    {
        get { return Name; }
    }

    public override string FullPath
    {
        get { return path; }
    }

    /// <summary>
    /// True when the file exists (the member every node answers whether it exists with).
    /// </summary>
    public override bool IsDirectory
    {
        get { return File.Exists(path); }
    }

    public override CloudNode Parent
    {
        get
        {
            if (parent == null)
            {
                string folder = System.IO.Path.GetDirectoryName(path);
                if (folder != null)
                {
                    parent = new LocalFolder(Settings, folder);
                }
            }
            return parent;
        }
    }

    public override long GetBaseSize()
    {
        NativeFile file = new NativeFile(path);
        return file.IsExistAndLocal() ? file.Length : knownSize;
    }

    public override long GetSize()
    {
        return GetBaseSize();
    }

    public override bool IsCompressed()
    {
        return false;
    }

    public override bool IsEncrypted()
    {
        return false;
    }

    public override DateTime GetLastWriteTime()
    {
        return File.GetLastWriteTime(path);
    }

    public override HeaderSet Headers
    {
        get { return new HeaderSet(); }
    }

    public override IHeaderCollection GetHeaderMap()
    {
        return headerMap;
    }

    public override Stream OpenStream(CancelToken callerInfo)
    {
        return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
    }

    protected override void LoadAcl()
    {
        acl = new TorbeRo.Client.Security.FakeCloudClientACL();
    }

    public override CommandExecutor GetItemState()
    {
        return CopyCommandFactory.CreateSyncArgs();
    }

    public override StorageProviderBase GetChildren()
    {
        return new LocalInstance(Settings ?? PhysicalFileSettings.Default);
    }

    /// <summary>
    /// Renames the file within its folder.
    /// </summary>
    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        string target = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), name);
        File.Move(path, target);
        path = target;
        FileName = target;
    }

    /// <summary>
    /// Deletes the file.
    /// </summary>
    public override void RemoveWith(ResumableRangeTracker options)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Writes the stream as the file's content (through a temporary file beside it, so a failed
    /// write leaves the old content) and sets the modification time the headers carry.
    /// </summary>
    public void Upload(Stream stream, long length, ResumableRangeTracker tracker, CommandObserver observer)
    {
        string folder = System.IO.Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        string temp = path + ".part";
        using (FileStream output = new FileStream(temp, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            Base64Helper.A(stream, output, tracker, true);
        }
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.Move(temp, path);

        if (observer != null)
        {
            CaseInsensitiveDictionary headers = observer.CompleteHeaderProvider();
            string modified;
            DateTime time;
            if (headers.TryGetValue(headerMap.CacheControl(), out modified) &&
                DateTime.TryParseExact(modified, Resources2.StringTable.GetString391(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out time))
            {
                File.SetLastWriteTimeUtc(path, time.ToUniversalTime());
            }
        }
        knownSize = new NativeFile(path).Length;
    }

    public IHeaderCollection UploadOptions()
    {
        return headerMap;
    }

    public override string ToString()
    {
        return path;
    }

    /// <summary>
    /// Names of the values a local file keeps: only the modification time (CacheControl) is
    /// applied; local files keep no size or manifest headers.
    /// </summary>
    private class LocalHeaderMap : NameMatcher
    {
        public override string ContentType() { return "x-size"; }
        public override string ContentEncoding() { return "x-original-size"; }
        public override string CacheControl() { return "x-modified"; }
        public override string ETag() { return "x-manifest"; }
        public override string LastModified() { return "x-manifest-legacy"; }
    }
}
