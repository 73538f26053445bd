/// <summary>
/// A Wait-kind command that reports itself as not enabled; its execution blocks on the arguments
/// object when that is a ManualResetEvent, then throws any stored error.
/// </summary>
public class WaitCommand : CommandBase {
		private System.Exception error;
		public System.Exception Error() {
			return error;
		}
		public void Error(System.Exception e) {
			error = e;
		}
		#region Constructors

		public WaitCommand(CloudNode location, StorageFolder target): base(location, target) {}

		public WaitCommand(object arguments): base(arguments) {}

		#endregion

		protected override void Execute() {
			// Any other arguments value, null included, makes Execute return at once without
			// checking Error().
			if (arguments is System.Threading.ManualResetEvent) {
				((System.Threading.ManualResetEvent)arguments).WaitOne();
				// Only an error stored through Error(e) before the wait ends is thrown here.
				if (Error() != null) {
					throw Error();
				}
			}
		}

		public override TorbeRo.Client.Command.CommandType CommandKind() {
			return TorbeRo.Client.Command.CommandType.Wait;
		}
		
		public override bool IsEnabled() {
			return false;
		}

	}
