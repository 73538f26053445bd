/*
 * Sync-copy command that transfers through Root and then signals the sync job held in its
 * FileTransferParameters.
 */
using TorbeRo.Base;

using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

public class SyncCopyCommand : CommandBase
{
    public SyncCopyCommand(FileSystemItem item, DestinationItem dest, CommandOptions parameters)
        : base(item, dest)
    {
        CommandType = CommandType.SyncCopy;

        if (parameters == null)
        {
            CommandParameters = new FileTransferParameters();
        }
        else
        {
            CommandParameters = parameters;
        }
    }

    protected override void Execute()
    {
        try {
            Root.Transfer(Origin, this);
        } finally {
            // Runs whether Transfer returns or throws. The cast assumes CommandParameters is a
            // FileTransferParameters.
            if (((FileTransferParameters) CommandParameters).GetSyncJob() != null) {
                ((FileTransferParameters) CommandParameters).GetSyncJob().SignalFinish();
            }
        }
    }

    public override bool SupportInProgress
    {
        get { return true; }
    }
}
