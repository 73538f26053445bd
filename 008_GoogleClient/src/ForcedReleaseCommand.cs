public class ForcedReleaseCommand : CopyCommand
{
    public ForcedReleaseCommand(CloudNode source, StorageFolder destination, OperationParams context)
        : base(source, destination, context) { }

    /// <summary>
    /// The same as the other copy commands, except that CreateTask gets true.
    /// </summary>
    protected override void Execute()
    {
        CommandBase cmd = CopyMoveHelper.CreateTask(this, true);
        CopyMoveHelper.PreserveHeaders(this);
        base.Execute();
        if (cmd != null)
        {
            cmd.UpdateCompletedItemsLog();
        }
    }
}
