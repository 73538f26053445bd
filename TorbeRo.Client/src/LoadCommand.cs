/// <summary>
/// A read-only command of the Load kind whose execution hands the target folder and the command
/// itself to the location's OpenWithOptions.
/// </summary>
public class LoadCommand : CommandBase {
		#region Constructors

		public LoadCommand(CloudNode location, StorageFolder target): base(location, target) {}

		public LoadCommand(object arguments): base(arguments) {}
		#endregion

		protected override void Execute() {
			location.OpenWithOptions(target, this);
		}

		public override bool IsReadOnly() {
			return true;
		}

		public override TorbeRo.Client.Command.CommandType CommandKind() {
			return TorbeRo.Client.Command.CommandType.Load;
		}
	}
