using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Keeps a settings file to one reader or writer at a time, across the service and the options
/// program: Acquire takes the file's lock, Release gives it back. Both are called on the same thread.
/// </summary>
public static class PathLock
{
    private static readonly Dictionary<string, Mutex> locks = new Dictionary<string, Mutex>(StringComparer.OrdinalIgnoreCase);

    public static void Acquire(string fileName)
    {
        Mutex mutex;
        lock (locks)
        {
            if (!locks.TryGetValue(fileName, out mutex))
            {
                mutex = new Mutex(false, Name(fileName));
                locks[fileName] = mutex;
            }
        }
        try
        {
            mutex.WaitOne();
        }
        catch (AbandonedMutexException)
        {
            // The lock's last holder ended without giving it back; it is ours now.
        }
    }

    public static void Release(string fileName)
    {
        Mutex mutex;
        lock (locks)
        {
            if (!locks.TryGetValue(fileName, out mutex))
            {
                return;
            }
        }
        try
        {
            mutex.ReleaseMutex();
        }
        catch (ApplicationException)
        {
            // Acquire failed before it took the lock.
        }
    }

    /// <summary>
    /// A mutex name may hold no backslash, so the file's full path is turned into a hash.
    /// </summary>
    private static string Name(string fileName)
    {
        string path;
        try
        {
            path = System.IO.Path.GetFullPath(fileName).ToUpperInvariant();
        }
        catch (Exception)
        {
            path = fileName.ToUpperInvariant();
        }
        return "Global\\PathLock." + StableHash(path).ToString("X8");
    }

    private static uint StableHash(string text)
    {
        uint hash = 2166136261;
        foreach (char c in text)
        {
            hash = (hash ^ c) * 16777619;
        }
        return hash;
    }
}
