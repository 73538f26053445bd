/*
 * Same flow as a plain move wrapped by CopyMoveHelper.CreateTask: the task, if any, is cancelled
 * only after base.Execute returns, and there is no PreserveHeaders call.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using CommandContext = OperationParams;
using FileTask = CommandBase;
public class SimpleReleaseCommand : MoveCommand
{
    public SimpleReleaseCommand(EntryState source, StorageEntry destination, CommandContext context)
        : base(source, destination, context) { }

    protected override void Execute()
    {
        FileTask cmd = CopyMoveHelper.CreateTask(this);
        base.Execute();
        if (cmd != null)
        {
            cmd.Cancel();
        }
    }
}
