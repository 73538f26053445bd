/*
 * Loads log records in the background for a set of cached entries, limited to a date range.
 * LoadRange stores the range, halts any running pass without reporting progress, and recounts:
 * entries dated outside the range are marked excluded, and the in-range entries not yet loaded
 * make up TotalCount. The worker from GetWorker runs OnDoWork, which reads each remaining entry
 * through the OpenStream, ParseRecords and CacheRecords hooks, raises RecordsLoaded, then advances
 * DoneCount and reports progress. Stop cancels both tokens, asks the worker to cancel and ends the
 * pass; the entries and counters are shared with the worker thread under entryLock and
 * recountLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Log;

public class LogLoader {
    /// <summary>
    /// Number of in-range entries still unloaded at the last recount; DoneCount counts entries read
    /// since then, and completion requires the two to be equal.
    /// </summary>
    protected int TotalCount;

    protected int DoneCount;

    protected DateTime? FromDate;

    protected DateTime? ToDate;

    /// <summary>
    /// Replaced with a fresh RangeTracker on every recount and cancelled by Halt, together with
    /// SecondaryStore.
    /// </summary>
    protected CancelToken PrimaryStore;

    protected CancelToken SecondaryStore;

    /// <summary>
    /// Set by Halt and cleared by RecountEntries. While it is set, OnDoWork stops after the current
    /// entry, and progress is reported only for the Stopped state.
    /// </summary>
    protected bool stopRequested;

    protected readonly object entryLock = new object();

    protected readonly object recountLock = new object();

    protected bool completionPending;

    /// <summary>
    /// Entries keyed by their own key and guarded by entryLock; HasEntry reads knownEntries without
    /// taking that lock.
    /// </summary>
    protected Dictionary<string, CacheEntry> entries = new Dictionary<string, CacheEntry>();

    protected Dictionary<string, CacheEntry> knownEntries = new Dictionary<string, CacheEntry>();

    private BackgroundWorker worker;

    private LoaderState state;

    public event EventHandler<RecordsEventArgs> RecordsLoaded;

    public event EventHandler<ProgressEventArgs2> ProgressChanged;

    public LoaderState GetState() {
        return state;
    }

    protected void SetState(LoaderState value) {
        state = value;
    }

    public virtual string GetLabel() {
        return string.Empty;
    }

    /// <summary>
    /// Creates the worker on first use and wires it to OnDoWork and OnWorkerCompleted only then, so
    /// later calls get the same instance and the handlers are never attached twice.
    /// </summary>
    protected BackgroundWorker GetWorker() {
        if (worker == null) {
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += OnDoWork;
            worker.RunWorkerCompleted += OnWorkerCompleted;
        }
        return worker;
    }

    public void Stop() {
        Halt(true);
    }

    /// <summary>
    /// Returns at once when IsOneOf reports the state as Ready, Stopped or Completed, so only a
    /// pass in progress is halted. Otherwise stopRequested is set before the state becomes Stopped,
    /// which lets the final report pass the filter in RaiseProgress.
    /// </summary>
    protected void Halt(bool notify) {
        if (Base64Helper.IsOneOf(GetState(), LoaderState.Ready, LoaderState.Stopped, LoaderState.Completed)) {
            return;
        }

        PrimaryStore.Cancel();
        SecondaryStore.Cancel();

        if (GetWorker().IsBusy) {
            GetWorker().CancelAsync();
        }

        stopRequested = true;
        SetState(LoaderState.Stopped);

        if (notify) {
            ReportProgress();
        }
    }

    protected void ReportProgress() {
        RaiseProgress(DoneCount, TotalCount);
    }

    /// <summary>
    /// Drops the report when a stop was requested but the state is not Stopped. Example: calling
    /// LoadRange during loading runs Halt(false), which leaves stopRequested true; RecountEntries
    /// then sets Ready and reports, and that report is dropped because stopRequested is only
    /// cleared later in the recount.
    /// </summary>
    protected void RaiseProgress(int done, int total) {
        if (GetState() != LoaderState.Stopped && stopRequested) {
            return;
        }
        OnProgress(new ProgressEventArgs2(total, done, GetState()));
    }

    public void LoadRange(DateTime from, DateTime to) {
        FromDate = from;
        ToDate = to;
        Halt(false);
        RecountEntries();
    }

    /// <summary>
    /// Holds recountLock throughout and entryLock for the scan. It marks each entry in or out of
    /// range and counts the in-range entries not yet loaded, then resets the tokens, flags and
    /// counters before calling OnRecounted.
    /// </summary>
    protected void RecountEntries() {
        SetState(LoaderState.Ready);
        ReportProgress();
        lock (recountLock) {
            int count;
            lock (entryLock) {
                count = 0;
                foreach (KeyValuePair<string, CacheEntry> pair in entries) {
                    DateTime? date = pair.Value.GetDate();
                    // The range is half-open: an entry dated before FromDate, or at or after
                    // ToDate, is excluded. An entry dated exactly at FromDate is kept, an entry
                    // with no date is never excluded, and a missing bound leaves that side open.
                    if (date.HasValue
                        && ((FromDate.HasValue && date.Value < FromDate.Value)
                            || (ToDate.HasValue && date.Value >= ToDate.Value))) {
                        pair.Value.SetExcluded(true);
                        continue;
                    }
                    // Clearing the flag matters when the range widens, because an entry excluded
                    // under an earlier range becomes eligible for loading again.
                    pair.Value.SetExcluded(false);
                    if (!pair.Value.IsLoaded()) {
                        count++;
                    }
                }
            }
            PrimaryStore = new RangeTracker();
            SecondaryStore = new RangeTracker();
            stopRequested = false;
            completionPending = false;
            TotalCount = count;
            DoneCount = 0;
            OnRecounted();
        }
    }

    protected virtual void OnRecounted() { }

    /// <summary>
    /// Checks knownEntries first without a lock, then checks entries under entryLock.
    /// </summary>
    protected bool HasEntry(string key) {
        if (knownEntries.ContainsKey(key)) {
            return true;
        }
        lock (entryLock) {
            return entries.ContainsKey(key);
        }
    }

    protected CacheEntry GetEntry(string key) {
        CacheEntry entry;
        lock (entryLock) {
            entries.TryGetValue(key, out entry);
        }
        return entry;
    }

    /// <summary>
    /// If the key is already present, the first entry is kept and the new one is ignored.
    /// </summary>
    protected void AddEntry(CacheEntry entry) {
        lock (entryLock) {
            if (!entries.ContainsKey(entry.GetKey())) {
                entries.Add(entry.GetKey(), entry);
            }
        }
    }

    protected void OnProgress(ProgressEventArgs2 args) {
        if (ProgressChanged != null) {
            ProgressChanged.Invoke(this, args);
        }
    }

    protected void OnRecords(List<BaseLogRecord> records) {
        RaiseRecordsLoaded(new RecordsEventArgs(records));
    }

    protected void RaiseRecordsLoaded(RecordsEventArgs args) {
        if (RecordsLoaded != null) {
            RecordsLoaded.Invoke(this, args);
        }
    }

    /// <summary>
    /// Sets Completed and reports it only when every counted entry was loaded and completionPending
    /// is set; a stopped or partial pass leaves the state unchanged.
    /// </summary>
    private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
        if (TotalCount == DoneCount && completionPending) {
            SetState(LoaderState.Completed);
            ReportProgress();
        }
    }

    /// <summary>
    /// Runs on the worker thread and holds entryLock for the whole pass, so HasEntry, GetEntry,
    /// AddEntry and RecountEntries wait until it ends. RecordsLoaded and ProgressChanged handlers
    /// raised here also run on that thread.
    /// </summary>
    protected void OnDoWork(object sender, DoWorkEventArgs e) {
        lock (entryLock) {
            foreach (KeyValuePair<string, CacheEntry> pair in entries) {
                CacheEntry entry = pair.Value;
                if (entry.IsExcluded()) {
                    continue;
                }
                DateTime? date = entry.GetDate();
                // Checks the range again, because entries added after the last recount have not
                // yet been marked excluded.
                if (date.HasValue
                    && ((FromDate.HasValue && date.Value < FromDate.Value)
                        || (ToDate.HasValue && date.Value >= ToDate.Value))) {
                    entry.SetExcluded(true);
                    continue;
                }
                if (!entry.IsLoaded()) {
                    var records = ReadRecords(entry.GetKey());
                    // The entry is marked loaded whatever ReadRecords returned, including an empty
                    // list from a stream that could not be opened.
                    entry.SetLoaded(true);
                    OnRecords(records);
                    // Records are still delivered after a stop, but the count and progress no
                    // longer advance.
                    if (!stopRequested) {
                        DoneCount++;
                        SetState(LoaderState.Loading);
                        ReportProgress();
                    }
                }
                if (stopRequested) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opens the entry's stream through the OpenStream hook and parses it with ParseRecords. A
    /// ClientLibException is ignored and any other exception is logged with the key; in both cases
    /// the result is an empty list. CacheRecords receives the list even when it is empty.
    /// </summary>
    private List<BaseLogRecord> ReadRecords(string key) {
        List<BaseLogRecord> records = new List<BaseLogRecord>();
        if (records.Count == 0) {
            Stream stream = null;
            try {
                try {
                    stream = OpenStream(key);
                } catch (ClientLibException) {
                } catch (Exception ex) {
                    Logger.Error(string.Format(Resources2.StringTable.GetString362(), key), ex);
                }
                if (stream != null) {
                    using (stream) {
                        records = ParseRecords(stream);
                    }
                }
            } finally {
                if (stream != null) {
                    stream.Dispose();
                }
            }
            CacheRecords(key, records);
        }
        return records;
    }

    /// <summary>
    /// The default returns null, so ReadRecords yields no records unless a subclass overrides this.
    /// </summary>
    protected virtual Stream OpenStream(string key) {
        return null;
    }

    protected virtual List<BaseLogRecord> ParseRecords(Stream stream) {
        return new List<BaseLogRecord>();
    }

    protected virtual void CacheRecords(string key, List<BaseLogRecord> records) { }

    protected virtual void OnStarted() { }

}
