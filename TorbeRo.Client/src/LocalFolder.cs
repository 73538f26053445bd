/*
 * Represents a folder on the local disk as a storage node; a null path stands for a root node
 * whose children are the machine's drives. Each property and listing method wraps the stored path
 * in a new NativeDirectory, so nothing about the disk is cached except the HasChildren answer.
 * Listing methods build child LocalFolder or LocalFile objects that share this folder's Settings
 * and point back to it as parent. They skip hidden entries when the global option asks for it.
 * EnumerateDescendants walks the tree with an explicit stack, yielding each folder's files before
 * the folder itself. Refresh and RemoveWith delete the directory, while DeleteWith and Delete
 * rename it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using Settings = TorbeRo.Client.Options.Settings;
using TorbeRo.Client.Properties;
using Microsoft.VisualBasic.FileIO;
using Resources2;
using SearchOption = System.IO.SearchOption;

public class LocalFolder : StorageFolder
{
    /// <summary>
    /// Cached result of HasChildren; null means not yet computed, and ClearCache puts it back to
    /// null.
    /// </summary>
    private bool? _hasSubFolder;
    /// <summary>
    /// Backing field for VolumeKind; drive entries get it from GetPhysicalDiscUnitType when the
    /// root lists them.
    /// </summary>
    private LogLevel _typeValue;

    /// <summary>
    /// Chains with a null path, which gives the root node that lists drives instead of directories.
    /// </summary>
    public LocalFolder(Settings options) : this(options, null){}

    public LocalFolder(Settings options, string path) : this(options, path, null)
    {}

    /// <summary>
    /// Kind is assigned as Folder before SetParent runs, so SetParent can still override it with
    /// PhisicalDisc for a drive; swapping the two calls would lose that.
    /// </summary>
    public LocalFolder(Settings options, string path, CloudNode parent)
    {
        if (options == null)
        {
            // Thrown before any state is set, so no half-built folder escapes.
            throw new ArgumentNullException(StringTable.GetString418());
        }
        ApplySettings(options);
        path = LocalFile.FixPath(path, 3);
        AssignKind(ObjectType.Folder);
        SetParent(parent);
        if (path != null)
        {
            NativeDirectory halfPath = null;
            // An empty (not null) path maps to the user's Personal folder rather than to the root
            // node.
            if (string.IsNullOrEmpty(path))
            {
                halfPath = new NativeDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }
            else
            {
                try
                {
                    halfPath = new NativeDirectory(path);
                }
                catch(NotSupportedException)
                {
                    this.path = path;
                    return;
                }
            }
            this.path = halfPath.FullPathName;
            if (halfPath.FullPathName == null)
                return;

            // The timestamp is filled only for a directory that exists and is local; otherwise it
            // keeps its default.
            if (halfPath.IsExistAndLocal())
            {
                modifiedTime = halfPath.LastWriteTimeUtc;
            }
        }
    }

    public override string Name
    {
        get
        {
            // The root node has no directory behind it, so it shows a resource string as its name.
            if (path == null)
            {
                return Resources.strRoot;
            }
            var halfPath = new NativeDirectory(path);
            return halfPath.Name;
        }
    }

    [DefaultValue(LogLevel.None)]
    public LogLevel VolumeKind
    {
        get {
            return _typeValue;
        }
        set { _typeValue = value; }
    }

    /// <summary>
    /// Falls back lazily to PhysicalFileSettings.Default when no settings were applied, so children
    /// created from this folder receive those defaults.
    /// </summary>
    public override Settings Settings
    {
        get
        {
            if (base.Settings == null)
            {
                ApplySettings(PhysicalFileSettings.Default);
            }
            return base.Settings;
        }
        set
        {
            base.Settings = value;
        }
    }

    /// <summary>
    /// Ensures the directory exists; the tracker argument is not used.
    /// </summary>
    public override void RefreshCore(ResumableRangeTracker empty)
    {
        Create();
    }

    private void Create()
    {
        var halfPath = new NativeDirectory(path);
        if (!halfPath.IsExistAndLocal())
        {
            halfPath.Create();
        }
    }

    /// <summary>
    /// Starts a process with the parent's full path; does nothing for a folder without a parent.
    /// </summary>
    public void ResetAcl()
    {
        if (Parent != null)
        {
            Process.Start(Parent.FullPath);
        }
    }

    public void Kind()
    {
        LocalFile.OpenSelectedFolder(FullPath);
    }

    /// <summary>
    /// Creating an existing directory is not an error: it is left as is and still returned. The
    /// returned folder has no parent set.
    /// </summary>
    public override StorageFolder CreateFolder(string subDir, ResumableRangeTracker empty)
    {
        var halfPath = new NativeDirectory(ChunkPathBuilder.Combine(path, LocalFile.FixPath(subDir)));
        if (!halfPath.IsExistAndLocal())
        {
            halfPath.Create();
        }
        return new LocalFolder(Settings, halfPath.FullPathName);
    }

    /// <summary>
    /// Despite the name, this removes the directory. The recursive case calls
    /// NativeDirectory.Delete, the other sends Key to the recycle bin, showing only error dialogs.
    /// A missing directory is a no-op, and one removed between the check and the call is swallowed.
    /// </summary>
    public override void Refresh(bool recursive, ResumableRangeTracker empty)
    {
        var dir = new NativeDirectory(path);
        if (dir.IsExistAndLocal())
        {
            try
            {
                if (recursive)
                {
                    dir.Delete();
                }
                else
                {
                    try
                    {
                        FileSystem.DeleteDirectory(Key, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                    }
                    catch (PathTooLongException)
                    {
                        dir.Delete(false);
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Ignores its argument and always performs the recursive delete through Refresh.
    /// </summary>
    public override void SetAutoRefresh(bool recursive)
    {
        Refresh(true, null);
    }

    public override StorageFolder[] SearchFolders(string pattern, SearchOption searchOption)
    {
        var directories = new List<StorageFolder>();
        if (path == null)
        {
            // At the root the pattern is ignored and every drive becomes a child, tagged with its
            // drive kind.
            var drives = DriveInfo.GetDrives();
            for (int i = 0; i < drives.Length; i++)
            {
                var drive = new LocalFolder(Settings, drives[i].Name, this);
                drive._typeValue = GetPhysicalDiscUnitType(drives[i].DriveType);
                directories.Add(drive);
            }
            return directories.ToArray();
        }

        var directory = new NativeDirectory(path);
        // When the pattern equals this folder's own path, the default pattern string is used in
        // its place; an empty formatted result falls back to the same default.
        string sPattern = string.Format(StringTable.GetString433(), path == pattern ? StringTable.GetString348() : pattern);
        if (string.Empty == sPattern) sPattern = StringTable.GetString348();
        NativeDirectory[] halfPaths = directory.Directories(sPattern, searchOption);
        for (int i = 0; i < halfPaths.Length; i++)
        {
            // The hidden-files option is read again for each entry, not once per call.
            if (ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.DontShowHiddenFilesAndFolder)
            {
                if ((halfPaths[i].FileAttributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    continue;
                }
            }
            directories.Add(new LocalFolder(Settings, halfPaths[i].FullPathName, this));
        }
        return directories.ToArray();
    }

    /// <summary>
    /// Lazy twin of SearchFolders with the same root, pattern and hidden-entry rules; no disk
    /// access happens until the caller starts enumerating.
    /// </summary>
    public override IEnumerable<StorageFolder> EnumerateFolders(string pattern, SearchOption searchOption)
    {
        if (path == null)
        {
            var drives = DriveInfo.GetDrives();
            for (int i = 0; i < drives.Length; i++)
            {
                var drive = new LocalFolder(Settings, drives[i].Name, this);
                drive._typeValue = GetPhysicalDiscUnitType(drives[i].DriveType);
                yield return drive;
            }
            yield break;
        }

        var directory = new NativeDirectory(path);
        string sPattern = string.Format(StringTable.GetString433(), path == pattern ? StringTable.GetString348() : pattern);
        if (string.Empty == sPattern) sPattern = StringTable.GetString348();
        foreach (var halfPath in directory.Directories(sPattern, searchOption))
        {
            if (ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.DontShowHiddenFilesAndFolder)
            {
                if ((halfPath.FileAttributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    continue;
                }
            }
            yield return new LocalFolder(Settings, halfPath.FullPathName, this);
        }
    }

    /// <summary>
    /// CDRom maps to Warning, Network to Info, Removable to Debug, and every other type, fixed
    /// disks included, to Error.
    /// </summary>
    private static LogLevel GetPhysicalDiscUnitType(DriveType driveType)
    {
        switch (driveType)
        {
            case DriveType.CDRom:
                return LogLevel.Warning;
            case DriveType.Network:
                return LogLevel.Info;
            case DriveType.Removable:
                return LogLevel.Debug;
            default:
                return LogLevel.Error;
        }
    }

    public override IOFile[] SearchFiles(string pattern, SearchOption searchOption)
    {
        // The root node holds only drives, so it has no files.
        if (path == null)
        {
            return new LocalFile[0];
        }
        var directory = new NativeDirectory(path);
        string sPattern = pattern ?? StringTable.GetString348();
        var fileInfos = directory.Files(sPattern, searchOption);
        var files = new List<IOFile>();
        for (int i = 0; i < fileInfos.Length; i++)
        {
            try
            {
                if (ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.DontShowHiddenFilesAndFolder)
                {
                    if ((fileInfos[i].FileAttributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        continue;
                    }
                }
                IOFile file = new LocalFile(Settings, fileInfos[i].FullPathName);
                file.SetBaseSize(fileInfos[i].Length);
                file.parent = this;
                files.Add(file);
                continue;
            }
            catch (PathTooLongException)
            {
                Logger.Error(StringTable.GetString434(), i, directory.FullPathName);
            }
            catch (Exception e)
            {
                Logger.Error(string.Format(StringTable.GetString435(), directory.FullPathName), e);
                throw;
            }
        }
        return files.ToArray();
    }

    /// <summary>
    /// Unlike SearchFiles, only PathTooLongException is caught here; other exceptions reach the
    /// caller without being logged. A failed entry leaves file null and is skipped.
    /// </summary>
    public override IEnumerable<IOFile> EnumerateFiles(string pattern, SearchOption searchOption)
    {
        if (path == null)
        {
            yield break;
        }
        var directory = new NativeDirectory(path);
        string sPattern = pattern ?? StringTable.GetString348();
        var fileInfos = directory.Files(sPattern, searchOption);
        for (int i = 0; i < fileInfos.Length; i++)
        {
            IOFile file = null;
            try
            {
                if (ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.DontShowHiddenFilesAndFolder)
                {
                    if ((fileInfos[i].FileAttributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        continue;
                    }
                }
                file = new LocalFile(Settings, fileInfos[i].FullPathName);
                file.SetBaseSize(fileInfos[i].Length);
                file.parent = this;
            }
            catch (PathTooLongException)
            {
                Logger.Error(StringTable.GetString434(), i, directory.FullPathName);
            }
            if (file != null)
            {
                yield return file;
            }
        }
        yield break;
    }

    /// <summary>
    /// Folders come first, then files. The cancel token is not used. For example, 3 folders and 2
    /// files give an array of 5 with the files at indexes 3 and 4.
    /// </summary>
    public override CloudNode[] GetItems(CancelToken empty)
    {
        StorageFolder[] folders = base.GetSubFolders(null);
        IOFile[] files = base.GetFiles(null);
        var items = new CloudNode[folders.Length + files.Length];
        folders.CopyTo(items, 0);
        files.CopyTo(items, folders.Length);
        return items;
    }

    /// <summary>
    /// Renames the directory to toPath; the stored path still names the old location afterwards.
    /// </summary>
    public void Delete(string toPath)
    {
        var fileHelper = new NativeDirectory(path);
        fileHelper.Rename(toPath);
    }

    public override void RemoveWith(ResumableRangeTracker empty)
    {
        Refresh(true, empty);
    }

    /// <summary>
    /// Reports false for a path that is missing or not local, so it doubles as an existence check.
    /// </summary>
    public override bool IsDirectory
    {
        get
        {
            var fileHelper = new NativeDirectory(path);
            return fileHelper.IsExistAndLocal();
        }
    }

    /// <summary>
    /// False for the root (no parent) and for drives (whose parent is the root); only folders below
    /// a drive are enabled.
    /// </summary>
    public override bool IsEnabled
    {
        get
        {
            if (Parent == null) return false;
            return !(Parent.Parent == null);
        }
    }

    /// <summary>
    /// The tracker must not be null, as it is used before the try. Compression is switched back off
    /// in finally even when creating the destination folder throws.
    /// </summary>
    public override void TransferWith(StorageFolder toDirectoryClient, string toDirectoryPath, ResumableRangeTracker empty)
    {
        empty.SetUseCompression(true);
        try
        {
            toDirectoryClient.CreateFolder(toDirectoryPath ?? Name);
            var toDir = new NativeDirectory(path);
            // Remove2 runs only when this local directory holds no files.
            if (toDir.GetFileNames().Length == 0)
            {
                Remove2();
            }
        }
        finally
        {
            empty.SetUseCompression(false);
        }
    }

    public override void ClearCache()
    {
        populated = false;
        _hasSubFolder = null;
    }

    /// <summary>
    /// Requires a parent, whose Key is the base of the new name. The stored path is updated only
    /// after the rename succeeds, so later calls target the new location.
    /// </summary>
    public override void DeleteWith(string toDirectoryPath, ResumableRangeTracker empty)
    {
        string directoryPath = ChunkPathBuilder.Combine(Parent.Key, toDirectoryPath);
        var halfPath = new NativeDirectory(Key);
        halfPath.Rename(directoryPath);
        path = directoryPath;
    }

    public override string ToString()
    {
        return path;
    }

    /// <summary>
    /// The root yields an empty key. Otherwise the path goes through NativeDirectory to get a full
    /// path, whereas FullPath returns the stored text unchanged.
    /// </summary>
    public override string Key
    {
        get
        {
            if (path == null)
            {
                return string.Empty;
            }
            return new NativeDirectory(path).FullPathName;
        }
    }

    /// <summary>
    /// Local folders load no access-control data.
    /// </summary>
    protected override void LoadAcl()
    {
    }

    /// <summary>
    /// The pattern is not applied; this returns the same array as GetItems.
    /// </summary>
    public override CloudNode[] GetItemsMatching(string pattern, CancelToken empty)
    {
        var f = GetItems(empty);
        return f;
    }

    /// <summary>
    /// Files are listed only for this level, while subfolders contribute their folder descendants
    /// recursively. A cancel inside the inner loop only ends that loop, and the outer loop checks
    /// again on its next pass.
    /// </summary>
    public override IEnumerable<CloudNode> EnumerateItems(string pattern, CancelToken empty)
    {
        foreach (var subDirectory in EnumerateFolders(pattern, SearchOption.TopDirectoryOnly))
        {
            if (empty != null && empty.IsCancelled()) break;
            foreach (var item in subDirectory.EnumerateItems(pattern, empty))
            {
                if (empty != null && empty.IsCancelled()) break;
                if (item is StorageFolder)
                    yield return item;
            }
            yield return subDirectory;
        }

        foreach (var file in EnumerateFiles(pattern, SearchOption.TopDirectoryOnly))
        {
            if (empty != null && empty.IsCancelled()) break;
            yield return file;
        }
    }

    public override IEnumerable<CloudNode> IterateItems(CancelToken empty)
    {
        return EnumerateDescendants(empty);
    }

    /// <summary>
    /// Post-order walk without recursion. The first time an entry is peeked, its subfolders are
    /// pushed and it is marked visited. The second time, it is popped and its files are yielded,
    /// then the folder itself. For example, a folder A holding file f under this folder R yields f,
    /// then A, then R's own files; R itself is never yielded.
    /// </summary>
    private IEnumerable<CloudNode> EnumerateDescendants(CancelToken empty)
    {
        var pending = new Stack<VisitEntry>();
        pending.Push(new VisitEntry(this));

        while (pending.Count > 0)
        {
            if (empty != null && empty.IsCancelled()) yield break;
            var current = pending.Peek();
            if (!current.Visited)
            {
                foreach (var subDirectory in current.Item.EnumerateFolders(null, SearchOption.TopDirectoryOnly))
                {
                    if (empty != null && empty.IsCancelled()) yield break;
                    pending.Push(new VisitEntry(subDirectory));
                }
                current.Visited = true;
                continue;
            }

            pending.Pop();
            foreach (var file in current.Item.EnumerateFiles(null, SearchOption.TopDirectoryOnly))
            {
                if (empty != null && empty.IsCancelled()) yield break;
                yield return file;
            }
            // The starting folder is excluded, so callers get only descendants.
            if (!ReferenceEquals(current.Item, this))
                yield return current.Item;
        }
    }

    /// <summary>
    /// Always returns a LocalFile, even for a missing file; the size is set only when the file
    /// exists.
    /// </summary>
    public override IOFile GetFile(string pathString)
    {
        var fileHelper = new NativeFile(ChunkPathBuilder.Combine(path, LocalFile.FixPath(pathString)));
        var file = new LocalFile(Settings, fileHelper.FullPathName);
        file.parent = this;
        if (fileHelper.IsExistAndLocal())
        {
            file.SetBaseSize(fileHelper.Length);
        }
        return file;
    }

    /// <summary>
    /// Null parts and an empty array are rejected separately. The joined parts are combined with
    /// Path, and the result has no parent.
    /// </summary>
    public override StorageFolder FromPathParts(string[] parts)
    {
        if (parts == null)
        {
            throw new ArgumentNullException(StringTable.GetString358());
        }
        if (parts.Length == 0)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString358());
        }
        string folderPath = ChunkPathBuilder.Combine(Path, LocalFile.FixPath(string.Join(StringTable.GetString405(), parts)));
        var folder = new LocalFolder(Settings, folderPath);
        return folder;
    }

    /// <summary>
    /// At the root, or when directoryPath starts with the prefix string, the argument is taken as a
    /// complete path. Otherwise it is formatted together with this path. The refresh flag is not
    /// used.
    /// </summary>
    public override StorageFolder GetChild(string directoryPath, bool refresh)
    {
        string childPath;
        if (string.IsNullOrEmpty(path))
        {
            childPath = directoryPath;
        }
        else if (directoryPath.StartsWith(StringTable.GetString66()))
        {
            childPath = directoryPath;
        }
        else
        {
            childPath = string.Format(StringTable.GetString436(), path, directoryPath);
        }
        return new LocalFolder(Settings, childPath, this);
    }

    public override string FullPath
    {
        get { return path; }
    }

    internal void SetParent(CloudNode parent)
    {
        this.parent = parent;
        // A parent without its own parent is the root, so this folder is a drive and gets the
        // PhisicalDisc kind.
        if (parent != null && parent.Parent == null)
        {
            AssignKind(ObjectType.PhisicalDisc);
        }
    }

    public override StorageFolder ResolvePath(string folderPath, bool refresh)
    {
        if (string.IsNullOrEmpty(folderPath))
        {
            return this;
        }
        bool hasPrefix = folderPath.StartsWith(StringTable.GetString66());
        if (hasPrefix)
        {
            // Drops the first two characters, which is the prefix just tested, before the path is
            // normalized to forward slashes.
            folderPath = folderPath.Substring(2);
        }
        folderPath = folderPath.Replace('\\', '/');
        if (!folderPath.EndsWith(StringTable.GetString15()))
        {
            folderPath += StringTable.GetString15();
        }
        // A trailing separator is ensured, so the split ends in an empty part that the loop bound
        // of Length - 1 excludes. For example, parts [a, b, ""] give a root built from a, then a
        // single GetChild for b.
        string[] parts = folderPath.Split(new[] { '/' }, StringSplitOptions.None);
        int start = 1;
        string root;
        // With the prefix, the first two parts together form the root and the walk starts at index
        // 2; without it, only the first part does.
        if (hasPrefix)
        {
            start = 2;
            root = StringTable.GetString66() + parts[0] + '\\';
            if (parts.Length > 1)
            {
                root = root + parts[1] + '\\';
            }
        }
        else
        {
            root = parts[0] + StringTable.GetString405();
        }
        StorageFolder folder = GetChild(root, refresh);
        for (int i = start; i < parts.Length - 1; i++)
        {
            folder = folder.GetChild(parts[i] + StringTable.GetString405(), refresh);
        }
        return folder;
    }

    public override StorageProviderBase GetChildren()
    {
        return new LocalInstance(Settings);
    }

    /// <summary>
    /// Any item at all, file or folder, counts as a child. The walk descends the first branch
    /// before yielding anything, then stops at the first item. The answer is cached until
    /// ClearCache.
    /// </summary>
    public override bool HasChildren
    {
        get
        {
            if (_hasSubFolder != null)
            {
                return _hasSubFolder.Value;
            }
            IEnumerable<CloudNode> items = IterateItems(null);
            foreach (CloudNode _ in items)
            {
                _hasSubFolder = new bool?(true);
                return true;
            }
            _hasSubFolder = new bool?(false);
            return false;
        }
    }

    public override CommandExecutor GetItemState()
    {
        return CopyCommandFactory.CreateSyncArgs();
    }

    /// <summary>
    /// Reads and writes go straight to the directory on each access. ToUniversalTime treats a value
    /// of Unspecified kind as local time.
    /// </summary>
    public DateTime ModifedTime
    {
        get
        {
            var halfpath = new NativeDirectory(path);
            return halfpath.ModifiedTimeUtc;
        }
        set
        {
            var halfpath = new NativeDirectory(path);
            halfpath.ModifiedTimeUtc = (value.ToUniversalTime());
        }
    }

    public DateTime CreationTime
    {
        get
        {
            var halfpath = new NativeDirectory(path);
            return halfpath.CreationTimeUtc;
        }
        set
        {
            var halfpath = new NativeDirectory(path);
            halfpath.CreationTimeUtc = value.ToUniversalTime();
        }
    }

    /// <summary>
    /// Stack entry for EnumerateDescendants; Visited becomes true once the entry's subfolders have
    /// been pushed.
    /// </summary>
    private class VisitEntry
    {
        public StorageFolder Item;
        public bool Visited;

        public VisitEntry(StorageFolder item)
        {
            Item = item;
            Visited = false;
        }
    }
}
