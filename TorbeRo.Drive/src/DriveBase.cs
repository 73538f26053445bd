using System;
using System.Collections.Generic;
using System.IO;
using App.Text;
using CallbackFS;

/// <summary>
/// A drive of the callback file system: mounts at a drive letter and serves each callback of the
/// driver from its root folder (GetRootFolder) and that folder's cache. The service creates one per
/// mapped drive (as MountedDrive), applies its logging options, mounts it (MountAt), unmounts it
/// (Dismount), and reads (GetStatus) and follows (AddStatusChanged, RemoveStatusChanged) its status.
/// </summary>
public abstract class DriveBase : CallbackFileSystemHost, IDriveContext
{
    /// <summary>
    /// Bytes in a sector of the volume; the driver counts the volume's size in sectors.
    /// </summary>
    private const long SectorSize = 512;

    private string mountPoint;
    private DriveStatus status = DriveStatus.Unmounted;
    private EventHandler<DriveStatusEventArgs> statusChanged;

    protected DriveBase(bool fastFileListCreation)
        : base(fastFileListCreation)
    {
        CurrentEntryChanged += OnCurrentEntryChanged;
    }

    #region What a drive provides

    protected abstract FolderBase GetRootFolder();

    /// <summary>
    /// A format for the log line of a mount; {0} is the drive letter.
    /// </summary>
    protected abstract string GetDescription();

    /// <summary>
    /// The volume's serial number.
    /// </summary>
    protected abstract uint GetVersion();

    protected abstract string GetLabel();

    /// <summary>
    /// The volume's size in bytes.
    /// </summary>
    protected abstract ItemProperties2 CreateDefaultInfo();

    protected abstract void SetLabel(string newLabel);

    /// <summary>
    /// Keeps the mount point the next Mount mounts at.
    /// </summary>
    protected virtual void SetDriveLetter(string mountPoint)
    {
        this.mountPoint = mountPoint;
    }

    protected virtual void Mount()
    {
        Mount(mountPoint);
    }

    protected new virtual void Unmount()
    {
        base.Unmount();
    }

    #endregion

    #region What the service calls

    /// <summary>
    /// Applies the logging options the callbacks log by; null gives the defaults.
    /// </summary>
    public void ApplyLoggingOptions(ILoggingOptions options)
    {
        ApplySettings(options);
    }

    /// <summary>
    /// Mounts the drive at the mount point, a drive letter such as "Q" or "Q:". A failed mount
    /// leaves the drive unmounted and throws.
    /// </summary>
    public void MountAt(string letter)
    {
        if (string.IsNullOrEmpty(letter))
        {
            throw new ArgumentNullException("letter");
        }
        Logger.Info(GetDescription(), letter[0]);
        try
        {
            SetDriveLetter(letter);
            Mount();
        }
        catch
        {
            SetStatus(DriveStatus.Unmounted);
            throw;
        }
    }

    /// <summary>
    /// Unmounts the drive.
    /// </summary>
    public void Dismount()
    {
        Unmount();
    }

    /// <summary>
    /// The drive's status.
    /// </summary>
    public DriveStatus GetStatus()
    {
        return status;
    }

    /// <summary>
    /// Subscribes to status changes.
    /// </summary>
    public void AddStatusChanged(EventHandler<DriveStatusEventArgs> handler)
    {
        statusChanged += handler;
    }

    /// <summary>
    /// Unsubscribes from status changes.
    /// </summary>
    public void RemoveStatusChanged(EventHandler<DriveStatusEventArgs> handler)
    {
        statusChanged -= handler;
    }

    #endregion

    #region Status

    /// <summary>
    /// The host's stages of a mount and an unmount are the drive's statuses.
    /// </summary>
    private void OnCurrentEntryChanged(object sender, EntryChangedArgs e)
    {
        switch (e.State)
        {
            case ProcessingStage.Start:
                SetStatus(DriveStatus.Mounting);
                break;
            case ProcessingStage.Middle:
                SetStatus(DriveStatus.Mounted);
                break;
            case ProcessingStage.End:
                SetStatus(DriveStatus.Unmounting);
                break;
            default:
                SetStatus(DriveStatus.Unmounted);
                break;
        }
    }

    private void SetStatus(DriveStatus value)
    {
        if (status == value)
        {
            return;
        }
        status = value;
        EventHandler<DriveStatusEventArgs> handler = statusChanged;
        if (handler != null)
        {
            handler(this, new DriveStatusEventArgs(value));
        }
    }

    #endregion

    #region Callbacks

    protected override bool IsFileDeletable(CbFsFileInfo fileInfo)
    {
        return GetRootFolder().CanWrite(fileInfo.FileName);
    }

    /// <summary>
    /// A new folder, or a new file opened for writing.
    /// </summary>
    protected override object CreateFileHandle(string fileName, uint desiredAccess, uint fileAttributes, uint shareMode)
    {
        if (IsDirectoryAccess(fileAttributes))
        {
            return GetRootFolder().CreateFile(fileName, desiredAccess, fileAttributes, shareMode);
        }
        return GetRootFolder().OpenWrite(fileName, desiredAccess, fileAttributes, shareMode);
    }

    /// <summary>
    /// Further handles of an open file share its first handle.
    /// </summary>
    protected override object ReopenFileHandle(string fileName, uint desiredAccess, uint shareMode, object context)
    {
        if (context != null)
        {
            return context;
        }
        return GetRootFolder().OpenFile(fileName, desiredAccess, shareMode);
    }

    /// <summary>
    /// The last close of a file ends its handle; a file written to is stored then.
    /// </summary>
    protected override void HandleOpenedFile(CbFsFileInfo fileInfo, object context, bool close)
    {
        IFileHandle handle = context as IFileHandle;
        if (handle == null)
        {
            return;
        }
        handle.Commit(close);
        if (close && handle is IDisposable)
        {
            ((IDisposable)handle).Dispose();
        }
    }

    protected override IEntry FindEntryByPath(string fileName)
    {
        if (fileName == "\\")
        {
            var root = new ItemMetadata();
            root.IsDirectory = true;
            root.Attributes = FileAttributes.Directory;
            return new ListedItem(root, string.Empty);
        }
        return GetRootFolder().GetItem(fileName);
    }

    /// <summary>
    /// One entry of a listing a call at a time; the enumerator of the folder's items is the
    /// listing's context. A mask that matches every name asks for the folder's whole listing.
    /// </summary>
    protected override ItemMetadata FindFileEntry(CbFsFileInfo directoryInfo, ref object context, string searchMask, bool restartEnumeration, out string foundName)
    {
        IEnumerator<IEntry> items = context as IEnumerator<IEntry>;
        if (restartEnumeration || items == null)
        {
            if (items != null)
            {
                items.Dispose();
            }
            string mask = string.IsNullOrEmpty(searchMask) || searchMask == "*" || searchMask == "*.*"
                ? Resources.StringTable.GetString68()
                : searchMask;
            items = GetRootFolder().ListItems(directoryInfo.FileName, mask);
            context = items;
        }
        if (items.MoveNext())
        {
            foundName = items.Current.GetDisplayName();
            return items.Current.GetInfo();
        }
        foundName = null;
        return null;
    }

    /// <summary>
    /// The end of a listing: the host disposes the listing's context, nothing else is kept.
    /// </summary>
    protected override void PopulateDirectory(CbFsFileInfo directoryInfo, object context)
    {
    }

    /// <summary>
    /// The host hands the driver's delete here.
    /// </summary>
    protected override void ReadFileInfo(CbFsFileInfo fileInfo, object context)
    {
        if (IsDirectoryAccess(fileInfo.Attributes))
        {
            GetRootFolder().DeleteDirectory(fileInfo.FileName);
        }
        else
        {
            GetRootFolder().DeleteItem(fileInfo.FileName);
        }
    }

    protected override int ReadFileData(CbFsFileInfo fileInfo, object context, long position, byte[] buffer, int bytesToRead)
    {
        int read = Content(context).Read(buffer, bytesToRead, position);
        // A cached file that lost its content reports -1; nothing was read.
        return read < 0 ? 0 : read;
    }

    protected override int WriteFileData(CbFsFileInfo fileInfo, object context, long position, byte[] buffer, int bytesToWrite)
    {
        Content(context).Write(buffer, bytesToWrite, position);
        return bytesToWrite;
    }

    protected override void SetFileSize(CbFsFileInfo fileInfo, object context, long allocationSize)
    {
        Content(context).SetSize(allocationSize);
    }

    protected override void SetFileLength(CbFsFileInfo fileInfo, object context, long endOfFile)
    {
        Content(context).SetLength(endOfFile);
    }

    protected override void SetFileTimes(CbFsFileInfo fileInfo, object context, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, uint attributes)
    {
        Handle(context).SetTimes(attributes, creationTime, lastAccessTime, lastWriteTime);
    }

    /// <summary>
    /// Renames and moves: a folder with everything under it, or a file.
    /// </summary>
    protected override void SetFileTarget(CbFsFileInfo fileInfo, string newFileName)
    {
        if (IsDirectoryAccess(fileInfo.Attributes))
        {
            GetRootFolder().CopyItem(fileInfo.FileName, newFileName);
        }
        else
        {
            GetRootFolder().MoveItem(fileInfo.FileName, newFileName);
        }
    }

    protected override bool IsEmptyDirectory(string fileName)
    {
        return GetRootFolder().Exists(fileName);
    }

    /// <summary>
    /// Flushes a file, or with no file the whole drive.
    /// </summary>
    protected override void AssignFileContext(CbFsFileInfo fileInfo, object context)
    {
        if (fileInfo == null)
        {
            GetRootFolder().Flush();
            return;
        }
        IFileHandle handle = context as IFileHandle;
        if (handle != null)
        {
            handle.Flush();
        }
    }

    protected override VolumeInfo GetVolumeSizeInfo()
    {
        ItemProperties2 size = CreateDefaultInfo();
        var info = new VolumeInfo();
        info.TotalSectors = size.TotalSpace / SectorSize;
        info.FreeSectors = size.FreeSpace / SectorSize;
        return info;
    }

    protected override string GetVolumeLabel()
    {
        return GetLabel();
    }

    protected override uint GetVolumeId()
    {
        return GetVersion();
    }

    /// <summary>
    /// The drive reports no file ids (they are all 0), so none has a name.
    /// </summary>
    protected override string GetFileNameById(long fileId)
    {
        return null;
    }

    /// <summary>
    /// The host calls this with a new volume label.
    /// </summary>
    protected override void DeleteFileEntry(string name)
    {
        SetLabel(name);
    }

    protected override void ReleaseVolume()
    {
        Logger.Info("Drive {0} mounted", mountPoint);
    }

    protected override void FinishUnmount()
    {
        Logger.Info("Drive {0} unmounted", mountPoint);
    }

    protected override void EjectStorage()
    {
        Logger.Info("Drive {0} ejected", mountPoint);
    }

    protected override void CloseVolume()
    {
        GetRootFolder().Flush();
    }

    [Obsolete("CBFS4 doesn't use this")]
    protected override void PrepareVolume()
    {
    }

    /// <summary>
    /// The drive is mounted without security support, so the driver never asks.
    /// </summary>
    protected override void GetFileSecurityData(CbFsFileInfo fileInfo, object context, uint securityInformation, IntPtr securityDescriptor, uint length, ref uint lengthNeeded)
    {
        throw new NotSupportedException();
    }

    protected override void SetFileSecurityData(CbFsFileInfo fileInfo, object context, uint securityInformation, IntPtr securityDescriptor, uint length)
    {
        throw new NotSupportedException();
    }

    private static IFileHandle Handle(object context)
    {
        IFileHandle handle = context as IFileHandle;
        if (handle == null)
        {
            throw ErrorFactory.AccessDenied();
        }
        return handle;
    }

    private static FileHandleBase Content(object context)
    {
        FileHandleBase file = context as FileHandleBase;
        if (file == null)
        {
            throw ErrorFactory.AccessDenied();
        }
        return file;
    }

    #endregion
}
