/*
 * Read view of a stored object or directory: key, ETag, metadata, content type, permissions, and a
 * content stream from OpenRead.
 */
using System.IO;
using TorbeRo.Base.Collections;

public interface IStoredObject
{
    bool IsDirectory { get; }
    string Key { get; }
    string ETag { get; }
    ReadOnlyList<string> Metadata { get; }
    string ContentType { get; }
    Stream OpenRead();
    CaseInsensitiveDictionary Permissions { get; }
}
