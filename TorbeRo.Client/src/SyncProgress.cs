/*
 * Shared progress state for a sync run. It collects comparison sessions, a string-keyed map of
 * files, and processed/total counters. entriesLock guards the map operations and appends to the
 * session list, and countLock guards the counters. The constructor points ProgressSink at the
 * private AddItem, so whoever holds the sink appends sessions under the lock. AddProcessed and
 * AddTotal update a counter, then pass a processed/total snapshot to ProgressCallback outside the
 * lock.
 */
using TorbeRo.Client.Options;
using TorbeRo.Client.Stat;
using System.Collections.Generic;
using System.Threading;
using TorbeRo.Client.Command;

public class SyncProgress : OperationParams
{
    /// <summary>
    /// Returns the list that AddItem appends to, not a copy.
    /// </summary>
    public List<ComparisonSession> GetOwner()
    {
        return items;
    }

    public void Items(List<ComparisonSession> d)
    {
        items = d;
    }

    private readonly object entriesLock = new object();

    private readonly object countLock = new object();

    public SyncProgress(SyncSettings d)
    {
        SetSettings(d);
        Items(new List<ComparisonSession>());
        // Routes sink calls to AddItem so appends happen under entriesLock.
        ProgressSink(new FileItemCallback(AddItem));
    }

    public SyncSettings Settings()
    {
        return settings;
    }

    private void SetSettings(SyncSettings d)
    {
        settings = d;
    }

    public FileItemCallback ProgressSink()
    {
        return progressSink;
    }

    public void ProgressSink(FileItemCallback d)
    {
        progressSink = d;
    }

    public FileItemHandler ProgressCallback()
    {
        return progressCallback;
    }

    public void ProgressCallback(FileItemHandler d)
    {
        progressCallback = d;
    }

    /// <summary>
    /// The map is never created here, so it must be set before ContainsEntry, GetEntry or
    /// RemoveEntry, which would otherwise throw NullReferenceException.
    /// </summary>
    public void Entries(Dictionary<string, IOFile> d)
    {
        entries = d;
    }

    public Dictionary<string, IOFile> Entries()
    {
        return entries;
    }

    public bool ContainsEntry(string d)
    {
        bool flag = false;
        bool result;
        object obj = entriesLock;
        try
        {
            obj = entriesLock;
            Monitor.Enter(obj, ref flag);
            result = entries.ContainsKey(d);
        }
        finally
        {
            bool flag2 = flag;
            if (flag2)
            {
                Monitor.Exit(obj);
            }
        }
        return result;
    }

    public IOFile GetEntry(string d)
    {
        bool flag = false;
        IOFile result;
        object obj = entriesLock;
        try
        {
            obj = entriesLock;
            Monitor.Enter(obj, ref flag);
            // The indexer throws KeyNotFoundException for a missing name.
            result = entries[d];
        }
        finally
        {
            bool flag2 = flag;
            if (flag2)
            {
                Monitor.Exit(obj);
            }
        }
        return result;
    }

    public void RemoveEntry(string d)
    {
        bool flag = false;
        object obj = entriesLock;
        try
        {
            obj = entriesLock;
            Monitor.Enter(obj, ref flag);
            // A missing name is ignored rather than treated as an error.
            if (entries.ContainsKey(d))
            {
                entries.Remove(d);
            }
        }
        finally
        {
            bool flag2 = flag;
            if (flag2)
            {
                Monitor.Exit(obj);
            }
        }
    }

    public void AddProcessed(int d)
    {
        bool flag = false;
        object obj = this.countLock;
        try
        {
            obj = this.countLock;
            Monitor.Enter(obj, ref flag);
            // Checked arithmetic throws OverflowException past int.MaxValue and leaves the counter
            // unchanged.
            this.processed = checked(this.processed + d);
        }
        finally
        {
            bool flag2 = flag;
            if (flag2)
            {
                Monitor.Exit(obj);
            }
        }
        // Runs after the lock is released, so NotifyProgress takes its own snapshot.
        this.NotifyProgress();
    }

    public void IncrementProcessed()
    {
        this.AddProcessed(1);
    }

    public void AddTotal(int d)
    {
        bool flag = false;
        object obj = this.countLock;
        try
        {
            obj = this.countLock;
            Monitor.Enter(obj, ref flag);
            this.total = checked(this.total + d);
        }
        finally
        {
            bool flag2 = flag;
            if (flag2)
            {
                Monitor.Exit(obj);
            }
        }
        this.NotifyProgress();
    }

    private void NotifyProgress()
    {
        IndexRange range;
        bool flag;
        object obj = this.countLock;
        // Without a callback, counter changes are not reported.
        if (this.ProgressCallback() != null)
        {
            flag = false;
            try
            {
                obj = this.countLock;
                Monitor.Enter(obj, ref flag);
                // Both counters are read under one lock so they form a matching pair, e.g.
                // processed 3 and total 10 give IndexRange(3, 10).
                range = new IndexRange(this.processed, this.total);
            }
            finally
            {
                bool flag2 = flag;
                if (flag2)
                {
                    Monitor.Exit(obj);
                }
            }
            // Invoked outside countLock, so a slow callback does not hold up other counter
            // updates.
            this.ProgressCallback().Invoke(range);
        }
    }

    private void AddItem(ComparisonSession d)
    {
        bool flag = false;
        object obj = this.entriesLock;
        try
        {
            obj = this.entriesLock;
            Monitor.Enter(obj, ref flag);
            this.GetOwner().Add(d);
        }
        finally
        {
            bool flag2 = flag;
            if (flag2)
            {
                Monitor.Exit(obj);
            }
        }
    }

    private List<ComparisonSession> items;

    private int processed;

    private SyncSettings settings;

    private FileItemCallback progressSink;

    private FileItemHandler progressCallback;

    private Dictionary<string, IOFile> entries;

    private int total;
}
