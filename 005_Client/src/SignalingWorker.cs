using System.Threading;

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
    protected override void Cancel()
    {
        if (Bih is ResourceHolder)
        {
            ResourceHolder e = (ResourceHolder)Bih;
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
}
