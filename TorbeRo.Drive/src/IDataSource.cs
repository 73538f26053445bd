using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Options;

/// <summary>
/// The storage a mounted drive reads and writes through: one account's storage, seen as folders and
/// files under remote paths. Remote paths start with the account settings' DefaultPathDelimiter, for
/// example "/docs/a.txt". The service hands in one per mapped drive (its per-cloud drive handler).
/// The token passed to each call is the drive operation on whose behalf it runs; a cancelled token
/// asks the call to stop.
/// </summary>
public interface IDataSource
{
    /// <summary>
    /// The account's settings; the drive reads DefaultPathDelimiter from them.
    /// </summary>
    Settings GetConfiguration();

    /// <summary>
    /// The folder at the remote path; throws DirectoryNotFoundException when there is none. With
    /// refresh the folder's items are read from the storage again, not from a listing kept earlier.
    /// </summary>
    IFolder GetFolder(string path, bool refresh = false);

    /// <summary>
    /// The file at the remote path; throws FileNotFoundException when there is none.
    /// </summary>
    IDataHandle GetFile(string path, bool refresh = false);

    /// <summary>
    /// Stores the content as the file at the remote path, replacing a file that is there and
    /// creating the folders above it where the storage needs them.
    /// </summary>
    void UploadFile(string path, Stream content, long length, DateTime lastWriteTime, CancelToken token);
}

/// <summary>
/// A file or folder of an IDataSource.
/// </summary>
public interface IItem
{
    /// <summary>
    /// The last part of the item's remote path, as the storage names it.
    /// </summary>
    string GetName();

    DateTime LastModified { get; }

    /// <summary>
    /// Deletes the item from the storage; a folder with everything under it.
    /// </summary>
    void Delete(CancelToken token);

    /// <summary>
    /// Renames or moves the item to the full remote path given; a folder with everything under it.
    /// </summary>
    void MoveTo(string targetPath, CancelToken token);
}

public interface IFolder : IItem
{
    /// <summary>
    /// The items right below the folder; each is an IFolder or an IDataHandle.
    /// </summary>
    IEnumerable<IItem> GetItems(CancelToken token);
}

public interface IDataHandle : IItem
{
    long GetSize();

    /// <summary>
    /// The file's content from its start.
    /// </summary>
    Stream OpenRead(CancelToken token);
}

/// <summary>
/// A file that can be read from any offset.
/// </summary>
public interface IRangeReader
{
    /// <summary>
    /// The content from offset on; a length of -1 reads to the end of the file.
    /// </summary>
    Stream OpenReadStreamLocking(long offset, long length, CancelToken token);
}
