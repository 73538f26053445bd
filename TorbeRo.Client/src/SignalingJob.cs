/*
 * Runs as a command that calls CloseWebRequest on a WorkItem held in Tag, if there is one, then
 * sets an optional ManualResetEvent so a waiting thread can continue. Only the second constructor
 * supplies that event.
 */
using System.Threading;
using TorbeRo.Client.Command;
using JobBase = CommandBase;
using WorkerConfig = StorageFolder;
using WorkerHost = CloudNode;

public class SignalingJob : JobBase
{
  public SignalingJob(WorkerHost host, WorkerConfig config) : base(host, config)
  {
  }

  public SignalingJob(object workingIOJob, ManualResetEvent syncEvent) : base(workingIOJob)
  {
    this.SynchObject = syncEvent;
  }

  protected override void Execute()
  {
    // A Tag of any other type, or null, skips straight to signalling.
    if (this.Tag is WorkItem)
    {
      WorkItem job = (WorkItem)this.Tag;
      job.CloseWebRequest();
    }

    this.SendExtendedCompleted();
  }

  public ManualResetEvent SynchObject { get; set; }

  private void SendExtendedCompleted()
  {
    // Stays null after the first constructor unless set later, so completion then signals nothing.
    if (this.SynchObject != null)
    {
      this.SynchObject.Set();
    }
  }

  /// <summary>
  /// No kind is named: its version's base gave such a command the first kind, Wait.
  /// </summary>
  public override CommandType CommandKind() { return CommandType.Wait; }
}
