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
		try {
			if (Bgl is PendingWork) {
				PendingWork pendingWork = (PendingWork)Bgl;
				pendingWork.A();
			}
		} finally {
			// Set whether A returns, A throws or Bgl is not PendingWork, so waiters are always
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
