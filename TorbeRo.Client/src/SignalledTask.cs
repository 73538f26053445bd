using System.Threading;
using TorbeRo.Client.Command;
using DestinationItem = StorageFolder;
using FileSystemItem = CloudNode;

/// <summary>
/// Task that resets its target and signals an event when executed.
/// </summary>
public class SignalledTask : CommandBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SignalledTask"/> class.
    /// </summary>
    /// <param name="source">The source item.</param>
    /// <param name="destination">The destination item.</param>
    public SignalledTask(FileSystemItem source, DestinationItem destination) : base(source, destination)
    {
    }

    public SignalledTask(object target, ManualResetEvent signal) : base(target)
    {
        SetSignalEvent(signal);
    }

    protected override void Execute()
    {
        if (Tag is ResettableTarget)
        {
            ResettableTarget resettable = (ResettableTarget)Tag;
            resettable.Reset();
        }

        // Signals whether or not the target was reset, so waiting code is released in both cases.
        SignalCompletion();
    }

    public ManualResetEvent GetSignalEvent()
    {
        return SignalEvent;
    }

    public void SetSignalEvent(ManualResetEvent signal)
    {
        SignalEvent = signal;
    }

    private void SignalCompletion()
    {
        // Without an attached event, completion is not signalled.
        if (GetSignalEvent() != null)
        {
            // A manual-reset event stays set, releasing every current and later waiter until
            // something resets it.
            GetSignalEvent().Set();
        }
    }

    private ManualResetEvent SignalEvent;

    /// <summary>
    /// No kind is named: its version's base gave such a command the first kind, Wait.
    /// </summary>
    public override CommandType CommandKind() { return CommandType.Wait; }
}
