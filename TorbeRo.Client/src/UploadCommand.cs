/*
 * Upload command that, when run, asks its location to open its target with the Path from its
 * CopySettings status and this command; null args fall back to the parent's defaults.
 */
using TorbeRo.Client.Command;

public class UploadCommand : CommandBase {
    public UploadCommand(CloudNode client, StorageFolder parent, OperationParams args)
        : base(client, parent) {
        this.SetStatus(args ?? parent.GetItemState().CreateDefaultArgs());
    }

    protected override void Execute() {
        // Throws if Status is not CopySettings.
        this.location.OpenWith(this.target, ((CopySettings)this.Status).Path(), this);
    }


    public override bool IsReadOnly() {
        return true;
    }

    public override CommandType CommandKind() {
        return TorbeRo.Client.Command.CommandType.Upload;
    }
}
