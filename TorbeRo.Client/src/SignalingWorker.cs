using System.Threading;
using TorbeRo.Client.Command;
using JobDescriptor = CloudNode;
using JobOptions = StorageFolder;
using WorkerBase = CommandBase;

public class SignalingWorker : WorkerBase
{
    public SignalingWorker(JobDescriptor e, JobOptions f) : base(e, f)
    {
    }
    public SignalingWorker(object e, System.Threading.ManualResetEvent f) : base(e)
    {
        CompletionEvent = f;
    }
    /// <summary>
    /// Calls A on a ResourceHolder before signalling, so code waiting on the event resumes only
    /// after that call.
    /// </summary>
    protected override void Execute()
    {
        if (Tag is ResourceHolder)
        {
            ResourceHolder e = (ResourceHolder)Tag;
            e.A();
        }

        SignalCompletion();
    }

    public System.Threading.ManualResetEvent CompletionEvent
    {
        get
        {
            return Bix;
        }
        set
        {
            Bix = value;
        }
    }

    /// <summary>
    /// The event is optional; without one, nothing is signalled.
    /// </summary>
    private void SignalCompletion()
    {
        if (CompletionEvent != null)
        {
            CompletionEvent.Set();
        }
    }

    private System.Threading.ManualResetEvent Bix;

    /// <summary>
    /// No kind is named: its version's base gave such a command the first kind, Wait.
    /// </summary>
    public override CommandType CommandKind() { return CommandType.Wait; }
}
