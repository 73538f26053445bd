/*
 * Wraps a cloud command as a queue entry that tracks its status, uploaded bytes and percent, and
 * raises events when these change. The constructor picks the first status from the command's last
 * error and the confirm flag. It also subscribes to the command's progress and to its worker's
 * completion and state changes. Run moves the status to Running, then to Fail, Cancelled or
 * Success, depending on any thrown exception, LastError and whether the command still runs. Status
 * writes are locked, and StatusChanged fires outside the lock only on a real change. Failures,
 * cancels and finishes are passed up the Parent chain.
 */
using System;
using TorbeRo.Client.Command.CommandQueue;
using Resources2;

public class QueueItem
{
    private readonly object _statusSync = new object();
    QueueItem _parent;
    /// <summary>
    /// Read and written under _statusSync; volatile as well, so other threads see each write.
    /// </summary>
    private volatile QueueItemStatus _status;
    private long _bytes;
    private int _percent;
    private ICloudObject _command;

    public long Bytes
    {
        get { return _bytes; }
    }

    public int Percent
    {
        get { return _percent; }
    }

    public ICloudObject Command
    {
        get { return _command; }
    }

    /// <summary>
    /// Gets/sets command target realized by restore/replicate
    /// </summary>
    /// <value>The relevant command.</value>
    public QueueItem Parent
    {
        get { return _parent; }
        set { _parent = value; }
    }

    /// <summary>
    /// Gets/sets status of command. Event changed events are fired here imitilialy
    /// </summary>
    public QueueItemStatus Status
    {
        get
        {
            lock (_statusSync)
            {
                return _status;
            }
        }
        set
        {
            bool fire = false;
            QueueItemStatus oldStatus = default(QueueItemStatus);
            lock (_statusSync)
            {
                // Reads through the getter; Monitor locks are reentrant on one thread, so taking
                // _statusSync again here does not block.
                oldStatus = Status;
                Logger.Trace(StringTable.GetString158(), value, oldStatus, Command);
                _status = value;
                fire = _status != oldStatus;
            }
            // Handlers run outside the lock; writing the same value again raises nothing.
            if (fire)
                OnStatusChanged(oldStatus, value);
        }
    }

    public QueueItem(ICloudObject handler, bool confirmRequired)
    {
        // Status is set before _command is assigned, so the setter's trace logs a null command at
        // this point.
        if (handler.LastError != null)
            Status = QueueItemStatus.Fail;
        else
            Status = confirmRequired
                ? QueueItemStatus.Confirm
                : QueueItemStatus.Awaiting;
        _command = handler;
        Command.AddProgressListener(ResultProgress);
        IWorkItem provider = handler.Worker;
        if (provider != null)
        {
            // Worker completion raises Idled, and each worker state change raises Interrupted.
            provider.SetCompleted(provider_Completing);
            provider.AddStateChangedListener(provider_Progress);
        }
    }

    void provider_Progress(object sender, EventArgs e){
        if (Interrupted != null)
            Interrupted(this, new EventArgs());
    }

    void provider_Completing()
    {
        if (Idled != null)
            Idled(this, new EventArgs());
    }

    /// <summary>
    /// Starts current command
    /// </summary>
    public void Run()
    {
        switch (Status)
        {
            // Items that already finished are only logged, not run again.
            case QueueItemStatus.Success:
            case QueueItemStatus.Fail:
            case QueueItemStatus.Cancelled:
                Logger.Trace("Starting completed command with status " + Status);
                break;
            case QueueItemStatus.Running:
            case QueueItemStatus.Paused:
            case QueueItemStatus.RunningIdly:
                throw new InvalidOperationException(string.Format("Unable to start already running command {0} with status {1}",
                                                                  Command, Status));
            // Awaiting, Confirm and any other status start the command.
            default:
                _percent = 0;
                Logger.Trace("Starting command {0} with status {1}", Command, Status);
                Status = QueueItemStatus.Running;

                Exception innerException = null;

                try
                {
                    ExecuteCommand();
                }
                catch (Exception e)
                {
                    innerException = e;
                }

                // When nothing was thrown, an error recorded on the command still counts as a
                // failure.
                if (innerException == null)
                {
                    innerException = Command.LastError;
                }

                if (innerException != null)
                {
                    Status = QueueItemStatus.Fail;
                    if (Parent != null)
                        Parent.FailWith(Status, innerException);
                }
                else
                {
                    // A command still running after ExecuteCommand returned without error is
                    // treated as cancelled.
                    if (Command.IsRunning)
                    {
                        Logger.Write("Command was canceled", new object[0]);
                        if (Status != QueueItemStatus.Cancelled)
                            Logger.Warning("Command was canceled with status {0}", Status);
                        Status = QueueItemStatus.Cancelled;
                    }
                    else
                    {
                        // An active worker means work goes on elsewhere, so the item stays Running
                        // with its percent unchanged.
                        if (Command.Worker != null && Command.Worker.IsActive())
                        {
                            return;
                        }
                        _percent = 100;
                        Status = QueueItemStatus.Success;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Performs command itself
    /// </summary>
    protected virtual void ExecuteCommand()
    {
        Command.Cancel();
    }

    /// <summary>
    /// Pause current command if it is possible.
    /// </summary>
    public void Pause()
    {
        // Only an Awaiting item can be paused.
        if (Status != QueueItemStatus.Awaiting)
            return;
        Command.Run();
        Status = QueueItemStatus.Paused;
    }

    /// <summary>
    /// Continues exectution of current command
    /// </summary>
    public void Resume()
    {
        if (Status != QueueItemStatus.Paused)
            return;
        try
        {
            IWorkItem provider = Command.Worker;
            // A scheduled worker is continued in place; otherwise the command is reset and the item
            // queued again as Awaiting.
            if (provider != null && provider.IsScheduled())
            {
                Status = QueueItemStatus.RunningIdly;
                provider.Execute();
            }
            else
            {
                Status = QueueItemStatus.Awaiting;
                Command.Reset();
            }
        }
        catch (Exception e)
        {
            Command.SetLastError(e);
            Status = QueueItemStatus.Fail;
        }
    }

    /// <summary>
    /// Cancels execution of current command if it is possible;
    /// </summary>
    public void Cancel()
    {
        // Setting Cancelled first means that, if Run then sees the command still running, it logs
        // the cancel without the warning.
        Status = QueueItemStatus.Cancelled;
        Command.Pause();
        if (Parent != null)
            Parent.Cancel();

    }

    #region status changing

    public event DataHandler StatusChanged;
    public event EventHandler Started;
    public event EventHandler Finished;
    public event EventHandler Idled;
    public event EventHandler Interrupted;

    protected void OnStatusChanged(QueueItemStatus oldStatus,
        QueueItemStatus newStatus)
    {
        if (this.StatusChanged != null)
        {
            this.StatusChanged(this, new StatusChangedEventArgs(oldStatus, newStatus));
        }
    }

    protected void OnStarted(EventArgs e)
    {           
        if (Started != null)
        {
            Started(this, e);
        }
    }

    protected void OnFinished(EventArgs e)
    {
        if (Finished != null)
        {
            Finished(this, e);
        }
    }
    #endregion

    #region progress changing

    /// <summary>
    /// Each progress report updates bytes and percent, e.g. position 250 of total 1000 gives 25,
    /// and then raises Started.
    /// </summary>
    void ResultProgress(object o, ProgressEventArgs e)
    {
        _bytes = e.GetPosition();
        // Percent of the total the command reports; 0 while the total is unknown.
        _percent = e.GetTotal() > 0 ? (int)(e.GetPosition() * 100 / e.GetTotal()) : 0;
        OnStarted(EventArgs.Empty);
    }

    #endregion

    /// <summary>
    /// If cloning fails, Refresh sets Fail, but Await then overwrites that with Awaiting before
    /// Finished is raised.
    /// </summary>
    public void Finish()
    {
        Refresh();
        Await();
        OnFinished(EventArgs.Empty);
        if (Parent != null)
            Parent.Finish();
    }

    public void Await()
    {
        Status = QueueItemStatus.Awaiting;
    }

    /// <summary>
    /// Run calls this on the parent with Fail and the error it met.
    /// </summary>
    public void FailWith(QueueItemStatus status, Exception exception)
    {
        Status = status;
        _command.SetLastError(exception);
    }

    public void Refresh()
    {
        try
        {                
            // The clone replaces the command, but the progress listener was attached only to the
            // earlier command, in the constructor.
            _command = _command.Clone();
        }
        catch (Exception e)
        {
            _command.SetLastError(e);
            Status = QueueItemStatus.Fail;
        }
        
    }
}
