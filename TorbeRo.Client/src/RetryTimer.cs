/*
 * Polls a one-shot System.Threading.Timer until the command's schedule entry matches the command,
 * then signals completion through the Completed callback. Execute refuses to restart while active,
 * and completes at once when Settings is a file that is not an IScheduleEntry. Otherwise it raises
 * stateChanged and arms the timer to fire immediately. Each OnTimer tick completes on a match, or
 * re-arms after entry.Priority milliseconds and records the next due time. An exception marks the
 * timer inactive, stores the error on the command and still invokes Completed. Cancelling the
 * command completes an active timer.
 */
using TorbeRo.Client.Command.Strategy;

using System;
using System.Threading;

public class RetryTimer : ITimedWorkItem, IWorkItem
{
    public ActionHandler Completed()
    {
        return completed;
    }

    public void SetCompleted(ActionHandler b)
    {
        completed = b;
    }

    public void AddStateChangedListener(EventHandler b)
    {
        stateChanged += b;
    }

    public void RemoveStateChangedListener(EventHandler b)
    {
        stateChanged -= b;
    }

    /// <summary>
    /// Returns false for a folder or a non-entry file regardless of the stored flag.
    /// </summary>
    public bool IsScheduled()
    {
        if (Command().Settings is StorageFolder)
        {
            return false;
        }
        IOFile file = Command().Settings as IOFile;
        if (file != null)
        {
            IScheduleEntry entry = file as IScheduleEntry;
            if (entry == null)
            {
                return false;
            }
        }
        return scheduled;
    }

    public void SetScheduled(bool b)
    {
        scheduled = b;
    }

    public void AddTimestampListener(EventHandler<CountChangedEventArgs> b)
    {
        // Adds the handler without a lock. If another thread changed the delegate between the read
        // and the swap, CompareExchange returns a different value and the loop retries.
        EventHandler<CountChangedEventArgs> eventHandler = timestampChanged;
        EventHandler<CountChangedEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<CountChangedEventArgs> value = (EventHandler<CountChangedEventArgs>)Delegate.Combine(eventHandler2, b);
            eventHandler = Interlocked.CompareExchange<EventHandler<CountChangedEventArgs>>(ref timestampChanged, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void RemoveTimestampListener(EventHandler<CountChangedEventArgs> b)
    {
        EventHandler<CountChangedEventArgs> eventHandler = timestampChanged;
        EventHandler<CountChangedEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<CountChangedEventArgs> value = (EventHandler<CountChangedEventArgs>)Delegate.Remove(eventHandler2, b);
            eventHandler = Interlocked.CompareExchange<EventHandler<CountChangedEventArgs>>(ref timestampChanged, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    private void OnCommandStopped(object b, EventArgs c)
    {
        bool flag = false;
        object obj = syncRoot;
        try
        {
            obj = syncRoot;
            Monitor.Enter(obj, ref flag);
            // Only an active timer completes, so a cancel before Execute or after completion only
            // acquires and releases the lock.
            if (active)
            {
                // Complete takes syncRoot again, which Monitor allows on the same thread, and it
                // invokes Completed while this lock is still held.
                Complete();
                Logger.Info(Resources2.StringTable.GetString76(), Command());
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

    private CommandBase Command()
    {
        return command;
    }

    private void SetCommand(CommandBase b)
    {
        command = b;
    }

    public RetryTimer(CommandBase b)
    {
        SetCommand(b);
        // Subscribes so that cancelling the command stops an active timer.
        Command().AddCancelledHandler(new EventHandler(OnCommandStopped));
        IOFile file = Command().Settings as IOFile;
        if (file != null)
        {
            IScheduleEntry entry = file as IScheduleEntry;
            if (entry != null)
            {
                // Initial scheduled value mirrors the schedule entry's enabled state.
                scheduled = entry.IsEnabled;
            }
        }
    }

    private void Complete()
    {
        bool flag = false;
        object obj = syncRoot;
        try
        {
            obj = syncRoot;
            Monitor.Enter(obj, ref flag);
            active = false;
            SetScheduled(false);
            if (timer != null)
            {
                // -1 means Timeout.Infinite, which stops further ticks without disposing the
                // timer.
                timer.Change(-1, -1);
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
        // Checked after the state reset, so a missing callback throws with the timer already
        // stopped.
        if (Completed() == null)
        {
            throw new InvalidOperationException(Resources2.StringTable.GetString75());
        }
        Completed().Invoke();
    }

    public DateTime Timestamp()
    {
        if (IsScheduled() && active)
        {
            return timestamp;
        }
        // Idle or unscheduled timers report DateTime.MaxValue, which is later than any real due
        // time.
        return DateTime.MaxValue;
    }

    private void OnTimer(object b)
    {
        IOFile file;
        IScheduleEntry entry;
        TimeSpan ts;
        bool flag;
        object obj = syncRoot;
        string arg;
        try
        {
            // Thrown into the catch below, which ends the timer with this error.
            if (Command().Settings == null)
            {
                throw new Exception(Resources2.StringTable.GetString79());
            }
            // These casts throw InvalidCastException unless Settings is an IOFile that also
            // implements IScheduleEntry, and that exception is handled by the catch.
            file = (IOFile)Command().Settings;
            entry = (IScheduleEntry)file;
            if (entry.Matches(Command()))
            {
                Complete();
                Logger.Info(Resources2.StringTable.GetString80(), Command());
            }
            else
            {
                flag = false;
                try
                {
                    obj = syncRoot;
                    Monitor.Enter(obj, ref flag);
                    // Re-arms once with no period, e.g. Priority 30000 fires again in 30 s, and
                    // timestamp becomes UtcNow plus 30 s.
                    timer.Change(entry.Priority, -1);
                    ts = TimeSpan.FromMilliseconds((double)entry.Priority);
                    timestamp = DateTime.UtcNow.Add(ts);
                    Logger.Info(Resources2.StringTable.GetString81(), timestamp.ToLocalTime(), ts, Command());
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
        }
        catch (Exception ex)
        {
            active = false;
            SetScheduled(false);
            Command().SetLastError(ex);
            // Unlike Complete, a missing callback is tolerated here.
            if (Completed() != null)
            {
                Completed().Invoke();
            }
            arg = string.Format(Resources2.StringTable.GetString82(), Command());
            Logger.Error(arg, ex);
        }
    }

    public virtual bool IsActive()
    {
        return active;
    }

    public virtual void Execute()
    {
        bool flag = false;
        object obj = this.syncRoot;
        try
        {
            obj = this.syncRoot;
            Monitor.Enter(obj, ref flag);
            // Rejects a second Execute while a run is active.
            if (this.active)
            {
                throw new InvalidOperationException(Resources2.StringTable.GetString77());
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
        IOFile file = this.Command().Settings as IOFile;
        if (file != null)
        {
            IScheduleEntry entry = file as IScheduleEntry;
            if (entry == null)
            {
                // A file without a schedule entry cannot be polled, so it is logged and completed
                // immediately, which requires Completed to be set.
                Logger.Info(Resources2.StringTable.GetString190(), Command());
                Complete();
                return;
            }
        }
        // Raised before the timer exists or active is set.
        if (this.stateChanged != null)
        {
            this.stateChanged(this, new EventArgs());
        }
        bool flag3 = false;
        object obj2 = this.syncRoot;
        try
        {
            obj2 = this.syncRoot;
            Monitor.Enter(obj2, ref flag3);
            this.timer = new Timer(new TimerCallback(this.OnTimer));
            this.active = true;
            this.SetScheduled(true);
            // Reports the timer as due now, matching the immediate first tick.
            this.timestamp = DateTime.UtcNow;
            // Due time 0 with period -1 runs OnTimer once, right away, on a thread-pool thread.
            this.timer.Change(0, -1);
        }
        finally
        {
            bool flag4 = flag3;
            if (flag4)
            {
                Monitor.Exit(obj2);
            }
        }
        Logger.Info(Resources2.StringTable.GetString78(), Command());
    }

    private event EventHandler<CountChangedEventArgs> timestampChanged;

    /// <summary>
    /// Volatile because IsActive and Timestamp read it without taking syncRoot.
    /// </summary>
    private volatile bool active;

    private event EventHandler stateChanged;

    private ActionHandler completed;

    private CommandBase command;

    private DateTime timestamp = DateTime.UtcNow;

    private object syncRoot = new object();

    private volatile bool scheduled;

    private Timer timer;
}
