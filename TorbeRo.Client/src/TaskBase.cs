/// <summary>
/// Wraps a command with running and scheduled flags guarded by SyncRoot; the completion callback is
/// required when stopping.
/// </summary>
public class TaskBase : IWorkItem {
    /// <summary>
    /// Raised at the start of Execute, before the running flags are set.
    /// </summary>
    private System.EventHandler stateChanged;
    private CommandBase command;
    private bool isActive;
    private ActionHandler completed;
    private bool isScheduled;

    protected CommandBase GetCommand() {
        return this.command;
    }

    protected void SetCommand(CommandBase b) {
        this.command = b;
    }

    /// <summary>
    /// Shared with TimerTask.OnTimer; Monitor is reentrant, so a method holding it may call Stop,
    /// which takes it again.
    /// </summary>
    protected object SyncRoot = new object();

    /// <summary>
    /// Subscribes to the command's cancellation so cancelling the command also stops this task.
    /// </summary>
    public TaskBase(CommandBase b) {
        SetRunning(false);
        SetCommand(b);
        this.GetCommand().AddCancelledHandler(new System.EventHandler(this.OnCommandStopped));
    }

    protected virtual void OnStopping() {
    }

    protected virtual void OnStarting() {
    }

    /// <summary>
    /// Does nothing when the task is not active. Both flags are cleared before OnStopping and the
    /// completion callback run, so if Completed is null the exception leaves the task already
    /// marked stopped.
    /// </summary>
    public void Stop() {
        bool flag = false;
        object lockObj = null;
        try {
            // The ref flag records whether the lock was really taken, so the finally block
            // releases it only then.
            System.Threading.Monitor.Enter(lockObj = this.SyncRoot, ref flag);
            if (!this.IsActive()) {
                return;
            }
            SetRunning(false);
            SetScheduled(false);
            OnStopping();
            if (this.Completed() == null) {
                throw new System.InvalidOperationException(Resources2.StringTable.GetString75());
            }
            this.Completed().Invoke();
        } finally {
            if (flag) {
                System.Threading.Monitor.Exit(lockObj);
            }
        }
    }

    private void OnCommandStopped(object b, System.EventArgs c) {
        bool flag = false;
        object lockObj = null;
        try {
            System.Threading.Monitor.Enter(lockObj = this.SyncRoot, ref flag);
            if (this.IsActive()) {
                // Reentrant call: Stop takes SyncRoot again on the same thread.
                this.Stop();
                Logger.a(Resources2.StringTable.GetString76(), this.GetCommand());
            }
        } finally {
            if (flag) {
                System.Threading.Monitor.Exit(lockObj);
            }
        }
    }

    public bool IsActive() {
        return this.isActive;
    }

    protected void SetRunning(bool b) {
        this.isActive = b;
    }

    /// <summary>
    /// Throws if already active. OnStarting runs before the running flag is set, but both happen
    /// under SyncRoot, so a timer callback that calls Stop at once waits for the lock and then
    /// finds the task active.
    /// </summary>
    public virtual void Execute() {
        bool flag = false;
        object lockObj = null;
        try {
            System.Threading.Monitor.Enter(lockObj = this.SyncRoot, ref flag);
            if (this.IsActive()) {
                throw new System.InvalidOperationException(Resources2.StringTable.GetString77());
            }
            if (this.stateChanged != null) {
                this.stateChanged(this, new System.EventArgs());
            }
            OnStarting();
            SetRunning(true);
            // The scheduled flag is set on start; TimerTask reads it when
            // reporting its next run time.
            SetScheduled(true);
        } finally {
            if (flag) {
                System.Threading.Monitor.Exit(lockObj);
            }
        }
        // Logged after the lock is released.
        Logger.a(Resources2.StringTable.GetString78(), this.GetCommand());
    }

    public ActionHandler Completed() {
        return this.completed;
    }

    public void SetCompleted(ActionHandler b) {
        this.completed = b;
    }

    /// <summary>
    /// Lock-free add: if another thread swapped the delegate between the read and CompareExchange,
    /// the loop retries with the newer value.
    /// </summary>
    public void AddStateChangedListener(System.EventHandler b) {
        System.EventHandler eventHandler = this.stateChanged;
        System.EventHandler eventHandler2;
        do {
            eventHandler2 = eventHandler;
            System.EventHandler value = (System.EventHandler)System.Delegate.Combine(eventHandler2, b);
            eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.stateChanged, value, eventHandler2);
        } while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Same retry loop as the add, removing the handler instead.
    /// </summary>
    public void RemoveStateChangedListener(System.EventHandler b) {
        System.EventHandler eventHandler = this.stateChanged;
        System.EventHandler eventHandler2;
        do {
            eventHandler2 = eventHandler;
            System.EventHandler value = (System.EventHandler)System.Delegate.Remove(eventHandler2, b);
            eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.stateChanged, value, eventHandler2);
        } while (eventHandler != eventHandler2);
    }

    public bool IsScheduled() {
        return this.isScheduled;
    }

    public void SetScheduled(bool b) {
        this.isScheduled = b;
    }
}
