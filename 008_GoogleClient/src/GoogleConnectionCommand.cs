using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

/// <summary>
/// Bucket sources are skipped. The loop runs again after each NeedRestartException, with the
/// restart flag cleared so the next pass takes the plain upload path.
/// </summary>
public class RetryCommand : UploadCommand
{
    public RetryCommand(CloudNode source, StorageFolder destination, OperationParams context)
        : base(source, destination, context) { }

    protected override void Execute()
    {
        if (SourceBucket is StorageFolder && ((StorageFolder)SourceBucket).IsBucket())
        {
            return;
        }
        while (true)
        {
            try
            {
                if (!State.IsRestarted)
                {
                    CommandBase cmd = CopyMoveHelper.CreateTask(this);
                    CopyMoveHelper.PreserveHeaders(this);
                    base.Execute();
                    if (cmd != null)
                    {
                        cmd.UpdateCompletedItemsLog();
                    }
                    break;
                }
                else
                {
                    ChunkedFileNode lsc;
                    // Without a logged stream command, resumes from a chunked file already present
                    // at the destination under the same name.
                    if (State.LogStreamCommand == null)
                    {
                        StorageFile existing = ((GoogleFolder)Destination).FindFile(Source.FileName, true);
                        lsc = existing as ChunkedFileNode;
                    }
                    else
                    {
                        lsc = State.LogStreamCommand as ChunkedFileNode;
                    }
                    if (lsc == null)
                    {
                        base.Execute();
                        break;
                    }
                    else
                    {
                        lsc.Upload((IOFile)Source, this);
                        break;
                    }
                }
            }
            catch (NeedRestartException)
            {
                State.SetRestarted(false);
                RestartUpload = true;
            }
        }
    }

    public override CommandBase ResolveNext()
    {
        if (Source is FolderSource)
        {
            // Marks folder sources so that the next Execute takes the resume path.
            State.SetRestarted(true);
        }
        return this;
    }
}

/// <summary>
/// Removes the source bucket name from the shared list; it does nothing when the settings are not
/// GoogleSettings.
/// </summary>
public class SharedRemoveCommand : UploadOptions
{
    public SharedRemoveCommand(CloudNode source, StorageFolder destination)
        : base(source, destination) { }

    public SharedRemoveCommand(object options)
        : base(options) { }

    protected override void Execute()
    {
        GoogleSettings r = SourceBucket.Settings as GoogleSettings;
        if (r != null)
        {
            r.SharedToMe.Remove(SourceBucket.Name);
        }
    }

    public override CommandType GetCommandType()
    {
        return CommandType.Upload;
    }
}
