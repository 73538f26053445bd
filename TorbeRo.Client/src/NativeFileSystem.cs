using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A file or folder of the local file system by its full path. The one-letter members are the
/// names some files call them by: c() = FullPathName, a() / A(attributes) = FileAttributes get / set,
/// ak() = exists, aK() = delete, a(path) = move to.
/// </summary>
public interface IFileSystemEntry
{
    string c();
    FileAttributes a();
    void A(FileAttributes attributes);
    bool ak();
    void aK();
}

/// <summary>
/// What a local file and a local folder share, over their FileSystemInfo.
/// </summary>
public abstract class NativeEntry<T> : IFileSystemEntry where T : FileSystemInfo
{
    protected readonly T info;

    protected NativeEntry(T info)
    {
        this.info = info;
    }

    public string FullPathName
    {
        get { return info.FullName; }
    }

    public string Name
    {
        get { return info.Name; }
    }

    /// <summary>
    /// True when the file or folder exists (on this machine's file system).
    /// </summary>
    public bool IsExistAndLocal()
    {
        info.Refresh();
        return info.Exists;
    }

    public DateTime LastWriteTimeUtc
    {
        get { return info.LastWriteTimeUtc; }
    }

    public FileAttributes FileAttributes
    {
        get { return info.Attributes; }
        set { info.Attributes = value; }
    }

    public abstract void Delete();

    string IFileSystemEntry.c() { return FullPathName; }
    FileAttributes IFileSystemEntry.a() { return FileAttributes; }
    void IFileSystemEntry.A(FileAttributes attributes) { FileAttributes = attributes; }
    bool IFileSystemEntry.ak() { return IsExistAndLocal(); }
    void IFileSystemEntry.aK() { Delete(); }
}

/// <summary>
/// A folder of the local file system.
/// </summary>
public class NativeDirectory : NativeEntry<DirectoryInfo>
{
    public NativeDirectory(string path)
        : base(new DirectoryInfo(path))
    {
    }

    public DateTime ModifiedTimeUtc
    {
        get { return Directory.GetLastWriteTimeUtc(FullPathName); }
        set { Directory.SetLastWriteTimeUtc(FullPathName, value); }
    }

    public DateTime CreationTimeUtc
    {
        get { return Directory.GetCreationTimeUtc(FullPathName); }
        set { Directory.SetCreationTimeUtc(FullPathName, value); }
    }

    public void Create()
    {
        info.Create();
    }

    public override void Delete()
    {
        info.Delete(true);
    }

    public void Delete(bool recursive)
    {
        info.Delete(recursive);
    }

    public void Rename(string newPath)
    {
        info.MoveTo(newPath);
    }

    public NativeDirectory[] Directories(string pattern, SearchOption option)
    {
        DirectoryInfo[] found = info.GetDirectories(pattern, option);
        NativeDirectory[] result = new NativeDirectory[found.Length];
        for (int i = 0; i < found.Length; i++)
        {
            result[i] = new NativeDirectory(found[i].FullName);
        }
        return result;
    }

    public NativeFile[] Files(string pattern, SearchOption option)
    {
        FileInfo[] found = info.GetFiles(pattern, option);
        NativeFile[] result = new NativeFile[found.Length];
        for (int i = 0; i < found.Length; i++)
        {
            result[i] = new NativeFile(found[i].FullName);
        }
        return result;
    }

    public string[] GetFileNames()
    {
        return Directory.GetFiles(FullPathName);
    }
}

/// <summary>
/// A file of the local file system.
/// </summary>
public class NativeFile : NativeEntry<FileInfo>
{
    public NativeFile(string path)
        : base(new FileInfo(path))
    {
    }

    public long Length
    {
        get { return info.Length; }
    }

    /// <summary>
    /// The file's length in bytes.
    /// </summary>
    public long G()
    {
        return Length;
    }

    /// <summary>
    /// Moves the file to the path, replacing a file that is there.
    /// </summary>
    public void a(string newPath)
    {
        if (File.Exists(newPath))
        {
            File.Delete(newPath);
        }
        info.MoveTo(newPath);
    }

    public override void Delete()
    {
        if (info.Exists)
        {
            info.Delete();
        }
    }
}

/// <summary>
/// A FileStream over a local file; d() is the path it was opened on.
/// </summary>
public class LocalFileStream : FileStream
{
    private readonly string path;

    public LocalFileStream(string path, FileMode mode)
        : base(path, mode)
    {
        this.path = path;
    }

    public LocalFileStream(string path, FileMode mode, FileAccess access)
        : base(path, mode, access)
    {
        this.path = path;
    }

    public LocalFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
        : base(path, mode, access, share, bufferSize, options)
    {
        this.path = path;
    }

    public string d()
    {
        return path;
    }
}

/// <summary>
/// File operations on local paths: A(path, bufferSize, options) creates a file stream, A(path,
/// streamPath, time) sets a file's modification time, B(from, to) moves a file, b(path) and
/// DeleteFile(path) delete one.
/// </summary>
public static class FileOperations
{
    public static LocalFileStream A(string path, int bufferSize, FileOptions options)
    {
        return new LocalFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, bufferSize, options);
    }

    /// <summary>
    /// Sets the last write time of the file at path (the stream's path is the same file while it
    /// is still open; it is not used).
    /// </summary>
    public static void A(string path, string openPath, DateTime time)
    {
        File.SetLastWriteTime(path, time);
    }

    /// <summary>
    /// Opens the file at path.
    /// </summary>
    public static Stream A(string path, FileMode mode, FileAccess access, FileShare share)
    {
        return new LocalFileStream(path, mode, access, share, 4096, FileOptions.None);
    }

    /// <summary>
    /// Creates the file at path (replacing one that is there) for writing.
    /// </summary>
    public static Stream a(string path)
    {
        return new LocalFileStream(path, FileMode.Create, FileAccess.Write);
    }

    public static bool C(string path)
    {
        return File.Exists(path);
    }

    public static void B(string from, string to)
    {
        File.Move(from, to);
    }

    public static void b(string path)
    {
        DeleteFile(path);
    }

    public static void DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}

/// <summary>
/// Local paths of files and of the parts a chunked transfer keeps beside them.
/// </summary>
public static class ChunkPathBuilder
{
    public static string Combine(string folder, string name)
    {
        if (string.IsNullOrEmpty(folder))
        {
            return name;
        }
        return Path.Combine(folder, (name ?? string.Empty).TrimStart('\\', '/'));
    }

    /// <summary>
    /// The path of a part file: the part's name in the folder.
    /// </summary>
    public static string ConstructPartName(string folder, string partName)
    {
        return Combine(folder, partName);
    }

    public static string a(string folder, string partName)
    {
        return ConstructPartName(folder, partName);
    }

    /// <summary>
    /// The name with the characters a local file name cannot hold replaced by '_'.
    /// </summary>
    public static string NormalizeName(string name)
    {
        char[] invalid = Path.GetInvalidFileNameChars();
        char[] chars = (name ?? string.Empty).ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (Array.IndexOf(invalid, chars[i]) >= 0)
            {
                chars[i] = '_';
            }
        }
        return new string(chars);
    }
}

/// <summary>
/// Temporary streams for data on its way to the storage: in memory when small, in a temporary file
/// (deleted on close) otherwise.
/// </summary>
public class TempStreamFactory
{
    private const long MemoryLimit = 4 * 1024 * 1024;
    private static readonly TempStreamFactory instance = new TempStreamFactory();

    public static TempStreamFactory Instance()
    {
        return instance;
    }

    public static TempStreamFactory A()
    {
        return instance;
    }

    public Stream CreateStream(long expectedSize)
    {
        if (expectedSize >= 0 && expectedSize <= MemoryLimit)
        {
            return new MemoryStream();
        }
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        return new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 65536, FileOptions.DeleteOnClose);
    }

    public Stream A(long expectedSize)
    {
        return CreateStream(expectedSize);
    }
}

/// <summary>
/// Storage path helpers: the parent of a path, a name mask test, and the last part of a path.
/// </summary>
public static class PathHelper
{
    /// <summary>
    /// The local path of a file in a folder.
    /// </summary>
    public static string a(string folder, string name)
    {
        return Path.Combine(folder, name);
    }

    public static string GetParentPath(string path, char delimiter)
    {
        string trimmed = (path ?? string.Empty).TrimEnd(delimiter);
        int index = trimmed.LastIndexOf(delimiter);
        return index < 0 ? string.Empty : trimmed.Substring(0, index);
    }

    /// <summary>
    /// True when the name matches the wildcard mask (* and ?), ignoring case.
    /// </summary>
    public static bool MatchesMask(string name, string mask)
    {
        string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        return System.Text.RegularExpressions.Regex.IsMatch(name ?? string.Empty, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// The last part of the path.
    /// </summary>
    public static string B(string path, char delimiter)
    {
        string trimmed = (path ?? string.Empty).TrimEnd(delimiter);
        int index = trimmed.LastIndexOf(delimiter);
        return index < 0 ? trimmed : trimmed.Substring(index + 1);
    }

    /// <summary>
    /// Writes the date as ModifiedDateHeader writes it (the form IOFile.GetModifiedTime reads) as
    /// the value of headerName, creating the collection when there is none; a null headerName
    /// writes nothing.
    /// </summary>
    public static void A(ref CaseInsensitiveDictionary headers, DateTime date, string headerName)
    {
        if (headerName == null)
        {
            return;
        }
        if (headers == null)
        {
            headers = new CaseInsensitiveDictionary(false);
        }
        headers[headerName] = date.ToUniversalTime().ToString(Resources2.StringTable.GetString391(), System.Globalization.CultureInfo.InvariantCulture);
    }
}
