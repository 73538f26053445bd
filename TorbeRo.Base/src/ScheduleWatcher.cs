/*
 * Keeps a set of schedule entries with their next due time and, on a one-second
 * System.Threading.Timer tick, reports the entries whose due time has just passed. Entries get
 * their due time from GetNextRunFromNow when tracked, and again whenever they raise their change
 * event. Each tick collects the due entries, keeps one per Id by sort order, untracks the active
 * ones and passes the survivors to the subscribed DueGroupHandler delegates. SyncObject guards the
 * entry map, and a separate flag skips a tick while the previous one is still running.
 */
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// This classs runs all added scedules, runs timer every second.
/// </summary>
public class ScheduleWatcher
{
    /// <summary>
    /// Maps each tracked entry to its next due time. An entry due at DateTime.MinValue never fires,
    /// because MinValue is never later than mLastRun.
    /// </summary>
    readonly Dictionary<ScheduleEntry, DateTime> mSchedulerItems = new Dictionary<ScheduleEntry, DateTime>();

    private DueGroupHandler mDueHandlers;
    private readonly object mHandlersSync = new object();
    private readonly System.Threading.Timer mTimer;
    /// <summary>
    /// End of the previous tick. A tick fires only entries whose due time lies after this and at or
    /// before the current time, so each due time is reported at most once.
    /// </summary>
    private DateTime mLastRun;

    readonly object SyncObject = new object();

    /// <summary>
    /// Constructor. 
    /// </summary>
    public ScheduleWatcher()
    {
        mLastRun = DateTime.Now;
        // A due time of 0 makes the timer tick at once, so ticking begins in the constructor
        // without a call to Start.
        mTimer = new System.Threading.Timer(timeGeneratedEvent, null, 0, 1000);
    }

    /// <summary>
    /// Subscribes a handler that receives each group of entries that became due.
    /// </summary>
    public void AddDueHandler(DueGroupHandler handler)
    {
        lock (mHandlersSync)
        {
            // Combining creates a new delegate, so a tick that has already copied mDueHandlers is
            // not affected by later subscriptions.
            mDueHandlers += handler;
        }
    }

    public void RemoveDueHandler(DueGroupHandler handler)
    {
        lock (mHandlersSync)
        {
            mDueHandlers -= handler;
        }
    }

    /// <summary>
    /// Returns a snapshot taken under the lock, so callers can iterate it while entries are added
    /// or removed.
    /// </summary>
    public ScheduleEntry[] GetItems()
    {
        ScheduleEntry[] results;
        lock (SyncObject)
        {
            results = new ScheduleEntry[mSchedulerItems.Keys.Count];
            mSchedulerItems.Keys.CopyTo(results, 0);
        }
        return results;
    }

    /// <summary>
    /// Matches Id against planId and Category against taskName with an ordinal, case-sensitive
    /// comparison. Returns an empty list when nothing matches.
    /// </summary>
    public IEnumerable<ScheduleEntry> FindItems(string taskName, Guid planId)
    {
        List<ScheduleEntry> items = new List<ScheduleEntry>();
        foreach (ScheduleEntry scheduler in GetItems())
        {
            if (scheduler.Id == planId && string.CompareOrdinal(scheduler.Category, taskName) == 0)
            {
                items.Add(scheduler);
            }
        }
        return items;
    }

    /// <summary>
    /// Tracking an entry that is already tracked overwrites its due time with a fresh one.
    /// </summary>
    public void TrackItem(ScheduleEntry scheduler)
    {
        lock (SyncObject)
        {
            scheduler.AddChanged(OnScheduleChanged);
            mSchedulerItems[scheduler] = scheduler.GetNextRunFromNow();
            Logger2.Trace(Strings.Messages.strScheduleAdded, scheduler, FormatTime(scheduler.GetNextRunFromNow()));
        }
    }

    public void TrackItems(IEnumerable<ScheduleEntry> schedulers)
    {
        foreach (ScheduleEntry sch in schedulers)
        {
            TrackItem(sch);
        }
    }

    public bool IsTracked(ScheduleEntry scheduler)
    {
        lock (SyncObject)
        {
            return mSchedulerItems.ContainsKey(scheduler);
        }
    }

    /// <summary>
    /// Runs on an entry's change event and recomputes its due time from now.
    /// </summary>
    void OnScheduleChanged(object sender, EventArgs e)
    {
        lock (SyncObject)
        {
            var scheduler = (ScheduleEntry)sender;
            mSchedulerItems[scheduler] = scheduler.GetNextRunFromNow();
            Logger2.Trace(Strings.Messages.strScheduleChanged, scheduler, FormatTime(scheduler.GetNextRunFromNow()));
        }
    }

    public void UntrackAll()
    {
        lock (SyncObject)
        {
            foreach (ScheduleEntry config in GetItems())
            {
                mSchedulerItems.Remove(config);
                config.RemoveChanged(OnScheduleChanged);
            }
            Logger2.Trace(Strings.Messages.strRemoveAllSchedulers);
        }
    }

    /// <summary>
    /// The change handler is detached even when the entry is not tracked.
    /// </summary>
    public void UntrackItem(ScheduleEntry scheduler)
    {
        lock (SyncObject)
        {
            scheduler.RemoveChanged(OnScheduleChanged);
            if (mSchedulerItems.ContainsKey(scheduler))
            {
                mSchedulerItems.Remove(scheduler);
            }
            Logger2.Trace(Strings.Messages.strScheduleRemoved, scheduler);
        }
    }

    /// <summary>
    /// synchronization object, avoid concurrent running
    /// </summary>
    private object mVeryInternalSyncObject = new object();
    /// <summary>
    /// Variable to anvoid concurrent running
    /// </summary>
    private bool mInRun;

    /// <summary>
    /// Example: with mLastRun at 10:00:00 and now at 10:00:01, an entry due at 10:00:00.5 fires. On
    /// the next tick mLastRun is 10:00:01, so the entry does not fire again even if it is still in
    /// the map.
    /// </summary>
    void timeGeneratedEvent(object state)
    {
        lock (mVeryInternalSyncObject)
        {
            if (mInRun)
            {
                return;
            }
            mInRun = true;
        }
        DateTime now = DateTime.Now;
        try
        {
            lock (SyncObject)
            {
                List<ScheduleEntry> activeSchedulers = new List<ScheduleEntry>();
                List<ScheduleEntry> executableSchedulers = new List<ScheduleEntry>();

                foreach (ScheduleEntry config in GetItems())
                {
                    DateTime executeAt = mSchedulerItems[config];
                    if (mLastRun < executeAt && now >= executeAt)
                    {
                        executableSchedulers.Add(config);
                        // Active entries are reported and then untracked. Inactive ones are also
                        // reported, but they are re-timed from now and stay tracked.
                        if (config.IsActive)
                        {
                            activeSchedulers.Add(config);
                            Logger2.Trace(Strings.Messages.strTimeTriggered, config);
                        }
                        else
                        {
                            mSchedulerItems[config] = config.GetNextRunFromNow();
                            Logger2.Trace(Strings.Messages.strTimeTriggeredChanged, config, FormatTime(mSchedulerItems[config]));
                        }
                    }
                }

                // one group per id, the entry with the lowest sort order wins
                var executableTasks = new Dictionary<Guid, ScheduleEntryEventArgs>();
                foreach (ScheduleEntry config in executableSchedulers)
                {
                    if (executableTasks.ContainsKey(config.Id))
                    {
                        ScheduleEntry cancelled;
                        // A strictly lower sort order replaces the held entry. On equal order the
                        // entry met first stays, and the loser is logged.
                        if (executableTasks[config.Id].GetEntry().GetSortOrder() > config.GetSortOrder())
                        {
                            cancelled = executableTasks[config.Id].GetEntry();
                            executableTasks[config.Id].SetEntry(config);
                        }
                        else
                        {
                            cancelled = config;
                        }
                        Logger2.Trace(Strings.Messages.strScheduleCancelPriority, cancelled, executableTasks[config.Id].GetEntry());
                    }
                    else
                    {
                        executableTasks[config.Id] = new ScheduleEntryEventArgs(config);
                    }
                }

                // Active entries are removed before being reported. Re-tracking, if any, has to happen
                // in the handlers.
                foreach (ScheduleEntry config in activeSchedulers)
                {
                    UntrackItem(config);
                }

                foreach (var item in executableTasks.Values)
                {
                    // Handlers run on the timer thread while SyncObject is held, with a null
                    // sender. A handler that calls TrackItem re-enters the same lock on the same
                    // thread.
                    DueGroupHandler handlers = mDueHandlers;
                    if (handlers != null)
                    {
                        handlers(null, item);
                    }
                }
            }
        }
        finally
        {
            // Runs even when a handler throws, so the in-run flag is cleared and the next window
            // starts after this tick's now.
            mLastRun = now;
            mInRun = false;
        }
    }

    public string FormatTime(DateTime time)
    {
        // DateTime.MinValue, the "no next run" value, is shown as the never text.
        if (time == DateTime.MinValue)
            return Strings.Messages.strNever;
        return time.ToString();
    }



    public void Start()
    {
        Logger2.Trace(Strings.Messages.strStartTimeScheduler);
        mTimer.Change(0, 1000);
    }

    public void Stop()
    {
        Logger2.Trace(Strings.Messages.strStopTimeScheduler);
        // -1 is Timeout.Infinite for both due time and period, so ticking stops until Start.
        mTimer.Change(-1, -1);
    }
}
