/*
 * SyncCopy command that opens its target through its location, then decrements the CopySettings
 * Provider counter in a finally block, so the decrement happens even when opening throws.
 */
using TorbeRo.Client.Command;

public class SyncCopyCommand : CommandBase {
    public SyncCopyCommand(CloudNode client, StorageFolder parent, OperationParams args)
        : base(client, parent) {
        this.SetStatus(args ?? parent.GetItemState().CreateDefaultArgs());
    }

    protected override void Execute() {
        try {
            this.location.OpenWithOptions(this.target, this);
        }
        finally {
            // The cast throws if Status is not CopySettings; with no Provider counter, nothing is
            // decremented.
            if (((CopySettings)this.Status).Provider() != null) {
                ((CopySettings)this.Status).Provider().Decrement();
            }
        }
    }


    public override bool IsReadOnly() {
        return true;
    }

    public override CommandType CommandKind() {
        return TorbeRo.Client.Command.CommandType.SyncCopy;
    }

    public override bool IsEnabled() {
        return false;
    }
}
