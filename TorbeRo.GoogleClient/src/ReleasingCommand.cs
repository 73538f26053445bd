/*
 * Runs the inherited move with a CopyMoveHelper task around it, cancelled after base.Execute
 * returns; unlike the copy commands it does not call PreserveHeaders.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using CommandContext = OperationParams;
using FileTask = CommandBase;
public class ReleasingCommand : MoveCommand
{
    public ReleasingCommand(EntryState source, StorageEntry destination, CommandContext context)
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
