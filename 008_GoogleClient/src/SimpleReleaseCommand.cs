public class SimpleReleaseCommand : MoveCommand
{
    public SimpleReleaseCommand(CloudNode source, StorageFolder destination, OperationParams context)
        : base(source, destination, context) { }

    /// <summary>
    /// Same flow as ReleasingCommand: the task is created first and its log updated after a
    /// successful move.
    /// </summary>
    protected override void Execute()
    {
        CommandBase cmd = CopyMoveHelper.CreateTask(this);
        base.Execute();
        if (cmd != null)
        {
            cmd.UpdateCompletedItemsLog();
        }
    }
}
