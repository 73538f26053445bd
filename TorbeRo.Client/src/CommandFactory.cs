using System;
using System.Collections.Generic;
using TorbeRo.Base.Extension;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Command;
using TorbeRo.Client.FileSystem;
using TorbeRo.Client.Ftp_Util;
using TorbeRo.Client.Options;

/// <summary>
/// The client FTP operation.
/// </summary>
public class CommandFactory : CommandExecutor
{
    #region Fields
    private static volatile CommandExecutor instance;
    private static readonly object instanceLock = new object();
    private static FtpRetryingCache cache;
    private static Boolean useDefaultContext = false;
    #endregion

    #region Properties
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static new CommandFactory CreateSyncArgs
    {
        get
        {
            // Double-checked lock; the volatile field makes the unlocked first read see a fully
            // built instance.
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new CommandFactory();
                    }
                }
            }
            return (CommandFactory) instance;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Creates the user response handler.
    /// </summary>
    /// <returns>New response handler instance
    /// </returns>
    protected override UserResponseHandler CreateResponse()
    {
        return new UserResponseHandler();
    }

    /// <summary>
    /// Handles single operation 
    /// </summary>
    /// <param name="source"></param>
    /// <param name="destination"></param>
    /// <param name="parameters"></param>
    /// <param name="optType"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    public override ICloudObject BuildCommand(CloudNode source, StorageFolder destination, OperationParams parameters, TorbeRo.Client.Command.CommandType optType, object tag)
    {
        ICloudObject command;
        bool sameConnection;
        switch (optType)
        {
            case TorbeRo.Client.Command.CommandType.Copy:
                // Copy into a cached folder on the same connection uses CopyFileCommand; a
                // different connection uses CopyItemCommand. Any other destination falls back to
                // the base.
                if(destination is CachedFolder)
                {
                    sameConnection = source.Settings.Compare(destination.Settings);
                    if (sameConnection)
                    {
                        command = new CopyFileCommand(source, destination, (CopySettings)parameters);
                    }
                    else
                    {
                        command = new CopyItemCommand(source, destination, (CopySettings)parameters);
                    }
                }
                else
                {
                    command = base.BuildCommand(source, destination, parameters, optType, tag);
                }
                break;
            case TorbeRo.Client.Command.CommandType.CreateFolder:
                // The casts throw if the caller passes another source, parameter or tag type.
                command = new ApplyPolicyTask((CachedFolder)source, (DataHolder)parameters, (string)tag);
                break;
            case TorbeRo.Client.Command.CommandType.Move:
                command = new MoveCommand2(source, destination, (ActiveOperationHolder)parameters);
                break;
            default:
                command = base.BuildCommand(source, destination, parameters, optType, tag);
                break;
        }
        command.SetTag(tag);
        return command;
    }

    /// <summary>
    /// External bucket commands are not supported for FTP.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    protected override ICloudObject CreateExternalBucketCommand(CloudNode source)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Renames the first item of the queued command.
    /// </summary>
    /// <param name="queueCommand"></param>
    protected override void ProcessRename(IQueueCommand queueCommand)
    {
        // Only the first queued item is renamed; any others are ignored.
        CloudNode sourceItem = (CloudNode) queueCommand.Items()[0];
        var destinationItemFt = new CopySettings(queueCommand.Path());
        var commandExecutor = new RenameCommand(sourceItem, (StorageFolder) sourceItem.Parent, destinationItemFt);

        var commands = new List<ICloudObject> { commandExecutor };
        DispatchCommands(commands, queueCommand);
    }

    /// <summary>
    /// Perform move Remote->Remote. If source and destination is on different Connection the base move will be used
    /// </summary>
    /// <param name="queueCommand"></param>
    protected override void ProcessMove(IQueueCommand queueCommand)
    {
        // A move across connections falls back to the base; on the same connection each item gets
        // its own command dispatch.
        bool sameConnection = queueCommand.Policy().Settings.Compare(queueCommand.Target().Settings);
        if (!sameConnection)
        {
            base.ProcessMove(queueCommand);
            return;
        }

        foreach (CloudNode item in queueCommand.Items())
        {
            var commands = new List<ICloudObject> {new ApplyToItemCommand(item, queueCommand.Target(), new ActiveOperationHolder())};
            DispatchCommands(commands, queueCommand);
        }
    }

    /// <summary>
    /// Sets the flag and creates a new shared item cache.
    /// </summary>
    /// <param name="value">The flag value.</param>
    public static void SetDefaultContext(bool value)
    {
        useDefaultContext = value;
        // Every call replaces the shared cache, even when the flag value does not change.
        cache = new FtpRetryingCache();
    }

    /// <summary>
    /// Gets the item cache.
    /// </summary>
    public override ItemCache GetCipher()
    {
        // Without the shared context, every call returns a new, empty cache.
        if (IsDefaultContext())
        {
            return cache;
        }
        return new FtpRetryingCache();
    }

    /// <summary>
    /// The create folder.
    /// </summary>
    /// <param name="queueCommand">
    /// The queued command.
    /// </param>
    protected override void ProcessCreateFolder(IQueueCommand queueCommand)
    {
        var commands = new List<ICloudObject>
                           {
                               new ApplyPolicyTask((CachedFolder) queueCommand.Policy(), (DataHolder) this.CreateEncryptedArgs(this.GetCipher()), (string) queueCommand.Tag())
                           };
        DispatchCommands(commands, queueCommand);
    }

    /// <summary>
    /// Gets a value indicating whether the shared item cache is used.
    /// </summary>
    /// <value><c>true</c> if the shared cache is used; otherwise, <c>false</c>.</value>
    public static Boolean IsDefaultContext()
    {
        return useDefaultContext;
    }
    #endregion
}
