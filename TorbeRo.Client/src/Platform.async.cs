using System.Threading;
using TorbeRo.Client.Command;
using CompletionHandle = StorageFolder;
using EventTaskBase = CommandBase;


    public class CompletionSignaler : EventTaskBase {
        public CompletionSignaler(CloudNode e, CompletionHandle f)
            : base(e, f) {
        }

        public CompletionSignaler(object e, ManualResetEvent f)
            : base(e) {
            CompletionEvent = f;
        }

        protected override void Execute() {
            if (Tag is Worker) {
                var e = (Worker)Tag;
                e.Stop();
            }

            // Signal only after the worker is stopped, so waiters never resume while it still
            // runs.
            SignalCompletion();
        }

        public ManualResetEvent CompletionEvent {
            get {
                return completionEvent;
            }
            set {
                completionEvent = value;
            }
        }

        private void SignalCompletion() {
            // The event is optional; once set it stays set, so later waiters return at once.
            if (CompletionEvent != null)
                CompletionEvent.Set();
        }

        private ManualResetEvent completionEvent;

        /// <summary>
        /// No kind is named: its version's base gave such a command the first kind, Wait.
        /// </summary>
        public override CommandType CommandKind() { return CommandType.Wait; }
    }
