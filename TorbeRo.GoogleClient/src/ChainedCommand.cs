/*
 * Runs the inherited restore step, and when Policy is a GoogleFolder also builds an ItemTask for
 * it, or for a new StorageFile entry inside it when Settings is a ContentSource; that task is
 * cancelled once base.Execute returns normally.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using CommandContext = OperationParams;
using FileTask = CommandBase;
using ContentSource = IOFile;
using FolderTransferCommand = RestoreCommand;
using ItemTask = SaveAclCommand;
using CopyOptions = CopySettings;
using System;

public class ChainedCommand : FolderTransferCommand
{
    public ChainedCommand(EntryState source, StorageEntry destination, CommandContext context)
        : base(source, destination, context) { }

    protected override void Execute()
    {
        // When the settings path parses, the result is applied back to Settings; the cast throws
        // InvalidCastException if Settings is not a StorageFile.
        PathParser parser = new PathParser(Settings.Path);
        if (((IPathParser)parser).IsParsed())
        {
            ((StorageFile)Settings).ApplyPath(parser.Result);
        }

        FileTask cmd = null;
        if (Policy is GoogleFolder)
        {
            EntryState target = Policy;
            if (Settings is ContentSource)
            {
                string name = ((CopyOptions)Status).Path() ?? Settings.Name;
                StorageFile file = new StorageFile(Policy.Settings, (StorageEntry)null, ((GoogleFolder)target).Id,
                    string.Format(Strings.StringTable.DecodedText0(), target.Path, name), 0, DateTime.MinValue);
                target = file;
            }
            cmd = new ItemTask(target, (StorageEntry)null);
            cmd.SetTag(Tag);
        }

        base.Execute();
        if (cmd != null)
        {
            cmd.Cancel();
        }
    }
}
