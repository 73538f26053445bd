using System;
using System.IO;
using TorbeRo.Client.Command;

/// <summary>
/// Lists the folder at the path; each item that matches the context's mask is told to the
/// Refreshed subscribers as it is found.
/// </summary>
internal class ListCommand : ClientOperation, ITransferEvents
{
    private EventHandler<ItemInfoEventArgs> found;

    public ListCommand(char c, WaitableContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        string mask = ((WaitableContext)GetContext()).GetMask();
        IFolder folder = GetContext().GetConnection().GetFolder(GetRemotePath(), true);
        foreach (IItem item in folder.GetItems(this))
        {
            ListedItem entry = ListedItem.Create(item, GetContext().GetPathResolver());
            if (PathUtil.Match(entry.GetDisplayName(), mask) && found != null)
            {
                found(this, new ItemInfoEventArgs(entry));
            }
        }
    }

    public void AddRefreshed(EventHandler<ItemInfoEventArgs> value)
    {
        found += value;
    }

    public void RemoveRefreshed(EventHandler<ItemInfoEventArgs> value)
    {
        found -= value;
    }

    protected override string GetTitle()
    {
        return "List folder";
    }

    public override CommandType GetCommandType()
    {
        return CommandType.Load;
    }
}

/// <summary>
/// Deletes the folder at the path, with everything under it, from the storage. A folder the storage
/// does not have, such as one made on the drive that got no file yet, is already gone.
/// </summary>
internal class DeleteCommand : ClientOperation, IDeleteRequest
{
    public DeleteCommand(char c, ExistingItemContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        IFolder folder;
        try
        {
            folder = GetContext().GetConnection().GetFolder(GetRemotePath());
        }
        catch (DirectoryNotFoundException)
        {
            return;
        }
        folder.Delete(this);
    }

    protected override string GetTitle()
    {
        return "Delete folder";
    }

    public override CommandType GetCommandType()
    {
        return CommandType.Delete;
    }
}

/// <summary>
/// Renames or moves the file at the path to the context's target path.
/// </summary>
internal class RenameCommand : ClientOperation, INamedItem
{
    public RenameCommand(char c, RemoteItemContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    /// <summary>
    /// The drive path the file goes to.
    /// </summary>
    public new string Letter()
    {
        return ((RemoteItemContext)GetContext()).GetTarget();
    }

    protected override void Execute()
    {
        string target = GetContext().GetPathResolver().EncodePath(Letter());
        GetContext().GetConnection().GetFile(GetRemotePath()).MoveTo(target, this);
    }

    protected override string GetTitle()
    {
        return "Rename file";
    }

    public override CommandType GetCommandType()
    {
        return CommandType.Rename;
    }
}

/// <summary>
/// Renames or moves the folder at the path, with everything under it, to the context's target path.
/// Refreshed subscribers are told the source and target once the folder has moved.
/// </summary>
internal class MoveFolderCommand : ClientOperation, IDriveNotifier
{
    private EventHandler<DriveEventArgs> moved;

    public MoveFolderCommand(char c, RemoteItemContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    /// <summary>
    /// The drive path the folder goes to.
    /// </summary>
    public new string Letter()
    {
        return ((RemoteItemContext)GetContext()).GetTarget();
    }

    protected override void Execute()
    {
        string target = GetContext().GetPathResolver().EncodePath(Letter());
        GetContext().GetConnection().GetFolder(GetRemotePath()).MoveTo(target, this);
        if (moved != null)
        {
            moved(this, new DriveEventArgs(ItemPath(), Letter(), true));
        }
    }

    public void AddRefreshed(EventHandler<DriveEventArgs> value)
    {
        moved += value;
    }

    public void RemoveRefreshed(EventHandler<DriveEventArgs> value)
    {
        moved -= value;
    }

    protected override string GetTitle()
    {
        return "Move folder";
    }

    public override CommandType GetCommandType()
    {
        return CommandType.Move;
    }
}

/// <summary>
/// Stores the cached content of the file at the path; once stored, the cached copy is let go.
/// </summary>
internal class UploadCommand : ClientOperation, IUploadOperation
{
    public UploadCommand(char c, UploadContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        IFileEntry source = ((UploadContext)GetContext()).GetSource();
        using (Stream content = source.GetContentStream())
        {
            GetContext().GetConnection().UploadFile(GetRemotePath(), content, source.Length, source.LastWriteTime, this);
        }
        source.ApplyState(this);
    }

    protected override string GetTitle()
    {
        return "Upload file";
    }

    public override CommandType GetCommandType()
    {
        return CommandType.Upload;
    }
}

/// <summary>
/// Fetches the content of the file at the path into the context's destination.
/// </summary>
internal class DownloadCommand : ClientOperation, IDownloadOperation
{
    public DownloadCommand(char c, LocalFileContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        IDocumentSource destination = ((LocalFileContext)GetContext()).GetDestination();
        IDataHandle file = GetContext().GetConnection().GetFile(GetRemotePath());
        using (Stream content = file.OpenRead(this))
        {
            using (Stream target = destination.OpenStream())
            {
                CollectionHelper.CopyStream(content, target, this);
            }
        }
        destination.SetLastModified(file.LastModified);
    }

    protected override string GetTitle()
    {
        return "Download file";
    }

    public override CommandType GetCommandType()
    {
        return CommandType.StreamDownload;
    }
}
