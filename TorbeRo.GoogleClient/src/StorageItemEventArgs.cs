/*
 * Carries a storage item's path, size and timestamp as event data, set once by the constructor.
 */
using System;

public class StorageItemEventArgs : EventArgs
{
    public StorageItemEventArgs(string path, long size, long timestamp)
    {
        Path = path;
        Size = size;
        Timestamp = timestamp;
    }

    public string Path { get; private set; }

    public long Size { get; private set; }

    public long Timestamp { get; private set; }
}
