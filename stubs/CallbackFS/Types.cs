// Stand-in for the callback file system driver's .NET API: the objects, codes and callback shapes
// its CallbackFileSystem hands to the host. Written from the host's callback signatures.
using System;

namespace CallbackFS
{
    /// <summary>The driver's object for one open file or directory, shared by all its handles.</summary>
    public class CbFsFileInfo
    {
        internal CbFsFileInfo(string fileName, uint attributes, long endOfFile)
        {
            FileName = fileName;
            Attributes = attributes;
            EndOfFile = endOfFile;
        }

        public string FileName { get; internal set; }
        public uint Attributes { get; internal set; }
        /// <summary>Kept for the host between the open and the last close.</summary>
        public IntPtr UserContext { get; set; }

        internal long EndOfFile;
        internal int OpenCount;
        internal bool DeletePending;
    }

    /// <summary>One handle to an open file; the request methods take it back.</summary>
    public class CbFsHandleInfo
    {
        internal CbFsFileInfo File;

        internal CbFsHandleInfo(CbFsFileInfo file)
        {
            File = file;
        }
    }

    public class CbFsDirectoryEnumerationInfo
    {
        public IntPtr UserContext { get; set; }
    }

    public class CbFsNamedStreamsEnumerationInfo
    {
        public IntPtr UserContext { get; set; }
    }

    public struct CBFS_LARGE_INTEGER
    {
        public long QuadPart;
    }

    /// <summary>The kind of change in a directory notice.</summary>
    public enum CbFsNotifyFileAction
    {
        Added = 1,
        Removed = 2,
        Modified = 3,
        RenamedOldName = 4,
        RenamedNewName = 5,
    }

    /// <summary>A failed request; ErrorCode is the Win32 error the caller sees.</summary>
    public class ECBFSError : Exception
    {
        public ECBFSError(uint errorCode) : this(errorCode, "Error " + errorCode)
        {
        }

        public ECBFSError(uint errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public uint ErrorCode { get; private set; }
    }

    /// <summary>A file or directory as a request reports it.</summary>
    public class FileSystemEntry
    {
        public FileSystemEntry(string name, uint attributes, long endOfFile, long allocationSize,
                               DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime)
        {
            Name = name;
            Attributes = attributes;
            EndOfFile = endOfFile;
            AllocationSize = allocationSize;
            CreationTime = creationTime;
            LastAccessTime = lastAccessTime;
            LastWriteTime = lastWriteTime;
        }

        public string Name { get; private set; }
        public uint Attributes { get; private set; }
        public long EndOfFile { get; private set; }
        public long AllocationSize { get; private set; }
        public DateTime CreationTime { get; private set; }
        public DateTime LastAccessTime { get; private set; }
        public DateTime LastWriteTime { get; private set; }
        public bool IsDirectory { get { return (Attributes & 0x10) != 0; } }
    }

    public delegate void CbFsCanFileBeDeletedEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, ref bool canBeDeleted);
    public delegate void CbFsCloseDirectoryEnumerationEvent(CallbackFileSystem sender, CbFsFileInfo directoryInfo, CbFsDirectoryEnumerationInfo enumerationInfo);
    public delegate void CbFsCloseFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo);
    public delegate void CbFsCreateFileEvent(CallbackFileSystem sender, string fileName, uint desiredAccess, uint fileAttributes, uint shareMode, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo);
    public delegate void CbFsOpenFileEvent(CallbackFileSystem sender, string fileName, uint desiredAccess, uint fileAttributes, uint shareMode, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo);
    public delegate void CbFsDeleteFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo);
    public delegate void CbFsEnumerateDirectoryEvent(CallbackFileSystem sender, CbFsFileInfo directoryInfo, CbFsHandleInfo handleInfo,
        CbFsDirectoryEnumerationInfo enumerationInfo, string searchMask, int searchIndex, bool restartEnumeration, ref bool fileFound,
        ref string fileName, ref string shortFileName, ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime,
        ref long endOfFile, ref long allocationSize, ref CBFS_LARGE_INTEGER fileId, ref uint attributes);
    public delegate void CbFsFlushFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo);
    public delegate void CbFsGetFileInfoEvent(CallbackFileSystem sender, string fileName, ref bool fileExists, ref DateTime creationTime,
        ref DateTime lastAccessTime, ref DateTime lastWriteTime, ref long endOfFile, ref long allocationSize, ref CBFS_LARGE_INTEGER fileId,
        ref uint attributes, ref string shortFileName, ref string realFileName);
    public delegate void CbFsGetFileNameByFileIdEvent(CallbackFileSystem sender, long fileId, ref string fileName, ref ushort fileNameLength);
    public delegate void CbFsGetFileSecurityEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, uint securityInformation,
        IntPtr securityDescriptor, uint length, ref uint lengthNeeded);
    public delegate void CbFsGetVolumeIdEvent(CallbackFileSystem sender, ref uint volumeId);
    public delegate void CbFsGetVolumeLabelEvent(CallbackFileSystem sender, ref string volumeLabel);
    public delegate void CbFsGetVolumeSizeEvent(CallbackFileSystem sender, ref long totalNumberOfSectors, ref long numberOfFreeSectors);
    public delegate void CbFsIsDirectoryEmptyEvent(CallbackFileSystem sender, CbFsFileInfo directoryInfo, string fileName, ref bool isEmpty);
    public delegate void CbFsMountEvent(CallbackFileSystem sender);
    public delegate void CbFsReadFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToRead, ref int bytesRead);
    public delegate void CbFsRenameOrMoveFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, string newFileName);
    public delegate void CbFsSetAllocationSizeEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long allocationSize);
    public delegate void CbFsSetEndOfFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long endOfFile);
    public delegate void CbFsSetFileAttributesEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo,
        DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, uint attributes);
    public delegate void CbFsSetFileSecurityEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, uint securityInformation,
        IntPtr securityDescriptor, uint length);
    public delegate void CbFsSetVolumeLabelEvent(CallbackFileSystem sender, string volumeLabel);
    public delegate void CbFsStorageEjectedEvent(CallbackFileSystem sender);
    public delegate void CbFsUnmountEvent(CallbackFileSystem sender);
    public delegate void CbFsWriteFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToWrite, ref int bytesWritten);
}
