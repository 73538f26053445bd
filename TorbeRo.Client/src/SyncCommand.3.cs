using System;
using System.Threading;
using TorbeRo.Client.Command;

/// <summary>
/// Sync command.
/// </summary>
public class SyncCommand : BaseCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SyncCommand"/> class.
    /// </summary>
    /// <param name="source">Source.</param>
    public SyncCommand(object source) : base(source)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Sync;
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // A source that is not a SyncHandle completes immediately without waiting.
        if (this.sourceObject is SyncHandle)
        {
            // Waits till all others commands executed.
            SyncHandle parameters = (SyncHandle)this.sourceObject;
            // Blocks this command until the handle's event is set, so it acts as a barrier in the
            // queue.
            parameters.Signal.WaitOne();
            if (parameters.Fault != null)
            {
                // A fault stored on the handle is rethrown after release, so the barrier fails
                // instead of completing quietly.
                throw parameters.Fault;
            }
        }
    }

    /// <summary>
    /// Represents sync parameters.
    /// </summary>
    internal class SyncHandle
    {
        private ManualResetEvent signal;

        private Exception fault;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncHandle"/> class.
        /// </summary>
        /// <param name="syncEvent">Synchronization event.</param>
        public SyncHandle(ManualResetEvent syncEvent)
        {
            this.Signal = syncEvent;
        }

        /// <summary>
        /// Gets or sets event waiter.
        /// </summary>
        public ManualResetEvent Signal
        {
            get { return this.signal; }
            set { this.signal = value; }
        }

        /// <summary>
        /// Gets or sets exception.
        /// </summary>
        public Exception Fault
        {
            get { return this.fault; }
            set { this.fault = value; }
        }
    }
}
