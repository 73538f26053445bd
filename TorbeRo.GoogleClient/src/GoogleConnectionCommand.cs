/*
 * Holds two commands. RetryCommand either runs the plain inherited upload or resumes into an
 * existing ChunkedFileNode, and starts over whenever a NeedRestartException is raised.
 * SharedRemoveCommand drops an entry from GoogleSettings.SharedToMe. The resume flag lives on the
 * Status object: Clone sets it and a restart clears it.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using CommandContext = OperationParams;
using FileTask = CommandBase;
using ContentSource = IOFile;
using UploadOptions = CommandBase;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

public class RetryCommand : UploadCommand
{
    public RetryCommand(EntryState source, StorageEntry destination, CommandContext context)
        : base(source, destination, context) { }

    protected override void Execute()
    {
        // A StorageFolder settings object of kind Bucket ends the command without uploading
        // anything.
        if (Settings is StorageEntry && Settings.Kind == TorbeRo.Client.IO.ObjectType.Bucket)
        {
            return;
        }
        // Each NeedRestartException clears the resume flag and loops again, so the next pass takes
        // the plain upload branch; any other exception leaves the loop.
        while (true)
        {
            try
            {
                if (!((CopySettings)Status).IsEnabled())
                {
                    FileTask cmd = CopyMoveHelper.CreateTask(this);
                    CopyMoveHelper.PreserveHeaders(this);
                    base.Execute();
                    if (cmd != null)
                    {
                        cmd.Cancel();
                    }
                    break;
                }
                else
                {
                    ChunkedFileNode lsc;
                    // A node carried on Status wins; otherwise the policy folder is searched for a
                    // file of the same name, and only a ChunkedFileNode can resume.
                    if (((CopySettings)Status).Account() == null)
                    {
                        StorageFile existing = ((GoogleFolder)Policy).FindFile(Settings.Name, true);
                        lsc = existing as ChunkedFileNode;
                    }
                    else
                    {
                        lsc = ((CopySettings)Status).Account() as ChunkedFileNode;
                    }
                    if (lsc == null)
                    {
                        base.Execute();
                        break;
                    }
                    else
                    {
                        lsc.Upload((ContentSource)Settings, this);
                        break;
                    }
                }
            }
            catch (NeedRestartException)
            {
                ((CopySettings)Status).IsEnabled(false);
            }
        }
    }

    public override ICloudObject Clone()
    {
        if (Settings is ContentSource && ((ContentSource)Settings).CanResume())
        {
            // Marks sources that can resume so that the next Execute takes the resume path.
            ((CopySettings)Status).IsEnabled(true);
        }
        // Returns the same instance, not a copy, so the flag set above is seen by this very
        // command.
        return this;
    }
}

public class SharedRemoveCommand : UploadOptions
{
    public SharedRemoveCommand(EntryState source, StorageEntry destination)
        : base(source, destination) { }

    public SharedRemoveCommand(object options)
        : base(options) { }

    protected override void Execute()
    {
        // Does nothing unless the connection settings are GoogleSettings.
        GoogleSettings r = Settings.Settings as GoogleSettings;
        if (r != null)
        {
            r.SharedToMe.Remove(Settings.Name);
        }
    }

    public override CommandType CommandKind()
    {
        return CommandType.RemoveExternalBucket;
    }
}
