using System.Threading;

public class EventSignalJob : JobBase {
    public EventSignalJob(gg request, gJ cancelRequest) : base(request, cancelRequest) { }
    public EventSignalJob(object _currentThread, ManualResetEvent requestEvent) : base(_currentThread) {
        CompletionEvent = requestEvent;
    }

    protected override void ExecuteCore() {
        // Any other wrapped object runs nothing and never signals the event.
        if (_currentThread is RunnableJob) {
            RunnableJob backupThread = (RunnableJob)_currentThread;
            backupThread.DoWork();
            // Signalled only after DoWork returns; if DoWork throws, waiters are never released.
            SetEvent();
        }
    }
    public ManualResetEvent CompletionEvent { get { return _rqEvent; } set { _rqEvent = value; } }
    private void SetEvent() {
        if (CompletionEvent != null) CompletionEvent.Set();
    }
}
