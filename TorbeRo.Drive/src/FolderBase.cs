using System;
using System.Collections.Generic;

/// <summary>
/// The root folder a drive serves its callbacks from. Paths are the driver's: rooted at "\" with
/// backslashes between the parts.
/// </summary>
public interface FolderBase
{
    /// <summary>
    /// Creates a new file and opens it for writing.
    /// </summary>
    FileHandleBase OpenWrite(string fileName, uint access, uint attributes, uint options);

    /// <summary>
    /// Creates a new folder.
    /// </summary>
    IFileHandle CreateFile(string fileName, uint access, uint attributes, uint options);

    /// <summary>
    /// Opens an existing file or folder; a file gets a handle that reads and writes its content.
    /// </summary>
    IFileHandle OpenFile(string fileName, uint access, uint options);

    IEnumerator<IEntry> ListItems(string folderPath, string mask);

    /// <summary>
    /// The entry at the path, or null when there is none.
    /// </summary>
    IEntry GetItem(string remoteFilePath);

    /// <summary>
    /// True when the folder at the path has no items.
    /// </summary>
    bool Exists(string remoteFilePath);

    bool CanRead(string fileName);

    bool CanWrite(string fileName);

    void DeleteItem(string fileName);

    void DeleteDirectory(string fileName);

    void Flush();

    /// <summary>
    /// Renames or moves a file.
    /// </summary>
    void MoveItem(string remoteFilePath, string localFilePath);

    /// <summary>
    /// Renames or moves a folder.
    /// </summary>
    void CopyItem(string localFilePath, string remoteFilePath);
}

/// <summary>
/// An open file or folder of a drive.
/// </summary>
public interface IFileHandle
{
    void SetAttributes(uint attributes, uint mask);

    /// <summary>
    /// Ends a use of the handle; closing is true for the last one.
    /// </summary>
    void Commit(bool closing);

    void SetTimes(uint attributes, DateTime created, DateTime accessed, DateTime written);

    void Lock();

    void Flush();
}

/// <summary>
/// An open file whose content is read and written through the handle.
/// </summary>
public interface FileHandleBase : IFileHandle
{
    int Read(byte[] buffer, int count, long position);

    void Write(byte[] buffer, int count, long position);

    /// <summary>
    /// Sets the space reserved for the file.
    /// </summary>
    void SetSize(long size);

    void SetLength(long length);
}

/// <summary>
/// What a drive operation is told about the drive it runs for.
/// </summary>
public interface IDriveContext
{
    /// <summary>
    /// How long the driver waits for the callback that runs the operation: -1 restores the
    /// default, 0 waits without limit.
    /// </summary>
    void SetTimeout(int milliseconds);
}
