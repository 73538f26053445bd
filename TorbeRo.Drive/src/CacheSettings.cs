/*
 * Gives a cache a folder expiry span and a directory path.
 */
using System;

public interface CacheSettings
{
    TimeSpan FolderCacheExpirationTime { get; }
    string FileCacheDirectory { get; }
}
