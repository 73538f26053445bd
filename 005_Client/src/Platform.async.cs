using System.Threading;


    public class CompletionSignaler : EventTaskBase {
        public CompletionSignaler(WorkItem e, CompletionHandle f)
            : base(e, f) {
        }

        public CompletionSignaler(object e, ManualResetEvent f)
            : base(e) {
            CompletionEvent = f;
        }

        protected override void Shutdown() {
            if (Target is Worker) {
                var e = (Worker)Target;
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
    }
