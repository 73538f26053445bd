using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using TorbeRo.Base.Options;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.CommandProcessor;
using TorbeRo.Client.IO;
using TorbeRo.Client.Security;
using TorbeRo.Client.Options;
using TorbeRo.Client.Validation;
using TorbeRo.GoogleClient;
using TorbeRo.GoogleClient.IO;
using TorbeRo.GoogleClient.Security;

public class CopyMoveTaskFactory : CommandExecutor
{
    #region -- Singleton --
    private static object syncRoot = new object();
    private static volatile CommandExecutor instance;

    /// <summary>
    /// Lazily creates the shared factory with double-checked locking; the volatile field keeps a
    /// second thread from seeing a half-built instance.
    /// </summary>
    public static CopyMoveTaskFactory GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new CopyMoveTaskFactory();
                }
            }
        }
        // The field is typed as the base class, so the cast relies on only this method ever
        // assigning it.
        return (CopyMoveTaskFactory)instance;
    }
    #endregion

    public CancelEventHandler Cancelled;

    public CopyMoveTaskFactory()
    {
    }

    protected override ICloudObject CreateExternalBucketCommand(CloudNode entry)
    {
        return new SharedRemoveCommand(entry);
    }

    /// <summary>
    /// Builds the task list for one job; every task shares hasCmdEvent so they can wait on the same
    /// registration signal.
    /// </summary>
    protected override void ProcessListing(IQueueCommand job)
    {
        ManualResetEvent destinationReady = null;
        ManualResetEvent hasCmdEvent = new ManualResetEvent(false);
        List<CommandBase> list = new List<CommandBase>();
        list.Add(new Li(job.eY(), hasCmdEvent));
        foreach (CloudNode sourceItem in job.eU())
        {
            // Each object-type source gets a fresh destinationReady event, so after the loop only
            // the last one created is still referenced and set at the end.
            if (sourceItem.b() == ObjectType.Objects)
            {
                destinationReady = new ManualResetEvent(false);
                list.AddRange(CreateSplitTasks(job, sourceItem, destinationReady, hasCmdEvent));
            }
            else
            {
                var task = new ItemTask(sourceItem);
                task.A(hasCmdEvent);
                list.Add(task);
            }
        }
        // The tasks are handed to the base before the delete pass, so delete handling runs after
        // the copy or move tasks are queued.
        base.A(list, job);
        if (job.eV() == CommandType.Delete)
        {
            foreach (CloudNode item in job.eU())
            {
                NO destination = (NO)job.eY();
                if (((object)item) is StorageFolder)
                {
                    ManualResetEvent clientDeleteReady = new ManualResetEvent(false);
                    try
                    {
                        // clientDeleteReady is set in the finally block even when building options
                        // or deleting throws, so anything waiting on it is never left blocked.
                        LZ deleteOptions = base.A(item, clientDeleteReady, job);
                        base.A((StorageFolder)item, destination, job, destinationReady, deleteOptions);
                    }
                    finally
                    {
                        clientDeleteReady.Set();
                    }
                }
            }
        }
        // Stays null when no source is object-type; set last so waiting split tasks are released
        // only after the delete pass.
        if (destinationReady != null)
        {
            destinationReady.Set();
        }
    }

    public override ICloudObject BuildCommand(CloudNode entry, StorageFolder target, OperationParams options, CommandType commandType, object parameter)
    {
        CommandBase task = null;
        switch (commandType)
        {
            case CommandType.Upload:
                task = new SharedRemoveCommand(entry);
                break;
            case CommandType.Download:
                task = new ItemTask(entry);
                task.eF(parameter);
                break;
            case CommandType.Modify:
                task = new ItemTask(entry);
                task.eF(parameter);
                break;
            case CommandType.Copy:
                task = new RetryCommand(entry, target, options);
                break;
            case CommandType.Move:
                task = new ConditionalCommand(entry, target, options);
                break;
            case CommandType.CopyFromUrl:
                task = new ChainedCommand(entry, target, options);
                break;
            case CommandType.Multicopy:
                task = new ForcedReleaseCommand(entry, target, options);
                break;
            case CommandType.RenameObject:
                task = new ReleasingCommand(entry, target, options);
                break;
            case CommandType.ChangeStorageClass:
                task = new SimpleReleaseCommand(entry, target, options);
                break;
            case CommandType.SetAcl:
                // A folder that fails CQ() gets no ACL task; null is returned before the parameter
                // is attached.
                if (entry is GoogleFolder)
                {
                    if (!entry.CQ())
                    {
                        return null;
                    }
                }
                task = base.CreateTaskFor(entry, target, options, commandType, parameter);
                break;
            default:
                task = base.CreateTaskFor(entry, target, options, commandType, parameter);
                break;
        }
        // Every branch that reaches here has assigned a task, so eF attaches the caller's
        // parameter to it.
        task.eF(parameter);
        return task;
    }

    protected override void ProcessCreateFolder(IQueueCommand job)
    {
        List<CommandBase> list = new List<CommandBase>();
        list.Add(new kS(job.eW(), A(FM()), (string)job.eY()));
        // Inherited permissions are only collected when the copy/move options ask for some
        // inheritance mode.
        PermissionsInheritance inheritance = AppContext.A().a().CopyMoveOptions.C();
        if (inheritance != PermissionsInheritance.None)
        {
            string text = job.eW().CR() + job.eY() + Strings.StringTable.DecodedText1();
            var folder = new GoogleFolder(job.eW().fd(), ((CloudNode)((GoogleFolder)job.eW()).D()).fc(), text);
            CommandBase aclTask = new ItemTask(folder);
            // The ACL task is added only when an inheritable ACL was found somewhere up the folder
            // chain.
            CloudClientACL acl = GetInheritedAcl(job.eW() as GoogleFolder);
            if (acl != null)
            {
                aclTask.eF(acl);
                list.Add(aclTask);
            }
        }
        base.A(list, job);
    }

    /// <summary>
    /// Split tasks wait on destinationReady, which ProcessJob sets only after the whole job is
    /// queued.
    /// </summary>
    protected override List<ICloudObject> CreateVirtualFolderCommands(IQueueCommand job, CloudNode source, ManualResetEvent destinationReady, ManualResetEvent hasRegisteredCmd)
    {
        List<CommandBase> list = new List<CommandBase>();
        list.Add(new kS(source.fF(), A(FM()), source.Cq()));
        ItemTask aclTask = new ItemTask(source);
        aclTask.eF(((GoogleFolder)source).df());
        aclTask.a(destinationReady);
        aclTask.A(hasRegisteredCmd);
        list.Add(aclTask);
        return list;
    }

    private List<CommandBase> CreateBucketTasks(CloudNode entry, ManualResetEvent destinationReady, ManualResetEvent hasRegisteredCmd)
    {
        List<CommandBase> list = new List<CommandBase>();
        if (entry is BucketClient)
        {
            ItemTask aclTask = new ItemTask(entry);
            aclTask.a(destinationReady);
            aclTask.A(hasRegisteredCmd);
            list.Add(aclTask);
        }
        return list;
    }

    /// <summary>
    /// Walks up the parent chain until a folder's ACL can be cloned; returns null once the chain
    /// ends, and the depth is bounded by the folder nesting.
    /// </summary>
    private static CloudClientACL GetInheritedAcl(GoogleFolder folder)
    {
        if (folder == null)
        {
            return null;
        }
        try
        {
            return FakeCloudClientACL.Clone(folder.a());
        }
        catch
        {
            // Any failure to read or clone this folder's ACL falls back to the parent's ACL.
            return GetInheritedAcl(folder.fF() as GoogleFolder);
        }
    }

    protected override lQ CreateResultList()
    {
        return new lQ();
    }

    /// <summary>
    /// Returns an empty list, never null, when there are no permissions, the entry is not a folder,
    /// or it has no bucket.
    /// </summary>
    protected override UploadRuleCollection BuildFilterSet(UploadRuleCollection permissions, StorageFolder entry)
    {
        if (permissions == null || !(entry is GoogleFolder))
        {
            return new UploadRuleCollection();
        }
        BucketClient bucket = (BucketClient)((GoogleFolder)entry).GetDetails();
        if (bucket == null)
        {
            return new UploadRuleCollection();
        }
        UploadRuleCollection result = new UploadRuleCollection();
        foreach (UploadRule current in permissions.a(((GoogleFolder)entry).fd()))
        {
            // None keeps the rule, All keeps it only if it lists this bucket, and Deny keeps it
            // only if it does not list this bucket.
            switch (current.C().A())
            {
                case Nc.None:
                    result.Add(current);
                    break;
                case Nc.All:
                    if (current.C().a().Contains(bucket.Cq()))
                    {
                        result.Add(current);
                    }
                    break;
                case Nc.Deny:
                    if (!current.C().a().Contains(bucket.Cq()))
                    {
                        result.Add(current);
                    }
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Failures are logged and yield null, so a failed clone does not abort the copy.
    /// </summary>
    protected override object CloneAcl(CloudNode entry)
    {
        try
        {
            if ((entry as StorageFile) != null)
            {
                return new lk(FakeCloudClientACL.Clone(entry.a()), ((StorageFile)entry).Headers);
            }
            return base.CloneWithHeaders(entry);
        }
        catch (Exception ex)
        {
            Logger.Warn(Strings.StringTable.DecodedText2(), ex);
        }
        return null;
    }

    /// <summary>
    /// A folder whose name equals the path separator string is refused as a copy source.
    /// </summary>
    protected override bool CanWriteTo(StorageFolder entry)
    {
        if ((entry as GoogleFolder) != null && ((StorageFolder)entry).fc() == Strings.StringTable.DecodedText1())
        {
            return false;
        }
        return true;
    }
}
