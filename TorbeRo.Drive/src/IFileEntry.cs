/*
 * Exposes write time, length, metadata and content stream, and applies a state object.
 */
using System;
using System.IO;

public interface IFileEntry
{
    DateTime LastWriteTime { get; }
    long Length { get; }
    ItemMetadata Metadata { get; }

    Stream GetContentStream();
    void ApplyState(object state);
}
