public class ConditionalCommand : ItemCommand
{
    public ConditionalCommand(CloudNode source, StorageFolder destination, OperationParams context)
        : base(source, destination, context) { }

    /// <summary>
    /// Skips any source entry that still has children; otherwise it runs with the same task logging
    /// as a copy.
    /// </summary>
    protected override void Execute()
    {
        if (SourceBucket is StorageFolder && ((StorageFolder)SourceBucket).Children.Length > 0)
        {
            SkipItem();
            return;
        }
        CommandBase cmd = CopyMoveHelper.CreateTask(this);
        CopyMoveHelper.PreserveHeaders(this);
        base.Execute();
        if (cmd != null)
        {
            cmd.UpdateCompletedItemsLog();
        }
    }
}
