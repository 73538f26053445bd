/*
 * Restore command that delegates to Root.Transfer and supports in-progress reporting.
 */
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

public class RestoreCommand2 : CommandBase {

    public RestoreCommand2(FileSystemItem item, DestinationItem dest, CommandOptions parameters)
        : base(item, dest) {
        CommandType = CommandType.Restore;

        // A null argument is replaced with a fresh FileTransferParameters, so CommandParameters is
        // never null afterwards.
        if (parameters == null) {
            CommandParameters = new FileTransferParameters();
        }
        else {
            CommandParameters = parameters;
        }
    }

    protected override void Execute() {
        Root.Transfer(Origin, this);
    }

    public override bool SupportInProgress {
        get { return true; }
    }
}
