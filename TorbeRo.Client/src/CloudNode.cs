/*
 * Base type for a stored item, file or folder, that holds its path, parent link, modified time,
 * lazily loaded ACL, metadata, settings and kind. Subclasses supply open, transfer, delete,
 * remove, listing and ACL loading, and the public helpers such as Open, Transfer, Delete and
 * Remove2 forward to those abstract methods with null names or options. A static event shared by
 * every node lets subscribers answer overwrite questions: ResolveOverwrite raises it and writes
 * the reply back into the handler. ShouldSkipExisting combines the global overwrite option, the
 * target's exist state and that reply to decide whether a copy skips an existing item.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue.SaveObjects;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using OverwriteAction = TorbeRo.Base.Options.OverwriteAction;

public abstract class CloudNode
{
    /// <summary>
    /// Shared by all instances; with no subscriber, ResolveOverwrite raises nothing and only the
    /// fixed answer taken from the global option can be written.
    /// </summary>
    private static event ResultEventHandler _responseRequested;

    private Settings _settings;
    public DateTime modifiedTime;
    protected string path;
    public CloudNode parent;
    protected CloudClientACL acl;
    private ObjectType _kind;
    /// <summary>
    /// volatile covers only the dictionary reference, so a reassigned dictionary is seen by other
    /// threads, but its entries get no such treatment.
    /// </summary>
    protected volatile Dictionary<string, string> metadata;
    /// <summary>
    /// Guards the lazy load in the Acl getter so concurrent first readers trigger LoadAcl once
    /// while acl stays set.
    /// </summary>
    private object _aclLock = new object();

    /// <summary>
    /// Expected to assign acl; the Acl getter calls it only while acl is null and returns whatever
    /// it left there, so a load that leaves null is retried on the next read.
    /// </summary>
    protected abstract void LoadAcl();

    public abstract CommandExecutor GetItemState();

    public abstract bool IsDirectory { get; }

    public abstract string Name { get; }

    public abstract string Key { get; }

    public abstract CloudNode OpenWith(StorageFolder folder, string name, ResumableRangeTracker options);

    public abstract void TransferWith(StorageFolder folder, string name, ResumableRangeTracker options);

    public abstract void DeleteWith(string name, ResumableRangeTracker options);

    public abstract void RemoveWith(ResumableRangeTracker options);

    public abstract StorageProviderBase GetChildren();

    public static void Subscribe(ResultEventHandler handler)
    {
        _responseRequested += handler;
    }

    public static void Unsubscribe(ResultEventHandler handler)
    {
        _responseRequested -= handler;
    }

    /// <summary>
    /// Default and prompt handlers are passed to subscribers under a lock and take back the reply.
    /// Any other handler gets AllYes under a global ForceOverwrite, AllNo under any other option
    /// except AskEveryTime, and under AskEveryTime asks subscribers unless it already holds AllYes
    /// or AllNo.
    /// </summary>
    public static void ResolveOverwrite(ICloudObject command, UserResponseHandler handler)
    {
        if (handler is DefaultResponseHandler)
        {
            if (_responseRequested != null)
            {
                var defaultHandler = (DefaultResponseHandler)handler;
                // Locking on the handler serializes questions from parallel transfers that share
                // it, so one reply is stored before the next question is raised.
                lock (handler)
                {
                    var args = new UserResponseEventArgs2(handler.Response());
                    _responseRequested(command, args);
                    defaultHandler.Response(args.Response);
                }
            }
        }
        else if (handler is PromptResponseHandler)
        {
            if (_responseRequested != null)
            {
                var promptHandler = (PromptResponseHandler)handler;
                lock (handler)
                {
                    // For prompt handlers the reply comes back through args.Message and is handed
                    // to Prompt rather than Response.
                    var args = new MessageEventArgs2(promptHandler.Response());
                    _responseRequested(command, args);
                    promptHandler.Prompt(args.Message);
                }
            }
        }
        else
        {
            if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.OverwriteAction != OverwriteAction.AskEveryTime)
            {
                handler.Response(OverwriteAction.ForceOverwrite == ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.OverwriteAction
                    ? UserResponse.AllYes
                    : UserResponse.AllNo);
                return;
            }

            if (_responseRequested != null)
            {
                lock (handler)
                {
                    // An earlier AllYes or AllNo answers for every remaining item, so no new
                    // question is raised.
                    if (UserResponse.AllYes == handler.Response() || UserResponse.AllNo == handler.Response())
                        return;

                    var args = new UserResponseEventArgs(handler.Response());
                    _responseRequested(command, args);
                    handler.Response(args.Response);
                }
            }
        }
    }

    /// <summary>
    /// skip ends true only for an existing target when the global option is not ForceOverwrite and
    /// the command kind is outside Load, Upload, SyncCopy and Restore, either because the option is
    /// ForceSkip or because the strategy's answer is No or AllNo; a null command never skips.
    /// </summary>
    public static void ShouldSkipExisting(CommandBase command, StorageFolder folder, IOFile file, ResumableRangeTracker options, out bool skip)
    {
        bool notApplicable;
        if (command != null)
        {
            // Base64Helper.IsOneOf checks the command kind against these four; those kinds bypass
            // the existing-item check entirely.
            notApplicable = Base64Helper.IsOneOf(command.CommandKind(), new object[]
            {
                CommandType.Load,
                CommandType.Upload,
                CommandType.SyncCopy,
                CommandType.Restore
            });
        }
        else
        {
            notApplicable = true;
        }

        if (OverwriteAction.ForceOverwrite != ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.OverwriteAction && !notApplicable)
        {
            // Falls back to the folder's default copy arguments when the command status is not a
            // CopySettings.
            CopySettings settings = command.Status as CopySettings ?? folder.GetItemState().CreateDefaultArgs();
            // An unknown state is taken from the file itself: a directory counts as existing and a
            // file as not existing, so an unchecked file is never skipped here.
            if (settings.ExistState() == ExistState.Unknown)
                settings.ExistState(file.IsDirectory ? ExistState.Exists : ExistState.NotExists);

            if (settings.ExistState() == ExistState.Exists)
            {
                if (OverwriteAction.ForceSkip == ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.OverwriteAction)
                {
                    skip = true;
                    return;
                }

                if (command.GetStrategy() != null)
                {
                    // The question is asked only when options report neither Run nor Reset;
                    // otherwise the strategy's stored answer is used as is, so a stored AllNo from
                    // an earlier item skips this one without asking.
                    if (!options.Run() && !options.Reset())
                        ResolveOverwrite(command, command.GetStrategy());

                    if (UserResponse.No == command.GetStrategy().Response() || UserResponse.AllNo == command.GetStrategy().Response())
                    {
                        skip = true;
                        return;
                    }
                }
            }
        }

        skip = false;
    }

    public virtual string FullPath
    {
        // Built recursively up the parent chain, so a node whose Parent is null must override
        // this.
        get { return Base64Helper.CombinePath(Parent.FullPath, Path); }
    }

    public virtual string[] SplitPath()
    {
        // Accepts both separator styles; a leading or doubled separator yields empty entries.
        return FullPath.Split(new[] { '/', '\\' });
    }

    public virtual IOBaseSaveObject CreateSaveObject()
    {
        return null;
    }

    public void Remove2()
    {
        RemoveWith(null);
    }

    /// <summary>
    /// Loads on first read under _aclLock and returns the cached object on later reads until
    /// ResetAcl clears it.
    /// </summary>
    public CloudClientACL Acl
    {
        get
        {
            lock (_aclLock)
            {
                if (acl == null)
                    LoadAcl();
            }
            return acl;
        }
    }

    /// <summary>
    /// Clears the cache without taking _aclLock; the next Acl read loads it again.
    /// </summary>
    public void ResetAcl()
    {
        acl = null;
    }

    public virtual string Path
    {
        get { return path; }
    }

    public virtual DateTime ModifiedTime
    {
        get { return modifiedTime; }
    }

    /// <summary>
    /// The base ignores force and only removes the node through RemoveWith with the given options.
    /// </summary>
    public virtual void Refresh(bool force, ResumableRangeTracker options)
    {
        RemoveWith(options);
    }

    public CloudNode Open(StorageFolder folder)
    {
        return OpenWith(folder, null, null);
    }

    public CloudNode OpenWithOptions(StorageFolder folder, ResumableRangeTracker options)
    {
        return OpenWith(folder, null, options);
    }

    public void Transfer(StorageFolder folder)
    {
        TransferWith(folder, null, null);
    }

    public void Delete(string name)
    {
        DeleteWith(name, null);
    }

    public virtual Settings Settings
    {
        get { return _settings; }
        set { _settings = value; }
    }

    /// <summary>
    /// The Settings setter, SetSettings and ApplySettings all write the same field.
    /// </summary>
    public virtual void SetSettings(Settings settings)
    {
        _settings = settings;
    }

    protected void ApplySettings(Settings settings)
    {
        _settings = settings;
    }

    public virtual bool IsEnabled
    {
        get { return true; }
    }

    public ObjectType Kind
    {
        get { return _kind; }
    }

    /// <summary>
    /// AssignKind and SetKind write the same field; only their visibility differs.
    /// </summary>
    protected void AssignKind(ObjectType kind)
    {
        _kind = kind;
    }

    public void SetKind(ObjectType kind)
    {
        _kind = kind;
    }

    public virtual CloudNode Parent
    {
        get { return parent; }
    }

    public virtual Dictionary<string, string> Metadata
    {
        get { return metadata; }
    }

    protected CloudNode()
    {
    }
}
