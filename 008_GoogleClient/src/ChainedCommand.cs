using System;

public class ChainedCommand : FolderTransferCommand
{
    public ChainedCommand(EntryState source, StorageEntry destination, CommandContext context)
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
            ((ContentSource)Source).ApplyPath(parser.Result);
        }

        FileTask cmd = null;
        if (Destination is GoogleFolder)
        {
            EntryState target = Destination;
            if (Source is ContentSource)
            {
                string name = ((CopyOptions)Options).NewName ?? Source.Name;
                StorageFile file = new StorageFile(Destination.Settings, (StorageEntry)null, ((GoogleFolder)target).Id,
                    string.Format(Strings.StringTable.DecodedText0(), target.Path, name), 0, DateTime.MinValue);
                target = file;
            }
            cmd = new ItemTask(target, (StorageEntry)null);
            cmd.SetDetails(Details);
        }

        base.Execute();
        if (cmd != null)
        {
            cmd.UpdateCompletedItemsLog();
        }
    }
}
