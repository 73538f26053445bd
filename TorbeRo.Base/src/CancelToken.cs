using System;
using System.Threading;
using TorbeRo.Base.StreamImpl;

/// <summary>
/// Cancel flag and progress sink handed down through one operation. Cancel sets the flag once and
/// raises WasCancelled; the flag stays set until ResetState. Through CancellationState the same
/// flag reads as IsRunning and Stop cancels.
/// </summary>
public class CancelToken : CancellationState, ICancelable
{
    private volatile bool cancelled;

    private long addedBytes;

    private EventHandler<ProgressEventArgs> progress;

    public event EventHandler WasCancelled;

    public event EventHandler CancelReady;

    event EventHandler CancellationState.StatusChanged
    {
        add { this.WasCancelled += value; }
        remove { this.WasCancelled -= value; }
    }

    event EventHandler CancellationState.Completed
    {
        add { this.CancelReady += value; }
        remove { this.CancelReady -= value; }
    }

    public bool Cancelled
    {
        get { return this.cancelled; }
    }

    /// <summary>
    /// The CancellationState reading of the flag: true once the operation was stopped.
    /// </summary>
    public bool IsRunning
    {
        get { return this.cancelled; }
    }

    public bool IsCancelled()
    {
        return this.cancelled;
    }

    /// <summary>
    /// Only the first call raises WasCancelled.
    /// </summary>
    public void Cancel()
    {
        if (this.cancelled)
        {
            return;
        }
        this.cancelled = true;
        EventHandler handler = this.WasCancelled;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    public void Stop()
    {
        this.Cancel();
    }

    public void AddCancelledHandler(EventHandler handler)
    {
        this.WasCancelled += handler;
    }

    public void RemoveCancelledHandler(EventHandler handler)
    {
        this.WasCancelled -= handler;
    }

    public void AddProgressListener(EventHandler<ProgressEventArgs> handler)
    {
        this.progress += handler;
    }

    public void RemoveProgressListener(EventHandler<ProgressEventArgs> handler)
    {
        this.progress -= handler;
    }

    public virtual void ApplyRange(ProgressEventArgs args)
    {
        EventHandler<ProgressEventArgs> handler = this.progress;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    /// <summary>
    /// A bare position is reported as a range whose total equals that position.
    /// </summary>
    public virtual void ApplyPosition(long position)
    {
        this.ApplyRange(new ProgressEventArgs(position, position));
    }

    /// <summary>
    /// Adds finished bytes (a sent chunk) to the running count and reports the new count.
    /// </summary>
    public void AddProgress(long bytes)
    {
        this.ApplyPosition(Interlocked.Add(ref this.addedBytes, bytes));
    }

    /// <summary>
    /// Clears the flag and the byte count so the operation can run again.
    /// </summary>
    public virtual void ResetState()
    {
        this.cancelled = false;
        Interlocked.Exchange(ref this.addedBytes, 0L);
    }
}
