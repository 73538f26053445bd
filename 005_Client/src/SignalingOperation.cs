using System.Threading;

public class SignalingOperation : OperationHandler
{
    public SignalingOperation(HandlerIO io, HandlerListener listener) : base(io, listener) { }
    public SignalingOperation(object o, ManualResetEvent e) : base(o) { CompletionEvent = e; }


    protected override void NotifyCompletion()
    {
        // Other IO types never close or signal the event.
        if (io is NetIO)
        {
            NetIO n = (NetIO)io;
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
}
