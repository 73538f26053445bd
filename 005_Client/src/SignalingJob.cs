using System.Threading;

public class SignalingJob : JobBase
{
  public SignalingJob(WorkerHost host, WorkerConfig config) : base(host, config)
  {
  }

  public SignalingJob(object workingIOJob, ManualResetEvent syncEvent) : base(workingIOJob)
  {
    this.SynchObject = syncEvent;
  }

  protected override void Cleanup()
  {
    if (this.WorkingJob is WorkItem)
    {
      WorkItem job = (WorkItem)this.WorkingJob;
      job.CloseWebRequest();
    }

    // Signal only after closing the request, so the waiter never resumes while it is open.
    this.SendExtendedCompleted();
  }

  public ManualResetEvent SynchObject { get; set; }

  private void SendExtendedCompleted()
  {
    // Null under the host constructor unless assigned later.
    if (this.SynchObject != null)
    {
      this.SynchObject.Set();
    }
  }
}
