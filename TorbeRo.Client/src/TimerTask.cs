/*
 * Drives a command's waiting on a one-shot System.Threading.Timer: OnStarting arms it to fire at
 * once, each firing asks intervalRequested listeners for a delay in milliseconds through
 * CountChangedEventArgs, and the timer is re-armed for that delay, or the task stops when no delay
 * is set. Timestamp reports the next due time in UTC, or DateTime.MaxValue when the task is not
 * both active and scheduled. A failing tick marks the task stopped, records the error on the
 * command and invokes the completion callback if one is set. OnStopping disarms the timer.
 */
using System;
using System.Threading;

public class TimerTask : TaskBase, ITimedWorkItem, IWorkItem
{
    public TimerTask(CommandBase dr) : base(dr)
    {
        // Timestamp ignores this value until the task is both active and scheduled.
        this.nextRunUtc = DateTime.UtcNow;
    }

    protected override void OnStopping()
    {
        // The timer is null until the first start.
        if (this.timer != null)
        {
            this.timer.Change(-1, -1);
        }
    }

    public void AddTimestampListener(System.EventHandler<CountChangedEventArgs> handler)
    {
        System.EventHandler<CountChangedEventArgs> eventHandler = this.intervalRequested;
        System.EventHandler<CountChangedEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            System.EventHandler<CountChangedEventArgs> value = (System.EventHandler<CountChangedEventArgs>)System.Delegate.Combine(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<CountChangedEventArgs>>(ref this.intervalRequested, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void RemoveTimestampListener(System.EventHandler<CountChangedEventArgs> handler)
    {
        System.EventHandler<CountChangedEventArgs> eventHandler = this.intervalRequested;
        System.EventHandler<CountChangedEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            System.EventHandler<CountChangedEventArgs> value = (System.EventHandler<CountChangedEventArgs>)System.Delegate.Remove(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<CountChangedEventArgs>>(ref this.intervalRequested, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    protected void RaiseInterval(CountChangedEventArgs idleTimerEventArgs)
    {
        if (this.intervalRequested != null)
        {
            this.intervalRequested(this, idleTimerEventArgs);
        }
    }

    private void OnTimer(object obj)
    {
        CountChangedEventArgs idleTimerEventArgs;
        try
        {
            // A command without Settings goes to the error path below.
            if (this.GetCommand().Settings == null)
            {
                throw new System.Exception(Resources2.StringTable.GetString79());
            }
            idleTimerEventArgs = new CountChangedEventArgs();
            RaiseInterval(idleTimerEventArgs);
            System.Nullable<int> num = idleTimerEventArgs.Count();
            // No delay means done; if Completed is unset, Stop throws and the catch below records
            // that error.
            if (!num.HasValue)
            {
                Stop();
                Logger.a(Resources2.StringTable.GetString80(), this.GetCommand());
            }
            else
            {
                bool flag = false;
                object lockObj = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObj = this.SyncRoot, ref flag);
                    // Held under SyncRoot so re-arming and nextRunUtc change together. Example:
                    // Count 5000 fires again 5 s later and sets nextRunUtc to now plus 5 s.
                    this.timer.Change(idleTimerEventArgs.Count().Value, -1);
                    System.TimeSpan timeSpan = TimeSpan.FromMilliseconds((double)idleTimerEventArgs.Count().Value);
                    this.nextRunUtc = DateTime.UtcNow.Add(timeSpan);
                    Logger.a(Resources2.StringTable.GetString81(), this.nextRunUtc.ToLocalTime(), timeSpan, this.GetCommand());
                }
                finally
                {
                    if (flag)
                    {
                        System.Threading.Monitor.Exit(lockObj);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Clears both flags directly instead of calling Stop, so the timer is not disarmed
            // here.
            SetRunning(false);
            SetScheduled(false);
            this.GetCommand().SetLastError(ex);
            if (this.Completed() != null)
            {
                this.Completed().Invoke();
            }

            string errorString = string.Format(Resources2.StringTable.GetString82(), this.GetCommand());
            Logger.b(errorString, ex);
        }
    }

    protected override void OnStarting()
    {
        // A new timer with no period; Change(0, -1) makes the first tick immediate.
        this.timer = new System.Threading.Timer(OnTimer);
        this.nextRunUtc = DateTime.UtcNow;
        this.timer.Change(0, -1);
    }

    public System.DateTime Timestamp()
    {
        // Example: after Stop both flags are false, so DateTime.MaxValue is returned.
        if (!this.IsScheduled() || !this.IsActive())
        {
            return DateTime.MaxValue;
        }
        return this.nextRunUtc;
    }

    private Timer timer;

    private System.EventHandler<CountChangedEventArgs> intervalRequested;

    private DateTime nextRunUtc;
}
