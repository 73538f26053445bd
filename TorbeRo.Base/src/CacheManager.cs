using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Hands out memory or disk backed cache streams within the configured
/// limits and keeps track of the space they occupy
/// </summary>
public class CacheManager
{
    /// <summary>
    /// lock guarding creation of the single instance
    /// </summary>
    private static object instanceLock = new object();

    /// <summary>
    /// memory limit used when the manager was not initialized explicitly
    /// </summary>
    private static long defaultMemoryLimit = 0L;

    /// <summary>
    /// disk limit used when the manager was not initialized explicitly
    /// </summary>
    private static long defaultDiskLimit = 0L;

    /// <summary>
    /// cache folder used when the manager was not initialized explicitly
    /// </summary>
    private static string defaultFolder = Path.GetTempPath();

    /// <summary>
    /// the single instance
    /// </summary>
    private static CacheManager instance;

    /// <summary>
    /// lock guarding initialization
    /// </summary>
    private object initLock = new object();

    /// <summary>
    /// active memory backed streams
    /// </summary>
    private List<MemoryBackedStream> memoryStreams = new List<MemoryBackedStream>();

    /// <summary>
    /// lock guarding the memory stream list
    /// </summary>
    private object memoryStreamsLock = new object();

    /// <summary>
    /// active disk backed streams
    /// </summary>
    private List<FileBackedStream> diskStreams = new List<FileBackedStream>();

    /// <summary>
    /// lock guarding the disk stream list
    /// </summary>
    private object diskStreamsLock = new object();

    /// <summary>
    /// lock guarding the usage counters
    /// </summary>
    private object countersLock = new object();

    /// <summary>
    /// memory limit in bytes, 0 means no limit
    /// </summary>
    private long memoryLimit;

    /// <summary>
    /// disk limit in bytes, 0 means no limit
    /// </summary>
    private long diskLimit;

    /// <summary>
    /// folder holding the backing files
    /// </summary>
    private string cacheFolder;

    /// <summary>
    /// true if the manager has been initialized
    /// </summary>
    private bool initialized;

    /// <summary>
    /// memory allocated by active memory streams
    /// </summary>
    private long memoryAllocated;

    /// <summary>
    /// memory reserved by active memory streams
    /// </summary>
    private long memoryReserved;

    /// <summary>
    /// disk space allocated by active disk streams
    /// </summary>
    private long diskAllocated;

    /// <summary>
    /// disk space reserved by active disk streams
    /// </summary>
    private long diskReserved;

    /// <summary>
    /// Prevents a default instance of the <see cref="CacheManager"/> class from being created.
    /// </summary>
    private CacheManager()
    {
        try
        {
            // A logging failure must not stop the single instance from being created.
            Logger2.Warn((object)Strings.Messages.CacheManagerCreated());
        }
        catch
        {
        }
    }

    /// <summary>
    /// Gets the single instance of the manager
    /// </summary>
    public static CacheManager Instance
    {
        get
        {
            // Double-checked locking: the second test stops two threads that both saw null from
            // creating two instances.
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new CacheManager();
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Gets memory limit in bytes
    /// </summary>
    public long MemoryLimit
    {
        get
        {
            return this.memoryLimit;
        }
    }

    /// <summary>
    /// Gets disk limit in bytes
    /// </summary>
    public long DiskLimit
    {
        get
        {
            return this.diskLimit;
        }
    }

    /// <summary>
    /// initialize the manager unless it is initialized already
    /// </summary>
    /// <param name="memoryLimit">memory limit in bytes</param>
    /// <param name="diskLimit">disk limit in bytes</param>
    /// <param name="folder">folder for backing files</param>
    public void Initialize(long memoryLimit, long diskLimit, string folder)
    {
        lock (this.initLock)
        {
            if (!this.initialized)
            {
                // Later calls are ignored once initialized, so the first caller's limits and
                // folder win.
                this.InitializeCore(memoryLimit, diskLimit, folder);
            }
        }
    }

    /// <summary>
    /// shut the manager down
    /// </summary>
    public void Shutdown()
    {
        lock (this.initLock)
        {
            if (this.initialized)
            {
                Logger2.Info(Strings.Messages.CacheShutdown());
                this.LogUsage();
                this.DumpStreams();
                // Only the flag is cleared; live streams stay registered and counted, and the next
                // OpenStream reinitializes with the defaults.
                this.initialized = false;
            }
        }
    }

    /// <summary>
    /// open a new cache stream, in memory if possible, on disk otherwise
    /// </summary>
    /// <param name="size">required size in bytes</param>
    /// <returns>the stream opened</returns>
    public Stream OpenStream(long size)
    {
        // An OpenStream before Initialize sets up the defaults, which here are no limits and the
        // system temp folder.
        lock (this.initLock)
        {
            if (!this.initialized)
            {
                this.InitializeCore(defaultMemoryLimit, defaultDiskLimit, defaultFolder);
            }
        }

        lock (this.countersLock)
        {
            // Memory is checked against allocated space but disk against reserved space.
            var memoryUsed = this.memoryAllocated;
            var diskUsed = this.diskReserved;

            // A limit of 0 means unlimited; otherwise the free room must cover the whole request,
            // e.g. limit 100, used 60, size 40 fits, size 41 falls back to disk.
            if (this.memoryLimit == 0 || this.memoryLimit - memoryUsed >= size)
            {
                try
                {
                    return this.CreateMemoryStream(size);
                }
                catch (OutOfMemoryException)
                {
                    Logger2.Warn(Strings.Messages.MemoryAllocationFailed(), size);
                    this.DumpStreams();
                }
                catch (OverflowException)
                {
                    Logger2.Warn(Strings.Messages.MemoryAllocationFailed(), size);
                }
            }
            else
            {
                Logger2.Warn(Strings.Messages.MemoryLimitReached(), this.memoryLimit - memoryUsed, size);
            }

            Logger2.Warn(Strings.Messages.FallingBackToDisk(), size);
            if (this.diskLimit == 0 || this.diskLimit - diskUsed >= size)
            {
                try
                {
                    return this.CreateDiskStream(size);
                }
                catch (IOException ex)
                {
                    Logger2.Error(Strings.Messages.DiskAllocationFailed(), this.diskLimit - diskUsed, size, ex.Message);
                    this.DumpStreams();
                    // Disk failures are logged and rethrown; there is no further fallback.
                    throw;
                }
            }

            Logger2.Warn(Strings.Messages.DiskLimitReached(), this.diskLimit - diskUsed, size);
            // Reached only when both memory and disk limits refuse the request.
            throw new Exception(Strings.Messages.CacheSpaceExhausted());
        }
    }

    /// <summary>
    /// write current usage counters to the log
    /// </summary>
    public void LogUsage()
    {
        lock (this.countersLock)
        {
            Logger2.Info(Strings.Messages.CacheUsage(), this.memoryReserved, this.memoryAllocated, this.diskReserved, this.diskAllocated);
        }
    }

    /// <summary>
    /// write active streams to the log
    /// </summary>
    public void Trim()
    {
        lock (this.countersLock)
        {
            this.DumpStreams();
        }
    }

    /// <summary>
    /// check usage counters and report inconsistencies
    /// </summary>
    public void Validate()
    {
        lock (this.countersLock)
        {
            var invalid = false;

            if (this.diskAllocated < 0 || this.diskReserved < 0)
            {
                Logger2.Warn(Strings.Messages.DiskCountersInvalid(), this.diskAllocated, this.diskReserved);
                invalid = true;
            }

            if (this.memoryAllocated < 0 || this.memoryReserved < 0)
            {
                Logger2.Warn(Strings.Messages.MemoryCountersInvalid(), this.memoryAllocated, this.memoryReserved);
                invalid = true;
            }

            if (invalid)
            {
                // Both list locks are taken only while the inconsistency is logged, in the same
                // order as elsewhere: counters, then disk, then memory.
                lock (this.diskStreamsLock)
                {
                    lock (this.memoryStreamsLock)
                    {
                        Logger2.Error((object)Strings.Messages.CountersInconsistent());
                    }
                }

                this.DumpStreams();
            }
        }
    }

    /// <summary>
    /// apply settings and check the cache folder
    /// </summary>
    /// <param name="memoryLimit">memory limit in bytes</param>
    /// <param name="diskLimit">disk limit in bytes</param>
    /// <param name="folder">folder for backing files</param>
    private void InitializeCore(long memoryLimit, long diskLimit, string folder)
    {
        this.memoryLimit = memoryLimit;
        this.diskLimit = diskLimit;

        // A null or empty folder silently uses the default temp folder without a probe.
        if (string.IsNullOrEmpty(folder))
        {
            this.cacheFolder = defaultFolder;
        }
        else
        {
            try
            {
                var directory = new DirectoryInfo(folder);
                if (!directory.Exists)
                {
                    directory.Create();
                }

                // Creating and writing a delete-on-close probe file proves the folder is writable
                // before it is used.
                var probe = Path.Combine(directory.FullName, Strings.Messages.ProbeFileName());
                using (var stream = new FileStream(probe, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 65536, FileOptions.DeleteOnClose | FileOptions.SequentialScan))
                {
                    stream.WriteByte(0);
                }

                this.cacheFolder = directory.FullName;
            }
            catch (Exception ex)
            {
                Logger2.Error(Strings.Messages.CacheFolderFailed(), folder, ex.Message);
                // Any failure with the given folder falls back to the system temp folder rather
                // than failing initialization.
                this.cacheFolder = Path.GetTempPath();
            }
        }

        Logger2.Info(Strings.Messages.CacheInitialized(), this.memoryLimit, this.diskLimit, this.cacheFolder);
        // Set last, so a thrown error before this leaves the manager uninitialized and retried on
        // the next call.
        this.initialized = true;
    }

    /// <summary>
    /// create a disk backed stream and register it
    /// </summary>
    /// <param name="size">required size in bytes</param>
    /// <returns>the stream created</returns>
    private FileBackedStream CreateDiskStream(long size)
    {
        var path = this.GetTempFileName();
        var stream = new FileBackedStream(size, path);
        // Handlers are attached before registration so release and growth are tracked from the
        // start.
        stream.AddDisposed(this.OnDiskStreamDisposed);
        stream.AddCapacityChanged(this.OnDiskStreamCapacityChanged);

        lock (this.countersLock)
        {
            // The counters lock is always taken before a list lock; keep this order to avoid
            // deadlock with the other handlers.
            lock (this.diskStreamsLock)
            {
                this.diskStreams.Add(stream);
            }

            this.diskReserved += stream.Reserved();
            this.diskAllocated += stream.Space();
        }

        Logger2.Info(Strings.Messages.DiskStreamCreated(), stream.Name(), stream.Reserved(), stream.Space());
        return stream;
    }

    /// <summary>
    /// update counters when a disk stream changes its capacity
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event arguments</param>
    private void OnDiskStreamCapacityChanged(object sender, CapacityChangedEventArgs e)
    {
        lock (this.countersLock)
        {
            // Applies the change as a delta, e.g. 10 MB to 20 MB adds 10 MB.
            this.diskAllocated += e.NewCapacity - e.OldCapacity;
        }
    }

    /// <summary>
    /// unregister a disk stream that has been disposed
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event arguments</param>
    private void OnDiskStreamDisposed(object sender, EventArgs e)
    {
        var stream = (FileBackedStream)sender;

        lock (this.countersLock)
        {
            bool removed;
            lock (this.diskStreamsLock)
            {
                removed = this.diskStreams.Remove(stream);
            }

            // Counters are reduced only if the stream was still registered, so a second dispose
            // does not subtract twice.
            if (removed)
            {
                this.diskAllocated -= stream.Space();
                this.diskReserved -= stream.Reserved();
            }
        }

        Logger2.Info(Strings.Messages.DiskStreamReleased(), stream.Name(), stream.Reserved(), stream.Space(), stream.Status());
        // Called outside the counters lock; Validate takes it again itself.
        this.Validate();
        this.LogUsage();
    }

    /// <summary>
    /// create a memory backed stream and register it
    /// </summary>
    /// <param name="size">required size in bytes</param>
    /// <returns>the stream created</returns>
    private MemoryBackedStream CreateMemoryStream(long size)
    {
        // Throws OverflowException for sizes above int.MaxValue, which OpenStream catches to use disk instead.
        long capacity = checked((int)size);
        // A fresh GUID serves as the name since memory streams have no file.
        var stream = new MemoryBackedStream(capacity, Guid.NewGuid().ToString());
        stream.AddDisposed(this.OnMemoryStreamDisposed);
        stream.AddCapacityChanged(this.OnMemoryStreamCapacityChanged);

        lock (this.countersLock)
        {
            lock (this.memoryStreamsLock)
            {
                this.memoryStreams.Add(stream);
            }

            this.memoryReserved += stream.Reserved();
            this.memoryAllocated += stream.Space();
        }

        Logger2.Info(Strings.Messages.MemoryStreamCreated(), stream.Name(), stream.Reserved(), stream.Space());
        return stream;
    }

    /// <summary>
    /// update counters when a memory stream changes its capacity
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event arguments</param>
    private void OnMemoryStreamCapacityChanged(object sender, CapacityChangedEventArgs e)
    {
        lock (this.countersLock)
        {
            this.memoryAllocated += e.NewCapacity - e.OldCapacity;
        }

        // Validate reenters the counters lock, so it must run after the lock above is released.
        this.Validate();
    }

    /// <summary>
    /// unregister a memory stream that has been disposed
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event arguments</param>
    private void OnMemoryStreamDisposed(object sender, EventArgs e)
    {
        var stream = (MemoryBackedStream)sender;

        lock (this.countersLock)
        {
            bool removed;
            lock (this.memoryStreamsLock)
            {
                removed = this.memoryStreams.Remove(stream);
            }

            if (removed)
            {
                this.memoryAllocated -= stream.Space();
                this.memoryReserved -= stream.Reserved();
            }
        }

        Logger2.Info(Strings.Messages.MemoryStreamReleased(), stream.Name(), stream.Reserved(), stream.Space(), stream.Status());
        this.Validate();
        this.LogUsage();
    }

    /// <summary>
    /// build a unique path for a backing file
    /// </summary>
    /// <returns>file path</returns>
    private string GetTempFileName()
    {
        // A GUID name keeps each path unique, which the create-new mode of the file stream
        // requires.
        return Path.Combine(this.cacheFolder, Strings.Messages.CacheFilePrefix() + Guid.NewGuid().ToString());
    }

    /// <summary>
    /// write all active streams to the log
    /// </summary>
    private void DumpStreams()
    {
        // The two lists are locked one after the other, never together, so no lock order applies
        // here.
        lock (this.memoryStreamsLock)
        {
            if (this.memoryStreams.Count > 0)
            {
                Logger2.Warn(Strings.Messages.MemoryStreamsAlive(), this.memoryStreams.Count);
                foreach (TrackedStream stream in this.memoryStreams)
                {
                    Logger2.Warn(Strings.Messages.StreamDetails(), stream.Name(), stream.Reserved(), stream.Space(), stream.Work(), stream.Sent(), stream.Status());
                }
            }
            else
            {
                Logger2.Debug((object)Strings.Messages.NoMemoryStreams());
            }
        }

        lock (this.diskStreamsLock)
        {
            if (this.diskStreams.Count > 0)
            {
                Logger2.Warn(Strings.Messages.DiskStreamsAlive(), this.diskStreams.Count);
                foreach (TrackedStream stream in this.diskStreams)
                {
                    Logger2.Warn(Strings.Messages.StreamDetails(), stream.Name(), stream.Reserved(), stream.Space(), stream.Work(), stream.Sent(), stream.Status());
                }
            }
            else
            {
                Logger2.Debug((object)Strings.Messages.NoDiskStreams());
            }
        }
    }
}
