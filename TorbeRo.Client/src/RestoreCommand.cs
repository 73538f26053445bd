/*
 * Restore command that, when run, asks its location to open its target with this command. With
 * null args it takes the parent's default args, so the parent must then be non-null.
 */
using TorbeRo.Client.Command;

public class RestoreCommand : CommandBase {
    public RestoreCommand(CloudNode client, StorageFolder parent, OperationParams args)
        : base(client, parent) {
        this.SetStatus(args ?? parent.GetItemState().CreateDefaultArgs());
    }

    protected override void Execute() {
        this.location.OpenWithOptions(this.target, this);
    }


    public override bool IsReadOnly() {
        return true;
    }

    public override CommandType CommandKind() {
        return TorbeRo.Client.Command.CommandType.Restore;
    }
}
