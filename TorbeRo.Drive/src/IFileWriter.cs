/*
 * Writes chunks at offsets, sets length, flushes, closes, and stamps attributes with creation,
 * access and write times.
 */
using System;

internal interface IFileWriter
{
    void WriteChunk(byte[] buffer, int count, long offset);
    void SetLength(long length);
    void Flush();
    void Close();
    void SetTimestamps(uint attributes, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime);
}
