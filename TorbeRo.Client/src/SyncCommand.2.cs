/*
 * Blocks Execute until another party signals completion through a SyncState, then rethrows any
 * error recorded there.
 */
using System;
using System.Threading;

using TorbeRo.Client.Command;

public class SyncCommand : CommandBase {
    /// <summary>
    /// Pairs the event Execute waits on with the error to rethrow. SetError has to be called before
    /// the event is set for Execute to see the error.
    /// </summary>
    internal class SyncState {
        private ManualResetEvent completionEvent;
        private Exception error;

        public SyncState(ManualResetEvent mReset) {
            SetCompletionEvent(mReset);
        }

        public ManualResetEvent GetCompletionEvent() {
            return completionEvent;
        }

        public void SetCompletionEvent(ManualResetEvent mReset) {
            completionEvent = mReset;
        }

        public Exception GetError() {
            return error;
        }

        public void SetError(Exception exception) {
            error = exception;
        }
    }

    public SyncCommand(object origin) : base(origin) {
        CommandType = CommandType.Sync;
    }

    protected override void Execute() {
        // Any other State, including null, makes Execute return at once without waiting.
        if (State is SyncState) {
            SyncState transfer = (SyncState) State;
            transfer.GetCompletionEvent().WaitOne();
            if (transfer.GetError() != null) {
                throw transfer.GetError();
            }
        }
    }
}
