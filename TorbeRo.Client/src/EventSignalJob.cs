using System.Threading;
using TorbeRo.Client.Command;
using gg = CloudNode;
using gJ = StorageFolder;
using JobBase = CommandBase;

public class EventSignalJob : JobBase {
    public EventSignalJob(gg request, gJ cancelRequest) : base(request, cancelRequest) { }
    public EventSignalJob(object _currentThread, ManualResetEvent requestEvent) : base(_currentThread) {
        CompletionEvent = requestEvent;
    }

    protected override void Execute() {
        // Any other wrapped object runs nothing and never signals the event.
        if (Tag is RunnableJob) {
            RunnableJob backupThread = (RunnableJob)Tag;
            backupThread.DoWork();
            // Signalled only after DoWork returns; if DoWork throws, waiters are never released.
            SetEvent();
        }
    }
    public ManualResetEvent CompletionEvent { get { return _rqEvent; } set { _rqEvent = value; } }
    private void SetEvent() {
        if (CompletionEvent != null) CompletionEvent.Set();
    }
    private ManualResetEvent _rqEvent;

    /// <summary>
    /// No kind is named: its version's base gave such a command the first kind, Wait.
    /// </summary>
    public override CommandType CommandKind() { return CommandType.Wait; }
}
