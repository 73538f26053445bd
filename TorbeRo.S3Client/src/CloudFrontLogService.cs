/*
 * Imports log files listed in a storage bucket into a local log store, with a subclass for
 * streaming distribution logs. Download first runs QueueLogs, which takes the file groups already
 * cached in the store for the date range, records them in Items as loaded and adds their records.
 * It then lists bucket keys under a prefix narrowed by the dates and passes ProcessLogEntries as
 * the listing callback. That callback decides which keys to enqueue, marks keys outside the dates
 * as skipped, counts new keys that fall inside them and starts the background worker when it is
 * idle. The subclass changes the stream wrapper, the parser, the key prefix and the store's sort
 * order.
 */
using DecompressionStream = CompressionStream;
using TaskState = TaskStates;
using LogItem = LogFileItem;
using GroupBy = TorbeRo.Client.Log.LogSegment;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using App.Strings;
using TorbeRo.Base.Collections;
using TorbeRo.Client.Log;
using TorbeRo.S3Client.Log;

public class LogImportTask : FileSystemTask
{
    protected StorageClient Provider;
    protected string LogName;
    protected string BucketName;
    protected string KeyPrefix;
    /// <summary>
    /// Stays null until first read through GetLogStore, which opens it, so code in this class
    /// reaches it only through that property.
    /// </summary>
    protected LogService LogStore;

    public string GetBucketName
    {
        get { return BucketName; }
    }

    public override string Name
    {
        get { return LogName; }
    }

    public LogImportTask()
    {
    }

    /// <summary>
    /// StartDate and EndDate feed GetDateSuffix, QueueLogs and ProcessLogEntries; when they are
    /// null the prefix gets no date suffix and the cache read covers all dates.
    /// </summary>
    internal LogImportTask(StorageClient provider, string szLogName, string szBucketName, string szKeyPrefix, DateTime startDate, DateTime endDate)
        : this(provider, szLogName, szBucketName, szKeyPrefix)
    {
        StartDate = startDate;
        EndDate = endDate;
    }

    internal LogImportTask(StorageClient provider, string szLogName, string szBucketName, string szKeyPrefix)
    {
        Provider = provider;
        LogName = szLogName;
        BucketName = szBucketName;
        KeyPrefix = szKeyPrefix;
        SetState(TaskState.None);
    }

    /// <summary>
    /// Sort order handed to the store factory when the store is first opened; the streaming
    /// subclass returns Descending.
    /// </summary>
    protected virtual LogSortOrder GetLogKind
    {
        get { return LogSortOrder.Ascending; }
    }

    protected LogService GetLogStore
    {
        get
        {
            // The store is opened with Name and GetLogKind only on first access, so overrides of
            // either must be in effect before any store call.
            if (LogStore == null)
            {
                LogStore = LogStoreFactory.GetInstance().OpenStore(Name, GetLogKind);
            }
            return LogStore;
        }
    }

    protected override void SaveRecords(string szFileName, List<BaseLogRecord> logs)
    {
        try
        {
            GetLogStore.WriteRecords(szFileName, logs);
        }
        catch (Exception exception)
        {
            // Write failures are logged and not rethrown, so the exception never reaches the
            // caller of SaveRecords.
            LogFacade.Error2(StringTable.SaveRecordsError(), exception);
        }
    }

    protected override Stream OpenStream(string szKey)
    {
        return Provider.GetObjectStream(BucketName, szKey, null, null, false, null, DownloadSettings);
    }

    protected override List<BaseLogRecord> ParseRecords(Stream fileContent)
    {
        List<BaseLogRecord> logs = new List<BaseLogRecord>();

        BaseLogRecord record;
        // Each line is parsed as an access record; a line that throws while parsing counts the
        // same as one that yields null.
        foreach (string szLine in ByteFormatter.Lines(fileContent))
        {
            record = null;
            try
            {
                record = LogRecord.Parse(szLine);
            }
            catch
            {
            }

            if (record == null)
            {
                // The first line that yields no record ends parsing, so every line after it is
                // dropped, not skipped.
                break;
            }

            // Inserting at index 0 reverses file order: lines A, B, C produce [C, B, A].
            logs.Insert ( 0, record );
        }

        return logs;
    }

    protected override void Download()
    {
        // Cached files are put in Items before listing begins, so ProcessLogEntries finds them
        // through ContainsItem and does not add them to TotalCount again.
        QueueLogs();
        SetState(TaskState.Downloading);
        SetProgress(0, 0);

        try
        {
            // Pages from the listing are passed to ProcessLogEntries; a listing failure is logged
            // with the bucket name and not rethrown.
            Provider.ListAllObjectsWithFilter(BucketName, GetFullPrefix(), null, new ItemFilterHandler(ProcessLogEntries), null, ListSettings);
        }
        catch (Exception exception)
        {
            LogFacade.Error2(string.Format(StringTable.ListLogFilesError(), BucketName), exception);
        }
    }

    protected override void QueueLogs()
    {
        try
        {
            SetState(TaskState.ReadingCache);
            SetProgress(0, 0);

            LogService store = GetLogStore;
            // A null bound is widened to DateTime.MinValue or DateTime.MaxValue, so an open range
            // reads every cached group.
            List<GroupBy> groups = store.ReadRecordGroups(StartDate ?? DateTime.MinValue, EndDate ?? DateTime.MaxValue);

            int nCount = 0;
            foreach (GroupBy group in groups)
            {
                // Files already in Items are passed over, so calling this again does not add their
                // records twice.
                if (!ContainsItem(group.FileName))
                {
                    // Cancellation returns at once, leaving the groups already added in place and
                    // progress at its last value.
                    if (IsCancelled)
                    {
                        return;
                    }

                    LogItem item = new LogFileItem(group.FileName);
                    item.IsLoaded = true;
                    Items.Add(item.Name, item);
                    AddRecords(group.Logs);
                    nCount++;
                    // Progress counts only groups added here against all groups read, so with 5
                    // groups of which 2 were already present it stops at 3 of 5.
                    SetProgress(nCount, groups.Count);
                }
            }
        }
        catch (Exception exception)
        {
            LogFacade.Error2(StringTable.QueueLogsError(), exception);
        }
    }

    /// <summary>
    /// Listing callback; it returns false on every path. Known keys whose item is null, skipped or
    /// already downloaded are passed over; every other key, new or not, is enqueued, including one
    /// just marked skipped for its date.
    /// </summary>
    protected bool ProcessLogEntries(ReadOnlyList<string> prefixes, List<ObjectEntry> folders, List<ObjectEntry> objects, TransferOptions options, bool isListingComplete)
    {
        if (IsCancelled)
        {
            return false;
        }

        foreach (ObjectEntry bucketObject in objects)
        {
            bool isNew = false;
            LogItem item;

            if (ContainsItem(bucketObject.GetKey()))
            {
                item = GetItem(bucketObject.GetKey());
                if (item == null || item.IsSkipped)
                {
                    continue;
                }
                if (item.IsDownloaded)
                {
                    continue;
                }
            }
            else
            {
                item = new LogFileItem(bucketObject.GetKey());
                isNew = true;
            }

            DateTime? logDate = item.LogDate;
            // Comparisons with a null bound are false, so an unset StartDate or EndDate never
            // causes a skip, and an item without a LogDate is never skipped; the range takes
            // StartDate inclusive and EndDate exclusive.
            if (logDate.HasValue && (logDate < StartDate || logDate >= EndDate))
            {
                item.IsSkipped = true;
            }
            else if (isNew)
            {
                // Only new keys inside the date range add to TotalCount; known keys were counted
                // when first added.
                TotalCount++;
            }

            EnqueueItem(item);
        }

        // The flag is set from this page before the worker is started, so the worker sees the
        // current value.
        IsListingComplete = isListingComplete;

        if (!Worker.IsBusy)
        {
            Worker.RunWorkerAsync();
        }

        return false;
    }

    protected virtual string GetFullPrefix()
    {
        return KeyPrefix + GetDateSuffix();
    }

    /// <summary>
    /// Narrows the listing prefix to the part the dates share: a common year, then a common month,
    /// then the first character of the formatted day. Without both dates the suffix is empty.
    /// </summary>
    protected virtual string GetDateSuffix()
    {
        string szSuffix = string.Empty;

        if (StartDate.HasValue && EndDate.HasValue)
        {
            if (StartDate.Value.Year == EndDate.Value.Year)
            {
                szSuffix += StartDate.Value.ToString(StringTable.YearFormat());

                if (StartDate.Value.Month == EndDate.Value.Month)
                {
                    szSuffix += StartDate.Value.ToString(StringTable.MonthFormat());

                    // Day / 10 puts days into blocks 0–9, 10–19, 20–29 and 30–31: days 12 and 19
                    // both give 1, so the day's first character is added; days 3 and 17 give 0 and
                    // 1, so it is not.
                    if (StartDate.Value.Day / 10 == EndDate.Value.Day / 10)
                    {
                        szSuffix += StartDate.Value.ToString(StringTable.DayFormat()).Substring(0, 1);
                    }
                }
            }
        }

        return szSuffix;
    }
}

/// <summary>
/// Streaming variant: opens its store with Descending order, reads each object through
/// DecompressionStream and DistributionLogReader, and puts StreamPrefix between KeyPrefix and the
/// date suffix.
/// </summary>
public class StreamingLogImportTask : LogImportTask
{
    protected string StreamPrefix;

    internal StreamingLogImportTask(StorageClient provider, string szLogName, string szBucketName, string szKeyPrefix, string szStreamPrefix)
        : base(provider, szLogName, szBucketName, szKeyPrefix)
    {
        StreamPrefix = szStreamPrefix;
    }

    internal StreamingLogImportTask(StorageClient provider, string szLogName, string szBucketName, string szKeyPrefix, string szStreamPrefix, DateTime endDate, DateTime startDate)
        : base(provider, szLogName, szBucketName, szKeyPrefix, startDate, endDate)
    {
        StreamPrefix = szStreamPrefix;
    }

    protected override List<BaseLogRecord> ParseRecords(Stream fileContent)
    {
        List<BaseLogRecord> logs = new List<BaseLogRecord>();

        // The reader consumes the header comments in its constructor and throws when the version
        // or field list is missing, so a malformed object surfaces as an exception from this
        // method.
        using (DistributionLogReader reader = new DistributionLogReader(fileContent))
        {
            BaseLogRecord record;
            while ( (record = reader.ReadRecord()) != null )
            {
                // As in the base task, inserting at index 0 leaves the records in reverse file
                // order.
                logs.Insert ( 0, record );
            }
        }

        return logs;
    }

    protected override LogSortOrder GetLogKind
    {
        get { return LogSortOrder.Descending; }
    }

    protected override string GetFullPrefix()
    {
        return KeyPrefix + StreamPrefix + GetDateSuffix();
    }

    protected override Stream OpenStream(string szKey)
    {
        // The object stream is wrapped in DecompressionStream before it is parsed, unlike the base
        // task, which hands the raw stream to the parser.
        return new DecompressionStream(Provider.GetObjectStream(BucketName, szKey, null, null, false, null, DownloadSettings));
    }

    protected override string GetDateSuffix()
    {
        string szSuffix = base.GetDateSuffix();
        // An empty suffix stays empty, so without shared dates the prefix ends at StreamPrefix; a
        // non-empty one is preceded by StringTable.GetString39().
        if (!string.IsNullOrEmpty(szSuffix))
        {
            szSuffix = StringTable.GetString39() + szSuffix;
        }
        return szSuffix;
    }
}
