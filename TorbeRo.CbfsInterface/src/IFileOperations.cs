/*
 * Operations on an opened file or directory: access and share mode, read-only state, timestamps,
 * commit and release.
 */
using System;

public interface IFileOperations
{
    void SetAccess(uint desiredAccess, uint shareMode);

    void SetReadOnly(bool readOnly);

    void SetTimestamps(uint attributes, System.DateTime creationTime, System.DateTime lastAccessTime, System.DateTime lastWriteTime);

    void Commit();

    void Release();
}
