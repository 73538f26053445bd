using System.Threading;

public class SignalingOperation : OperationBase
{
	public SignalingOperation(OperationContext ucFTP, ExecutionOptions oSELogger) : base(ucFTP, oSELogger)
	{
	}

	public SignalingOperation(object obBusinessObj, ManualResetEvent a_objShutdownEvent) : base(obBusinessObj)
	{
		DoneEvent = a_objShutdownEvent;
	}

	protected override void OnExecute()
	{
		if (Bgl is PendingWork) {
			PendingWork pendingWork = (PendingWork)Bgl;
			pendingWork.A();
			// Set only after A returns; if A throws or Bgl is not PendingWork, waiters are never
			// released.
			SignalDone();
		}
	}

	public ManualResetEvent DoneEvent { get; set; }

	private void SignalDone() {
		// DoneEvent stays null when built from context and options.
		if (DoneEvent != null) DoneEvent.Set();
	}
}
