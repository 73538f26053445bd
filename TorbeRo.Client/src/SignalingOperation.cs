using System.Threading;
using TorbeRo.Client.Command;
using HandlerIO = CloudNode;
using HandlerListener = StorageFolder;
using OperationHandler = CommandBase;

public class SignalingOperation : OperationHandler
{
    public SignalingOperation(HandlerIO io, HandlerListener listener) : base(io, listener) { }
    public SignalingOperation(object o, ManualResetEvent e) : base(o) { CompletionEvent = e; }


    protected override void Execute()
    {
        // Other IO types never close or signal the event.
        if (Tag is NetIO)
        {
            NetIO n = (NetIO)Tag;
            n.Close();
            // Set after Close, so a woken waiter finds the connection already closed.
            SignalEvent();
        }
    }

    public ManualResetEvent CompletionEvent { get => completionEvent; set => completionEvent = value; }

    private void SignalEvent()
    {
        if (CompletionEvent != null)
        {
            CompletionEvent.Set();
        }
    }

    private ManualResetEvent completionEvent;

    /// <summary>
    /// No kind is named: its version's base gave such a command the first kind, Wait.
    /// </summary>
    public override CommandType CommandKind() { return CommandType.Wait; }
}
