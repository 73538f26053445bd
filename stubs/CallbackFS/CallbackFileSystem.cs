// Stand-in for the callback file system driver's .NET API (namespace CallbackFS), which no package
// serves and which needs a kernel driver. It keeps the callbacks and mounting points its host sets;
// once mounted, it is driven by calling those callbacks as the driver would. No kernel, no FUSE.
//
// Driving a mounted volume: FindVolume (or the host's own object) gives the CallbackFileSystem; its
// request methods (GetFileInfo, OpenFile, CreateFile, CreateDirectory, ReadFile, WriteFile,
// SetEndOfFile, CloseFile, EnumerateDirectory, DeleteFile, RenameOrMoveFile, GetVolumeSize) each call
// the host's callbacks in the order the driver does. Errors reach the caller as ECBFSError.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CallbackFS
{
    /// <summary>The kind of volume the driver presents.</summary>
    public enum CbFsStorageType
    {
        stDisk,
        stCDROM,
        stVirtualDisk,
        stDiskPnP,
    }

    public partial class CallbackFileSystem : IDisposable
    {
        private const uint ErrorFileNotFound = 2, ErrorPathNotFound = 3, ErrorAccessDenied = 5, ErrorInvalidHandle = 6,
            ErrorNotReady = 21, ErrorFileExists = 80, ErrorInvalidParameter = 87, ErrorDirNotEmpty = 145, ErrorBusy = 170,
            ErrorAlreadyExists = 183, ErrorDirectory = 267;
        private const uint FileAttributeDirectory = 0x10;
        private const uint AccessListOrRead = 0x1, AccessDelete = 0x10000, ShareAll = 0x7;

        private static readonly List<CallbackFileSystem> mountedVolumes = new List<CallbackFileSystem>();

        private readonly List<string> mountingPoints = new List<string>();
        private Dictionary<string, CbFsFileInfo> openFiles = new Dictionary<string, CbFsFileInfo>(StringComparer.Ordinal);
        private int notifyFilters = -1;

        public CbFsStorageType StorageType { get; set; }
        public int StorageCharacteristics { get; set; }
        public bool ShortFileNameSupport { get; set; }
        /// <summary>When false, only the first open and the last close of a file reach the callbacks.</summary>
        public bool CallAllOpenCloseCallbacks { get; set; }
        public bool CaseSensitiveFileNames { get; set; }
        public bool FileCacheEnabled { get; set; }
        public bool MetaDataCacheEnabled { get; set; }
        public bool NonexistentFilesCacheEnabled { get; set; }
        public bool UseFileCreationFlags { get; set; }

        public CbFsCanFileBeDeletedEvent OnCanFileBeDeleted { get; set; }
        public CbFsCloseDirectoryEnumerationEvent OnCloseDirectoryEnumeration { get; set; }
        public CbFsCloseFileEvent OnCloseFile { get; set; }
        public CbFsCreateFileEvent OnCreateFile { get; set; }
        public CbFsDeleteFileEvent OnDeleteFile { get; set; }
        public CbFsEnumerateDirectoryEvent OnEnumerateDirectory { get; set; }
        public CbFsFlushFileEvent OnFlushFile { get; set; }
        public CbFsGetFileInfoEvent OnGetFileInfo { get; set; }
        public CbFsGetFileNameByFileIdEvent OnGetFileNameByFileId { get; set; }
        public CbFsGetFileSecurityEvent OnGetFileSecurity { get; set; }
        public CbFsGetVolumeIdEvent OnGetVolumeId { get; set; }
        public CbFsGetVolumeLabelEvent OnGetVolumeLabel { get; set; }
        public CbFsGetVolumeSizeEvent OnGetVolumeSize { get; set; }
        public CbFsIsDirectoryEmptyEvent OnIsDirectoryEmpty { get; set; }
        public CbFsMountEvent OnMount { get; set; }
        public CbFsOpenFileEvent OnOpenFile { get; set; }
        public CbFsReadFileEvent OnReadFile { get; set; }
        public CbFsRenameOrMoveFileEvent OnRenameOrMoveFile { get; set; }
        public CbFsSetAllocationSizeEvent OnSetAllocationSize { get; set; }
        public CbFsSetEndOfFileEvent OnSetEndOfFile { get; set; }
        public CbFsSetFileAttributesEvent OnSetFileAttributes { get; set; }
        public CbFsSetFileSecurityEvent OnSetFileSecurity { get; set; }
        public CbFsSetVolumeLabelEvent OnSetVolumeLabel { get; set; }
        public CbFsStorageEjectedEvent OnStorageEjected { get; set; }
        public CbFsUnmountEvent OnUnmount { get; set; }
        public CbFsWriteFileEvent OnWriteFile { get; set; }

        /// <summary>Raised for each change notice that passes the notify filters.</summary>
        public event Action<string, CbFsNotifyFileAction> DirectoryChangeNotified;

        public bool StoragePresent { get; private set; }
        public bool Active { get; private set; }
        public int MountingPointCount { get { return mountingPoints.Count; } }
        public string FileSystemName { get; private set; }
        public string IconId { get; private set; }
        public int Timeout { get; private set; }

        #region Storage, mounting points and media

        public void CreateStorage()
        {
            if (StoragePresent) throw new ECBFSError(ErrorAlreadyExists, "The storage exists already.");
            StoragePresent = true;
        }

        /// <summary>Unmounts the media first when forced; an active volume is busy otherwise.</summary>
        public void DeleteStorage(bool forceUnmount)
        {
            if (Active)
            {
                if (!forceUnmount) throw new ECBFSError(ErrorBusy, "The media is mounted.");
                UnmountMedia(true);
            }
            mountingPoints.Clear();
            StoragePresent = false;
        }

        public void AddMountingPoint(string mountingPoint)
        {
            AddMountingPoint(mountingPoint, 0, null);
        }

        public void AddMountingPoint(string mountingPoint, uint flags, object authenticationId)
        {
            if (!StoragePresent) throw new ECBFSError(ErrorNotReady, "No storage.");
            if (string.IsNullOrEmpty(mountingPoint)) throw new ECBFSError(ErrorInvalidParameter, "No mounting point.");
            // Only the text is kept here. The flags and authenticationId are ignored, and nothing
            // appears in the system, unlike the driver, which makes the mounting point visible to
            // other programs.
            mountingPoints.Add(mountingPoint);
        }

        public void DeleteMountingPoint(int index)
        {
            if (index < 0 || index >= mountingPoints.Count) throw new ECBFSError(ErrorInvalidParameter, "No such mounting point.");
            mountingPoints.RemoveAt(index);
        }

        public string GetMountingPoint(int index)
        {
            return mountingPoints[index];
        }

        /// <summary>Activates the volume and calls OnMount; a failing OnMount leaves it inactive.</summary>
        public void MountMedia(int timeout)
        {
            if (!StoragePresent) throw new ECBFSError(ErrorNotReady, "No storage.");
            if (Active) throw new ECBFSError(ErrorBusy, "The media is mounted already.");
            Timeout = timeout;
            openFiles = new Dictionary<string, CbFsFileInfo>(CaseSensitiveFileNames ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
            // Mounting here only marks the volume active for the request methods. No volume
            // reaches the operating system, unlike the driver, which presents it to other
            // processes.
            Active = true;
            try
            {
                if (OnMount != null) OnMount(this);
            }
            catch
            {
                Active = false;
                throw;
            }
            lock (mountedVolumes) mountedVolumes.Add(this);
        }

        /// <summary>Calls OnUnmount; open files make the volume busy unless forced.</summary>
        public void UnmountMedia(bool force)
        {
            if (!Active) throw new ECBFSError(ErrorNotReady, "The media is not mounted.");
            if (!force && openFiles.Count > 0) throw new ECBFSError(ErrorBusy, "Files are open.");
            try
            {
                if (OnUnmount != null) OnUnmount(this);
            }
            finally
            {
                Active = false;
                openFiles.Clear();
                lock (mountedVolumes) mountedVolumes.Remove(this);
            }
        }

        /// <summary>The mounted volume with a mounting point that starts with the text, or null.</summary>
        public static CallbackFileSystem FindVolume(string mountingPointStart)
        {
            lock (mountedVolumes)
            {
                return mountedVolumes.Find(v => v.mountingPoints.Exists(
                    p => p.StartsWith(mountingPointStart, StringComparison.OrdinalIgnoreCase)));
            }
        }

        public bool SetFileSystemName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            FileSystemName = name;
            return true;
        }

        public void SetIcon(string iconId)
        {
            IconId = iconId;
        }

        public void ResetTimeout(int milliseconds)
        {
            Timeout = milliseconds;
        }

        /// <summary>All requests come from this process, so it is their originator while mounted.</summary>
        public bool GetOriginatorProcessName(ref string processName)
        {
            if (!Active) return false;
            // The stub always names this process. The driver names whichever process sent the
            // request being served.
            processName = Process.GetCurrentProcess().ProcessName;
            return true;
        }

        public bool GetOriginatorProcessId(ref uint processId)
        {
            if (!Active) return false;
            processId = (uint)Process.GetCurrentProcess().Id;
            return true;
        }

        /// <summary>Takes FILE_NOTIFY_CHANGE_* bits; notices of other kinds are dropped.</summary>
        public void SetNotifyFilters(int filters)
        {
            notifyFilters = filters;
        }

        public bool NotifyDirectoryChange(string fileName, CbFsNotifyFileAction action, bool wait)
        {
            // Names: FILE_NAME (1) and DIR_NAME (2); modifications: ATTRIBUTES (8), SIZE (16), LAST_WRITE (16384).
            int wanted = action == CbFsNotifyFileAction.Modified ? 8 | 16 | 16384 : 1 | 2;
            if (!Active || (notifyFilters & wanted) == 0) return false;
            Action<string, CbFsNotifyFileAction> handler = DirectoryChangeNotified;
            if (handler != null) handler(fileName, action);
            return true;
        }

        public void Dispose()
        {
            lock (mountedVolumes) mountedVolumes.Remove(this);
            Active = false;
            StoragePresent = false;
            mountingPoints.Clear();
            openFiles.Clear();
        }
        #endregion

        #region Requests on the mounted volume

        /// <summary>Asks OnGetFileInfo; null when the file does not exist.</summary>
        public FileSystemEntry GetFileInfo(string fileName)
        {
            CheckActive();
            return QueryFileInfo(Normalize(fileName));
        }

        /// <summary>Opens an existing file or directory: OnGetFileInfo, then OnOpenFile.</summary>
        public CbFsHandleInfo OpenFile(string fileName, uint desiredAccess, uint shareMode)
        {
            CheckActive();
            fileName = Normalize(fileName);
            FileSystemEntry entry = QueryFileInfo(fileName);
            if (entry == null) throw new ECBFSError(ErrorFileNotFound, fileName);
            CbFsFileInfo file;
            bool isOpen = openFiles.TryGetValue(fileName, out file);
            if (!isOpen) file = new CbFsFileInfo(fileName, entry.Attributes, entry.EndOfFile);
            var handle = new CbFsHandleInfo(file);
            if ((!isOpen || CallAllOpenCloseCallbacks) && OnOpenFile != null)
            {
                OnOpenFile(this, fileName, desiredAccess, entry.Attributes, shareMode, file, handle);
            }
            file.OpenCount++;
            openFiles[fileName] = file;
            return handle;
        }

        /// <summary>Creates a new file, or a directory with the Directory attribute: OnGetFileInfo for
        /// the name and its parent, then OnCreateFile.</summary>
        public CbFsHandleInfo CreateFile(string fileName, uint desiredAccess, uint attributes, uint shareMode)
        {
            CheckActive();
            fileName = Normalize(fileName);
            if (QueryFileInfo(fileName) != null) throw new ECBFSError(ErrorFileExists, fileName);
            CheckParent(fileName);
            var file = new CbFsFileInfo(fileName, attributes, 0);
            var handle = new CbFsHandleInfo(file);
            if (OnCreateFile != null) OnCreateFile(this, fileName, desiredAccess, attributes, shareMode, file, handle);
            file.OpenCount++;
            openFiles[fileName] = file;
            return handle;
        }

        public void CreateDirectory(string fileName)
        {
            CloseFile(CreateFile(fileName, AccessListOrRead, FileAttributeDirectory, ShareAll));
        }

        /// <summary>Reads up to the end of the file the driver knows; returns the bytes read.</summary>
        public int ReadFile(CbFsHandleInfo handle, long position, byte[] buffer, int offset, int count)
        {
            CbFsFileInfo file = CheckOpen(handle);
            if (position >= file.EndOfFile) return 0;
            int toRead = (int)Math.Min(count, file.EndOfFile - position);
            byte[] data = new byte[toRead];
            int read = 0;
            if (OnReadFile != null) OnReadFile(this, file, position, data, toRead, ref read);
            Array.Copy(data, 0, buffer, offset, read);
            return read;
        }

        public int WriteFile(CbFsHandleInfo handle, long position, byte[] buffer, int offset, int count)
        {
            CbFsFileInfo file = CheckOpen(handle);
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            int written = 0;
            if (OnWriteFile != null) OnWriteFile(this, file, position, data, count, ref written);
            file.EndOfFile = Math.Max(file.EndOfFile, position + written);
            return written;
        }

        public void SetEndOfFile(CbFsHandleInfo handle, long endOfFile)
        {
            CbFsFileInfo file = CheckOpen(handle);
            if (OnSetEndOfFile != null) OnSetEndOfFile(this, file, endOfFile);
            file.EndOfFile = endOfFile;
        }

        /// <summary>OnCloseFile; after the last handle of a file marked for deletion, OnDeleteFile.</summary>
        public void CloseFile(CbFsHandleInfo handle)
        {
            CbFsFileInfo file = CheckOpen(handle);
            handle.File = null;
            bool last = --file.OpenCount == 0;
            if (last) openFiles.Remove(file.FileName);
            if ((last || CallAllOpenCloseCallbacks) && OnCloseFile != null) OnCloseFile(this, file, handle);
            if (last && file.DeletePending && OnDeleteFile != null) OnDeleteFile(this, file);
        }

        /// <summary>Opens the directory, calls OnEnumerateDirectory until no entry is found, then
        /// OnCloseDirectoryEnumeration and closes the directory.</summary>
        public List<FileSystemEntry> EnumerateDirectory(string directoryName, string searchMask)
        {
            CbFsHandleInfo handle = OpenFile(directoryName, AccessListOrRead, ShareAll);
            try
            {
                CbFsFileInfo directory = handle.File;
                if ((directory.Attributes & FileAttributeDirectory) == 0) throw new ECBFSError(ErrorDirectory, directory.FileName);
                var result = new List<FileSystemEntry>();
                var enumeration = new CbFsDirectoryEnumerationInfo();
                try
                {
                    for (int index = 0; ; index++)
                    {
                        bool found = false;
                        string name = null, shortName = null;
                        DateTime created = DateTime.MinValue, accessed = DateTime.MinValue, written = DateTime.MinValue;
                        long endOfFile = 0, allocationSize = 0;
                        var fileId = new CBFS_LARGE_INTEGER();
                        uint attributes = 0;
                        if (OnEnumerateDirectory == null) break;
                        OnEnumerateDirectory(this, directory, handle, enumeration, searchMask, index, index == 0, ref found,
                            ref name, ref shortName, ref created, ref accessed, ref written, ref endOfFile, ref allocationSize,
                            ref fileId, ref attributes);
                        if (!found) break;
                        result.Add(new FileSystemEntry(name, attributes, endOfFile, allocationSize, created, accessed, written));
                    }
                }
                finally
                {
                    if (OnCloseDirectoryEnumeration != null) OnCloseDirectoryEnumeration(this, directory, enumeration);
                }
                return result;
            }
            finally
            {
                CloseFile(handle);
            }
        }

        /// <summary>Opens for deletion; a directory must be empty (OnIsDirectoryEmpty) and the host
        /// must allow it (OnCanFileBeDeleted); OnDeleteFile follows the last close.</summary>
        public void DeleteFile(string fileName)
        {
            CbFsHandleInfo handle = OpenFile(fileName, AccessDelete, ShareAll);
            try
            {
                CbFsFileInfo file = handle.File;
                if ((file.Attributes & FileAttributeDirectory) != 0 && OnIsDirectoryEmpty != null)
                {
                    bool isEmpty = true;
                    OnIsDirectoryEmpty(this, file, file.FileName, ref isEmpty);
                    if (!isEmpty) throw new ECBFSError(ErrorDirNotEmpty, file.FileName);
                }
                bool canBeDeleted = true;
                if (OnCanFileBeDeleted != null) OnCanFileBeDeleted(this, file, handle, ref canBeDeleted);
                if (!canBeDeleted) throw new ECBFSError(ErrorAccessDenied, file.FileName);
                file.DeletePending = true;
            }
            finally
            {
                CloseFile(handle);
            }
        }

        /// <summary>Opens the file, checks that the new name is free and its folder exists, then
        /// OnRenameOrMoveFile with the new full name, and closes it.</summary>
        public void RenameOrMoveFile(string fileName, string newName)
        {
            CbFsHandleInfo handle = OpenFile(fileName, AccessDelete, ShareAll);
            try
            {
                CbFsFileInfo file = handle.File;
                newName = Normalize(newName);
                if (QueryFileInfo(newName) != null) throw new ECBFSError(ErrorAlreadyExists, newName);
                CheckParent(newName);
                if (OnRenameOrMoveFile != null) OnRenameOrMoveFile(this, file, newName);
                openFiles.Remove(file.FileName);
                file.FileName = newName;
                openFiles[newName] = file;
            }
            finally
            {
                CloseFile(handle);
            }
        }

        public void GetVolumeSize(out long totalSectors, out long freeSectors)
        {
            CheckActive();
            totalSectors = 0;
            freeSectors = 0;
            if (OnGetVolumeSize != null) OnGetVolumeSize(this, ref totalSectors, ref freeSectors);
        }

        /// <summary>The root always exists and is not asked for.</summary>
        private FileSystemEntry QueryFileInfo(string fileName)
        {
            if (fileName == "\\") return new FileSystemEntry(string.Empty, FileAttributeDirectory, 0, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
            if (OnGetFileInfo == null) return null;
            bool exists = false;
            DateTime created = DateTime.MinValue, accessed = DateTime.MinValue, written = DateTime.MinValue;
            long endOfFile = 0, allocationSize = 0;
            var fileId = new CBFS_LARGE_INTEGER();
            uint attributes = 0;
            string shortName = null, realName = null;
            OnGetFileInfo(this, fileName, ref exists, ref created, ref accessed, ref written, ref endOfFile,
                ref allocationSize, ref fileId, ref attributes, ref shortName, ref realName);
            if (!exists) return null;
            string name = realName ?? fileName.Substring(fileName.LastIndexOf('\\') + 1);
            return new FileSystemEntry(name, attributes, endOfFile, allocationSize, created, accessed, written);
        }

        private void CheckParent(string fileName)
        {
            int cut = fileName.LastIndexOf('\\');
            if (cut <= 0) return;
            FileSystemEntry parent = QueryFileInfo(fileName.Substring(0, cut));
            if (parent == null || !parent.IsDirectory) throw new ECBFSError(ErrorPathNotFound, fileName);
        }

        private void CheckActive()
        {
            if (!Active) throw new ECBFSError(ErrorNotReady, "The media is not mounted.");
        }

        private CbFsFileInfo CheckOpen(CbFsHandleInfo handle)
        {
            CheckActive();
            if (handle == null || handle.File == null) throw new ECBFSError(ErrorInvalidHandle, "The handle is closed.");
            return handle.File;
        }

        /// <summary>Paths reach the callbacks as the driver gives them: backslashes, rooted at '\'.</summary>
        private static string Normalize(string fileName)
        {
            string path = (fileName ?? string.Empty).Replace('/', '\\').TrimEnd('\\');
            return path.StartsWith("\\") ? path : "\\" + path;
        }
        #endregion
    }
}
