/*
 * Skips the whole copy when Settings is a StorageFolder that already holds any items; otherwise it
 * creates the CopyMoveHelper task, preserves headers, runs the inherited sync-copy step and
 * cancels the task afterwards if one was returned.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using CommandContext = OperationParams;
using FileTask = CommandBase;
using ItemCommand = SyncCopyCommand;
public class ConditionalCommand : ItemCommand
{
    public ConditionalCommand(EntryState source, StorageEntry destination, CommandContext context)
        : base(source, destination, context) { }

    protected override void Execute()
    {
        if (Settings is StorageEntry && ((StorageEntry)Settings).GetAllItems().Length > 0)
        {
            return;
        }
        FileTask cmd = CopyMoveHelper.CreateTask(this);
        CopyMoveHelper.PreserveHeaders(this);
        base.Execute();
        if (cmd != null)
        {
            cmd.Cancel();
        }
    }
}
