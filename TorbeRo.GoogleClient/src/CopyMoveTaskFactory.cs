/*
 * Turns copy, move and ACL jobs into lists of commands for Google storage and hands them to the
 * base executor's dispatch. BuildCommand maps each CommandType to a command class. ProcessListing
 * and ProcessCreateFolder build ACL command lists whose order and ManualResetEvents control when
 * ACL tasks may run. The remaining overrides filter upload rules by bucket, clone ACLs together
 * with file headers, and refuse writes to one special folder name. A single shared instance is
 * reached through GetInstance.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using FileOperationBase = CommandExecutor;
using CopyMoveJob = IQueueCommand;
using FileTask = ICloudObject;
using ItemTask = SaveAclCommand;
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

public class CopyMoveTaskFactory : FileOperationBase
{
    #region -- Singleton --
    private static object syncRoot = new object();
    /// <summary>
    /// Volatile, so a thread that skips the lock in GetInstance still sees a fully constructed
    /// instance. The field is typed as the base class and cast back on return.
    /// </summary>
    private static volatile FileOperationBase instance;

    /// <summary>
    /// Double-checked locking: the second null check inside the lock stops two racing threads from
    /// each creating an instance.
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
        return (CopyMoveTaskFactory)instance;
    }
    #endregion

    public CancelEventHandler Cancelled;

    public CopyMoveTaskFactory()
    {
    }

    /// <summary>
    /// Produces the same command type as the RemoveExternalBucket case in BuildCommand.
    /// </summary>
    protected override FileTask CreateExternalBucketCommand(EntryState entry)
    {
        return new SharedRemoveCommand(entry, null);
    }

    protected override void ProcessListing(CopyMoveJob job)
    {
        ManualResetEvent destinationReady = null;
        // Starts unsignaled. It is handed to the GenerateAclCommand placed first in the list and
        // set as the wait event of every ACL task built here.
        ManualResetEvent hasCmdEvent = new ManualResetEvent(false);
        List<FileTask> list = new List<FileTask>();
        list.Add(new GenerateAclCommand(job.Tag(), hasCmdEvent));
        foreach (EntryState sourceItem in job.Items())
        {
            if (sourceItem.Kind == ObjectType.VirtualFolder)
            {
                // A new event replaces the previous one for each virtual folder. The event held
                // when the loop ends is the one passed to EnqueueChildCommands and set at the end.
                destinationReady = new ManualResetEvent(false);
                list.AddRange(CreateVirtualFolderCommands(job, sourceItem, destinationReady, hasCmdEvent));
            }
            else
            {
                var task = new ItemTask(sourceItem, null);
                task.SetWaitEvent(hasCmdEvent);
                list.Add(task);
            }
        }
        base.DispatchCommands(list, job);
        // ForceACL also pushes the contents of each folder item onto the queue, after the
        // top-level commands are dispatched.
        if (job.CommandKind() == CommandType.ForceACL)
        {
            foreach (EntryState item in job.Items())
            {
                object destination = job.Tag();
                if (((object)item) is StorageEntry)
                {
                    ManualResetEvent clientDeleteReady = new ManualResetEvent(false);
                    try
                    {
                        WaitCommand deleteOptions = base.StartWaitCommand(item, clientDeleteReady, job);
                        base.EnqueueChildCommands((StorageEntry)item, destination, job, destinationReady, deleteOptions);
                    }
                    finally
                    {
                        // Set in finally, so a command waiting on this event is released even if
                        // enqueueing the children throws.
                        clientDeleteReady.Set();
                    }
                }
            }
        }
        // Signalled only after any ForceACL child enqueueing, so work waiting on the destination
        // starts after it.
        if (destinationReady != null)
        {
            destinationReady.Set();
        }
    }

    /// <summary>
    /// Returns null for a Delete of a GoogleFolder whose IsDirectory is false. Every other built
    /// task gets parameter as its tag.
    /// </summary>
    public override FileTask BuildCommand(EntryState entry, StorageEntry target, OperationParams options, CommandType commandType, object parameter)
    {
        FileTask task = null;
        switch (commandType)
        {
            case CommandType.RemoveExternalBucket:
                task = new SharedRemoveCommand(entry, null);
                break;
            case CommandType.SaveACL:
                task = new ItemTask(entry, null);
                task.SetTag(parameter);
                break;
            case CommandType.ForceACL:
                task = new ItemTask(entry, null);
                task.SetTag(parameter);
                break;
            case CommandType.Upload:
                task = new RetryCommand(entry, target, options);
                break;
            case CommandType.SyncCopy:
                task = new ConditionalCommand(entry, target, options);
                break;
            case CommandType.Restore:
                task = new ChainedCommand(entry, target, options);
                break;
            case CommandType.Copy:
                task = new ForcedReleaseCommand(entry, target, options);
                break;
            case CommandType.Move:
                task = new ReleasingCommand(entry, target, options);
                break;
            case CommandType.Rename:
                task = new SimpleReleaseCommand(entry, target, options);
                break;
            case CommandType.Delete:
                if (entry is GoogleFolder)
                {
                    if (!entry.IsDirectory)
                    {
                        return null;
                    }
                }
                // Directory GoogleFolders and all non-GoogleFolder entries are deleted through the
                // base command.
                task = base.BuildCommand(entry, target, options, commandType, parameter);
                break;
            default:
                task = base.BuildCommand(entry, target, options, commandType, parameter);
                break;
        }
        // The SaveACL and ForceACL cases already set this tag, so the second call stores the same
        // value again.
        task.SetTag(parameter);
        return task;
    }

    protected override void ProcessCreateFolder(CopyMoveJob job)
    {
        List<FileTask> list = new List<FileTask>();
        // job.Tag() holds the new folder's name, and job.Policy() is the folder it is created
        // under.
        list.Add(new CreateFolderCommand(job.Policy(), CreateEncryptedArgs(GetCipher()), (string)job.Tag()));
        PermissionsInheritance inheritance = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.GetPermissionsInheritance();
        if (inheritance != PermissionsInheritance.DoNotInherit)
        {
            // The ACL target's key is the parent's Key, then the new folder name, then
            // StringTable.DecodedText1() appended.
            string text = job.Policy().Key + job.Tag() + Strings.StringTable.DecodedText1();
            var folder = new GoogleFolder(job.Policy().Settings, ((GoogleFolder)job.Policy()).Id, text);
            FileTask aclTask = new ItemTask(folder, null);
            CloudClientACL acl = GetInheritedAcl(job.Policy() as GoogleFolder);
            // No ACL command is added when no folder up the chain yields an ACL.
            if (acl != null)
            {
                aclTask.SetTag(acl);
                list.Add(aclTask);
            }
        }
        base.DispatchCommands(list, job);
    }

    /// <summary>
    /// Lists the create command before the ACL command. The ACL task carries the source folder's
    /// access control, waits on hasRegisteredCmd and signals destinationReady when it completes.
    /// </summary>
    protected override List<FileTask> CreateVirtualFolderCommands(CopyMoveJob job, EntryState source, ManualResetEvent destinationReady, ManualResetEvent hasRegisteredCmd)
    {
        List<FileTask> list = new List<FileTask>();
        list.Add(new CreateFolderCommand((StorageEntry)source.Parent, CreateEncryptedArgs(GetCipher()), source.Name));
        ItemTask aclTask = new ItemTask(source, null);
        aclTask.SetTag(((GoogleFolder)source).GetAccessControl());
        aclTask.SetCompletionEvent(destinationReady);
        aclTask.SetWaitEvent(hasRegisteredCmd);
        list.Add(aclTask);
        return list;
    }

    /// <summary>
    /// Returns an empty list for anything but a BucketClient. A bucket gets one untagged ACL task
    /// wired to the same two events.
    /// </summary>
    private List<FileTask> CreateBucketTasks(EntryState entry, ManualResetEvent destinationReady, ManualResetEvent hasRegisteredCmd)
    {
        List<FileTask> list = new List<FileTask>();
        if (entry is BucketClient)
        {
            ItemTask aclTask = new ItemTask(entry, null);
            aclTask.SetCompletionEvent(destinationReady);
            aclTask.SetWaitEvent(hasRegisteredCmd);
            list.Add(aclTask);
        }
        return list;
    }

    /// <summary>
    /// Walks up the parents when cloning fails and returns the first ACL that clones. For example,
    /// if a folder's Acl throws and its parent's clones, the parent's ACL is returned. It returns
    /// null once the chain ends or reaches a non-GoogleFolder parent.
    /// </summary>
    private static CloudClientACL GetInheritedAcl(GoogleFolder folder)
    {
        if (folder == null)
        {
            return null;
        }
        try
        {
            return FakeCloudClientACL.Clone(folder.Acl);
        }
        catch
        {
            return GetInheritedAcl(folder.Parent as GoogleFolder);
        }
    }

    protected override UserResponseHandler CreateResponse()
    {
        return new UserResponseHandler();
    }

    /// <summary>
    /// Returns an empty set for null rules, a non-GoogleFolder entry, or a folder without bucket
    /// details. Rules with kind None always pass, NameAscending passes when its paths list the
    /// bucket name, and NameDescending passes when they do not. For example, with bucket photos and
    /// Paths [photos], NameAscending is kept and NameDescending is dropped. Any other kind is
    /// dropped.
    /// </summary>
    protected override UploadRuleCollection BuildFilterSet(UploadRuleCollection permissions, StorageEntry entry)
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
        foreach (UploadRule current in permissions.GetEnabledRulesFor(((GoogleFolder)entry).Settings))
        {
            switch (current.PathFilter.Kind)
            {
                case SortOrder.None:
                    result.Add(current);
                    break;
                case SortOrder.NameAscending:
                    if (current.PathFilter.Paths.Contains(bucket.Name))
                    {
                        result.Add(current);
                    }
                    break;
                case SortOrder.NameDescending:
                    if (!current.PathFilter.Paths.Contains(bucket.Name))
                    {
                        result.Add(current);
                    }
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// For a StorageFile, returns an AclContext pairing the ACL clone with the file's headers. Any
    /// exception is logged and turned into null.
    /// </summary>
    protected override object CloneAcl(EntryState entry)
    {
        try
        {
            if ((entry as StorageFile) != null)
            {
                return new AclContext(FakeCloudClientACL.Clone(entry.Acl), ((StorageFile)entry).Headers);
            }
            return base.CloneAcl(entry);
        }
        catch (Exception ex)
        {
            Logger.Warn(Strings.StringTable.DecodedText2(), ex);
        }
        return null;
    }

    /// <summary>
    /// Only a GoogleFolder whose Name equals StringTable.DecodedText1() is refused.
    /// </summary>
    protected override bool CanWriteTo(StorageEntry entry)
    {
        if ((entry as GoogleFolder) != null && ((StorageEntry)entry).Name == Strings.StringTable.DecodedText1())
        {
            return false;
        }
        return true;
    }
}
