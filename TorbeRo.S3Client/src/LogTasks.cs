using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using TorbeRo.Client.Log;

/// <summary>
/// A log import over 005's LogLoader, with the names this part's log tasks use: the period
/// (StartDate/EndDate), the listing and download tokens, the known log files (Items), and the
/// state and progress calls. The task starts with Download.
/// </summary>
public abstract class FileSystemTask : LogLoader
{
    /// <summary>The task's name (the log it imports).</summary>
    public virtual string Name
    {
        get { return GetLabel(); }
    }

    public override string GetLabel()
    {
        return Name;
    }

    protected DateTime? StartDate
    {
        get { return FromDate; }
        set { FromDate = value; }
    }

    protected DateTime? EndDate
    {
        get { return ToDate; }
        set { ToDate = value; }
    }

    /// <summary>The token the bucket listing runs with.</summary>
    protected CancelToken ListSettings
    {
        get { return PrimaryStore ?? (PrimaryStore = new RangeTracker()); }
    }

    /// <summary>The token the log downloads run with.</summary>
    protected CancelToken DownloadSettings
    {
        get { return SecondaryStore ?? (SecondaryStore = new RangeTracker()); }
    }

    protected bool IsCancelled
    {
        get { return stopRequested; }
    }

    protected bool IsListingComplete
    {
        get { return completionPending; }
        set { completionPending = value; }
    }

    protected Dictionary<string, CacheEntry> Items
    {
        get { return entries; }
    }

    protected BackgroundWorker Worker
    {
        get { return GetWorker(); }
    }

    protected bool ContainsItem(string key)
    {
        return HasEntry(key);
    }

    protected LogFileItem GetItem(string key)
    {
        return GetEntry(key) as LogFileItem;
    }

    protected void EnqueueItem(CacheEntry item)
    {
        AddEntry(item);
    }

    protected void AddRecords(List<BaseLogRecord> records)
    {
        OnRecords(records);
    }

    protected void SetProgress(int done, int total)
    {
        RaiseProgress(done, total);
    }

    /// <summary>Starts the import: the stored records first, then the missing log files.</summary>
    public void Start()
    {
        Download();
    }

    protected override void OnStarted()
    {
        Download();
    }

    protected override void CacheRecords(string key, List<BaseLogRecord> records)
    {
        SaveRecords(key, records);
    }

    /// <summary>Stores the records read from one log file.</summary>
    protected virtual void SaveRecords(string fileName, List<BaseLogRecord> records)
    {
    }

    protected abstract void Download();

    protected abstract void QueueLogs();
}

/// <summary>
/// One log file of an import (005's CacheEntry): its key, the date its name carries (a
/// yyyy-MM-dd or yyyy-MM-dd-HH stamp; none when the name has no date), and whether it was read
/// (IsLoaded/IsDownloaded) or left out of the period (IsSkipped).
/// </summary>
public class LogFileItem : CacheEntry
{
    private static readonly Regex DateStamp = new Regex(@"(\d{4})-(\d{2})-(\d{2})(?:-(\d{2}))?");

    public LogFileItem(string key)
        : base(key, ParseDate(key))
    {
    }

    public string Name
    {
        get { return GetKey(); }
    }

    public DateTime? LogDate
    {
        get { return GetDate(); }
    }

    public new bool IsLoaded
    {
        get { return base.IsLoaded(); }
        set { SetLoaded(value); }
    }

    public bool IsDownloaded
    {
        get { return base.IsLoaded(); }
    }

    public bool IsSkipped
    {
        get { return IsExcluded(); }
        set { SetExcluded(value); }
    }

    private static DateTime? ParseDate(string key)
    {
        Match match = key == null ? Match.Empty : DateStamp.Match(key);
        if (!match.Success)
            return null;
        int hour = match.Groups[4].Success ? int.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture) : 0;
        try
        {
            return new DateTime(int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture), int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture), hour, 0, 0, DateTimeKind.Utc);
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }
}

/// <summary>
/// Opens the local store of a log by its kind: access logs (Ascending), download distribution logs
/// (Descending) or streaming distribution logs (Unsorted). One store per name and kind is kept.
/// </summary>
public class LogStoreFactory
{
    private static readonly LogStoreFactory instance = new LogStoreFactory();
    private readonly Dictionary<string, LogService> stores = new Dictionary<string, LogService>();

    public static LogStoreFactory GetInstance()
    {
        return instance;
    }

    public LogService OpenStore(string name, LogSortOrder kind)
    {
        string key = kind + ":" + name;
        lock (stores)
        {
            LogService store;
            if (!stores.TryGetValue(key, out store))
            {
                switch (kind)
                {
                    case LogSortOrder.Descending:
                        store = new DistributionLogStore(name);
                        break;
                    case LogSortOrder.Unsorted:
                        store = new StreamingDistributionLogStore(name);
                        break;
                    default:
                        store = new AccessLogStore(name);
                        break;
                }
                stores.Add(key, store);
            }
            return store;
        }
    }
}
