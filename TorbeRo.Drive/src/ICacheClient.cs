/*
 * Path-keyed cache operations: open, write at offsets, resize, delete, rename files, and hand out
 * writers.
 */
using System;

internal interface ICacheClient
{
    void ApplyOptions(StoreBase store);
    ICacheWriter OpenFile(string path, uint attributes);
    /// <summary>
    /// Writes count bytes from buffer at offset into the file.
    /// </summary>
    void WriteFile(string path, byte[] buffer, int count, long offset);
    void SetFileSize(string path, long size);
    IFileWriter OpenWriter(string path);
    IChunkWriter CreateChunkWriter(string path);
    void DeleteFile(string path);
    void RenameFile(string oldPath, string newPath);

    [Obsolete("This method is for beta only")]
    void ResetCache();
}
