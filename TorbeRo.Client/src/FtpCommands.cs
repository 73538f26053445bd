/// <summary>
/// Copies an item into an FTP folder of the same connection (the server has no copy of its own,
/// so the data is read and written again).
/// </summary>
public class CopyFileCommand : CopyCommand
{
    public CopyFileCommand(CloudNode source, StorageFolder destination, CopySettings parameters)
        : base(source, destination, parameters)
    {
    }
}

/// <summary>
/// Copies an item into an FTP folder from another account.
/// </summary>
public class CopyItemCommand : CopyCommand
{
    public CopyItemCommand(CloudNode source, StorageFolder destination, CopySettings parameters)
        : base(source, destination, parameters)
    {
    }
}

/// <summary>
/// Moves an item of an FTP account (copy, then delete).
/// </summary>
public class MoveCommand2 : MoveCommand
{
    public MoveCommand2(CloudNode source, StorageFolder destination, ActiveOperationHolder parameters)
        : base(source, destination, parameters)
    {
    }
}

/// <summary>
/// Moves an item to another folder of the same FTP connection by renaming it on the server.
/// </summary>
public class ApplyToItemCommand : MoveCommand
{
    public ApplyToItemCommand(CloudNode source, StorageFolder destination, ActiveOperationHolder parameters)
        : base(source, destination, parameters)
    {
    }

    protected override void Execute()
    {
        ActiveOperationHolder holder = (ActiveOperationHolder)Status;
        try
        {
            if (holder.Header() != null)
            {
                holder.Header().WaitForZero();
            }
            FtpStorageProvider provider = (FtpStorageProvider)target.GetChildren();
            string newPath = PathHelper2.CombinePaths(target.FullPath, location.Name);
            provider.GetSettings().RenameFile(location.FullPath, newPath, this);
        }
        finally
        {
            if (holder.Provider() != null)
            {
                holder.Provider().Decrement();
            }
        }
    }
}
