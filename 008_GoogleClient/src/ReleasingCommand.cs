public class ReleasingCommand : MoveCommand
{
    public ReleasingCommand(CloudNode source, StorageFolder destination, OperationParams context)
        : base(source, destination, context) { }

    /// <summary>
    /// The task record is created before the move and the completed log is updated only if the move
    /// returns.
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
