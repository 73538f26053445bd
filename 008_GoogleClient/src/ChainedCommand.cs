using System;

public class ChainedCommand : FolderTransferCommand
{
    public ChainedCommand(CloudNode source, StorageFolder destination, OperationParams context)
        : base(source, destination, context) { }

    /// <summary>
    /// Applies the parsed path before transferring. When a file is copied into a folder, the logged
    /// task targets the new file name, or the source name when no new name is set.
    /// </summary>
    protected override void Execute()
    {
        PathParser parser = new PathParser(Source.Path);
        if (((IPathParser)parser).IsParsed())
        {
            ((IOFile)Source).ApplyPath(parser.Result);
        }

        CommandBase cmd = null;
        if (Destination is GoogleFolder)
        {
            CloudNode target = Destination;
            if (Source is IOFile)
            {
                string name = ((CopyOptions)Options).NewName ?? Source.Name;
                StorageFile file = new StorageFile(Destination.Settings, (StorageFolder)null, ((GoogleFolder)target).Id,
                    string.Format(Strings.StringTable.DecodedText0(), target.Path, name), 0, DateTime.MinValue);
                target = file;
            }
            cmd = new ItemTask(target, (StorageFolder)null);
            cmd.SetDetails(Details);
        }

        base.Execute();
        if (cmd != null)
        {
            cmd.UpdateCompletedItemsLog();
        }
    }
}
