/*
 * Wraps the inherited copy in a CopyMoveHelper task created with the extra true argument,
 * preserves headers first, and cancels the task after base.Execute returns; an exception from
 * base.Execute skips the cancel.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using CommandContext = OperationParams;
using FileTask = CommandBase;
public class ForcedReleaseCommand : CopyCommand
{
    public ForcedReleaseCommand(EntryState source, StorageEntry destination, CommandContext context)
        : base(source, destination, context) { }

    protected override void Execute()
    {
        FileTask cmd = CopyMoveHelper.CreateTask(this, true);
        CopyMoveHelper.PreserveHeaders(this);
        base.Execute();
        if (cmd != null)
        {
            cmd.Cancel();
        }
    }
}
