/*
 * Command that blocks until the event in a SyncState argument is set, then rethrows any error
 * stored there.
 */
using System;
using System.Threading;

using TorbeRo.Client.Command;

public class SyncCommand : CommandBase {
    public SyncCommand(object handle)
        : base(handle) {
    }

    protected override void Execute() {
        // With any other argument type, Execute returns at once.
        if (this.arguments is SyncState) {
            SyncState handle = (SyncState)this.arguments;

            // WaitOne has no timeout, so this waits until other code calls Set on the event.
            handle.GetWaitHandle().WaitOne();
            if (handle.GetError() != null) {
                // Throwing the stored exception object resets its stack trace to this point.
                throw handle.GetError();
            }
        }
    }


    public override CommandType CommandKind() {
        return TorbeRo.Client.Command.CommandType.Sync;
    }

    public override bool IsEnabled() {
        return false;
    }
    #region Nested type: SyncState

    /// <summary>
    /// An error stored after the event is set may be missed, since Execute reads it once, right
    /// after WaitOne returns.
    /// </summary>
    internal class SyncState {
        private ManualResetEvent endEvent;
        private Exception endException;

        public SyncState(ManualResetEvent _EndEvent) {
            this.SetWaitHandle(_EndEvent);
        }

        public ManualResetEvent GetWaitHandle() {
            return this.endEvent;
        }

        public void SetWaitHandle(ManualResetEvent value) {
            this.endEvent = value;
        }

        public Exception GetError() {
            return this.endException;
        }

        public void SetError(Exception value) {
            this.endException = value;
        }
    }

    #endregion
}
