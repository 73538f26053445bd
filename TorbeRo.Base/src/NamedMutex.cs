using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

/// <summary>
/// This class represents convenient set of global locks and 
/// associated activity counters.
/// </summary>
public static class NamedMutex
{
    /// <summary>
    /// counter locks for actively working threads
    /// </summary>
    private static readonly Dictionary<string, Mutex> Mutexes = new Dictionary<string, Mutex>();

    /// <summary>
    /// local constant to use for static locking
    /// </summary>
    private static readonly object SyncRoot = new object();

    /// <summary>
    /// builds proper string for lock context
    /// </summary>
    /// <param name="key">thread lock context</param>
    /// <returns>context for current case</returns>
    private static string GetName(string key)
    {
        // Backslashes are replaced and the key lowercased, so keys differing only in case or in a
        // slash map to the same mutex.
        return Strings.Messages.GlobalPrefix() + key.Replace('\\', '_').ToLower();
    }

    /// <summary>
    /// get specified named mutex
    /// </summary>
    /// <param name="key">context lock</param>
    /// <returns>mutex instance associated with specified key</returns>
    public static Mutex GetMutex(string key)
    {
        bool created;
        return Acquire(key, out created);
    }

    /// <summary>
    /// get mutex instance for a specified context
    /// </summary>
    /// <param name="key">mutex context</param>
    /// <param name="created">true if mutex had been created</param>
    /// <returns>instance of required mutex</returns>
    public static Mutex Acquire(string key, out bool created)
    {
        lock (SyncRoot)
        {
            var name = GetName(key);

            // One Mutex object per name is cached for the process, so repeated calls share and
            // never dispose it.
            if (!Mutexes.ContainsKey(name))
            {
                var syncRule = new MutexSecurity();
                // Access is granted to everyone, so processes under other accounts can open the
                // same named mutex.
                var rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl, 
                    System.Security.AccessControl.AccessControlType.Allow);
                syncRule.AddAccessRule(rule);
                var mutex = new Mutex(false, name, out created, syncRule);
                Mutexes.Add(name, mutex);
            }
            else
            {
                // A cached hit reports false even if this process created it earlier.
                created = false;
            }

            return Mutexes[name];
        }
    }

    /// <summary>
    /// wait until another threads finish their work and lock down a mutex
    /// </summary>
    /// <param name="key">mutex context</param>
    public static void WaitForMutex(string key)
    {
        try
        {
            GetMutex(key).WaitOne();
        }
        catch (AbandonedMutexException)
        {
            // An abandoned mutex is still owned by this thread after the exception, so the caller
            // goes on holding it.
            Logger2.Warn(Strings.Messages.MutexAbandonedForKey(), key);
        }
    }

    /// <summary>
    /// Lock current mutex and wait infinitely
    /// </summary>
    /// <param name="mutex">mutex to lock</param>
    public static void WaitOn(Mutex mutex)
    {
        try
        {
            mutex.WaitOne();
        }
        catch (AbandonedMutexException)
        {
            Logger2.Error((object)Strings.Messages.MutexAbandoned());
        }
    }

    /// <summary>
    /// lock the given mutex
    /// </summary>
    /// <param name="mutex">mutex to lock</param>
    /// <param name="timeout">timeout in ms. Infinite wait (-1) is not allowed</param>
    /// <returns>true if mutex has been locked, false if wait time elapses </returns>
    public static bool TryWaitOn(Mutex mutex, int timeout)
    {
        try
        {
            return mutex.WaitOne(timeout, false);
        }
        catch (AbandonedMutexException)
        {
            Logger2.Error((object)Strings.Messages.MutexAbandonedOnWait());
            // An abandoned wait counts as acquired, since ownership passes to this thread.
            return true;
        }
    }

    /// <summary>
    /// release a lock on a given context
    /// </summary>
    /// <param name="key">mutex context</param>
    public static void Release(string key)
    {
        GetMutex(key).ReleaseMutex();
    }

    /// <summary>
    /// release a lcok on a given mutex
    /// </summary>
    /// <param name="mutex">mutex to release</param>
    public static void ReleaseMutex2(Mutex mutex)
    {
        mutex.ReleaseMutex();
    }

    /// <summary>
    /// create the mutex of the context if it does not exist yet
    /// </summary>
    /// <param name="key">mutex context</param>
    /// <returns>true if the mutex existed already, false if it has been created</returns>
    public static bool TryCreate(string key)
    {
        try
        {
            bool created;
            Acquire(key, out created);
            // Returns true when the mutex was already there, whether in the cache or in another
            // process.
            return !created;
        }
        catch (System.Exception ex)
        {
            Logger2.Error((object)Strings.Messages.MutexCheckFailed(), ex);
            throw;
        }
    }

    /// <summary>
    /// check if mutex with context is taken
    /// </summary>
    /// <param name="key">mutex context</param>
    /// <returns>true if it is taken, false if it is not</returns>
    public static bool IsRunning(string key)
    {
        var mutex = GetMutex(key);
        var ret = false;
        try
        {
            // A zero timeout probes without blocking; if the lock is got, it is released at once
            // so the probe leaves no lock held.
            ret = mutex.WaitOne(0, false);
        }
        catch (AbandonedMutexException)
        {
            // An abandoned mutex is treated as free, and it is released below.
            ret = true;
        }

        if (ret)
        {
            mutex.ReleaseMutex();
            return false;
        }

        return true;
    }
}
