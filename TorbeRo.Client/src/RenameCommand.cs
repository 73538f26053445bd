/*
 * Runs a rename on a storage location through a deletion call on that location. Execution first
 * waits for the settings' header counter to reach zero when there is one, and releases the
 * settings' provider counter afterwards whether or not the call succeeds.
 */
using TorbeRo.Client.Command;

/// <summary>
/// Класс версии команд переименования
/// </summary>
public class RenameCommand: CommandBase
{
    public RenameCommand(CloudNode mSource, StorageFolder mTarget, OperationParams mParams): base(mSource, mTarget)
    {
        // Without explicit parameters, the target folder's item state supplies default arguments.
        SetStatus(mParams ?? mTarget.GetItemState().CreateDefaultArgs());
    }

    protected override void Execute()
    {
        CopySettings settings = (CopySettings)Status;
        try
        {
            IHeaderProvider headerProvider = settings as IHeaderProvider;
            if (headerProvider != null && headerProvider.Header() != null)
            {
                // Blocks until the header counter reaches zero, so the rename does not start while
                // that counter is nonzero.
                headerProvider.Header().WaitForZero();
            }
            location.DeleteWith(((CopySettings)Status).Path(), this);
        }
        finally
        {
            // The pending counter is released whether or not the rename succeeds.
            if (settings.Provider() != null)
            {
                settings.Provider().Decrement();
            }
        }
    }

    #region Properties
    public override CommandType CommandKind() { return CommandType.Rename; }

    public override bool IsReadOnly()
    {
            // Only local files and folders count as writable; any other location is reported as
            // read-only.
            if (location is LocalFile || location is LocalFolder)
            {
                return false;
            }
            return true;
        }
    #endregion
}
