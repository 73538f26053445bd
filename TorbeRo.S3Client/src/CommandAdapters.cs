using System;
using System.Collections.Generic;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;

// The command classes of this part call 005's CommandBase under this part's own forms
// (GetTargetItem(), GetParentItem(), GetArgument(), Item, Data, GetCommandType() ...). These bases
// give them those forms: S3CommandBase over CommandBase itself, the others over the 005 command
// each S3 command extends (CopyCommand, SyncCopyCommand, UploadCommand, MoveCommand,
// SaveAclCommand, ChunkUploadCommand).

/// <summary>A command of this part made directly on 005's CommandBase.</summary>
public abstract class S3CommandBase : CommandBase
{
    protected S3CommandBase() { }
    protected S3CommandBase(CloudNode item, StorageFolder parent) : base(item, parent) { }
    protected S3CommandBase(object tag) : base(tag) { }

    // The call forms of this part's commands, over 005's CommandBase members.
    protected CloudNode Item { get { return Settings; } }
    protected CloudNode targetItem { get { return Settings; } }
    protected object Data { get { return Tag; } set { SetTag(value); } }
    protected object commandParams { get { return arguments; } set { arguments = value; } }
    protected OperationParams Params { get { return Status; } set { SetStatus(value); } }
    public CloudNode GetTargetItem() { return Settings; }
    public IParentItem GetParentItem() { return Policy as IParentItem; }
    public object GetArgument() { return Tag; }
    public OperationParams GetParams() { return Status; }
    protected void SetParams(OperationParams parameters) { SetStatus(parameters); }
    public Exception GetError() { return LastError; }
    protected void SetResult(object result) { SetTag2(result); }
    public HeaderSet GetHeaders() { return Headers; }
    public CopySettings GetTransferOptions() { return Status as CopySettings; }
    /// <summary>Prepares the command before it is queued; the command itself by default.</summary>
    public virtual ICloudObject Prepare() { return this; }
    public virtual bool IsTransactional() { return false; }

    /// <summary>The command's kind: subclasses override the method or the property form.</summary>
    public virtual CommandType GetCommandType() { return CommandType; }
    public virtual CommandType CommandType { get { return GetCommandType(); } }
    public override CommandType CommandKind() { return GetCommandType(); }
    public virtual long GetDataSize() { return base.TotalBytes(); }
    public override long TotalBytes() { return GetDataSize(); }
    public virtual string GetDescription() { return base.Description(); }
    public override string Description() { return GetDescription(); }
}

/// <summary>The copy (transfer) the S3 copy command extends (005's CopyCommand).</summary>
public abstract class TransferCommandBase : CopyCommand
{
    protected TransferCommandBase(CloudNode item, StorageFolder parent, OperationParams parameters) : base(item, parent, parameters) { }

    // The call forms of this part's commands, over 005's CommandBase members.
    protected CloudNode Item { get { return Settings; } }
    protected CloudNode targetItem { get { return Settings; } }
    protected object Data { get { return Tag; } set { SetTag(value); } }
    protected object commandParams { get { return arguments; } set { arguments = value; } }
    protected OperationParams Params { get { return Status; } }
    public CloudNode GetTargetItem() { return Settings; }
    public IParentItem GetParentItem() { return Policy as IParentItem; }
    public object GetArgument() { return Tag; }
    public OperationParams GetParams() { return Status; }
    protected void SetParams(OperationParams parameters) { SetStatus(parameters); }
    public Exception GetError() { return LastError; }
    protected void SetResult(object result) { SetTag2(result); }
    public HeaderSet GetHeaders() { return Headers; }
    public CopySettings GetTransferOptions() { return Status as CopySettings; }
    /// <summary>Prepares the command before it is queued; the command itself by default.</summary>
    public virtual ICloudObject Prepare() { return this; }
    public virtual bool IsTransactional() { return false; }
}

/// <summary>The sync copy the S3 sync command extends (005's SyncCopyCommand).</summary>
public abstract class SyncCommandBase : SyncCopyCommand
{
    protected SyncCommandBase(CloudNode item, StorageFolder parent, OperationParams parameters) : base(item, parent, parameters) { }

    /// <summary>Copies a folder with its items (005's sync copy of the item).</summary>
    protected void ProcessFolder() { base.Execute(); }

    // The call forms of this part's commands, over 005's CommandBase members.
    protected CloudNode Item { get { return Settings; } }
    protected CloudNode targetItem { get { return Settings; } }
    protected object Data { get { return Tag; } set { SetTag(value); } }
    protected object commandParams { get { return arguments; } set { arguments = value; } }
    protected OperationParams Params { get { return Status; } }
    public CloudNode GetTargetItem() { return Settings; }
    public IParentItem GetParentItem() { return Policy as IParentItem; }
    public object GetArgument() { return Tag; }
    public OperationParams GetParams() { return Status; }
    protected void SetParams(OperationParams parameters) { SetStatus(parameters); }
    public Exception GetError() { return LastError; }
    protected void SetResult(object result) { SetTag2(result); }
    public HeaderSet GetHeaders() { return Headers; }
    public CopySettings GetTransferOptions() { return Status as CopySettings; }
    /// <summary>Prepares the command before it is queued; the command itself by default.</summary>
    public virtual ICloudObject Prepare() { return this; }
    public virtual bool IsTransactional() { return false; }
}

/// <summary>A source item that belongs to a chunk group being uploaded into its group.</summary>
public interface GroupMemberItem
{
}

/// <summary>The upload the S3 upload command (with its ACL) extends (005's UploadCommand).</summary>
public abstract class AclCommandBase : UploadCommand
{
    protected AclCommandBase(CloudNode item, StorageFolder parent, OperationParams parameters) : base(item, parent, parameters) { }

    // The call forms of this part's commands, over 005's CommandBase members.
    protected CloudNode Item { get { return Settings; } }
    protected CloudNode targetItem { get { return Settings; } }
    protected object Data { get { return Tag; } set { SetTag(value); } }
    protected object commandParams { get { return arguments; } set { arguments = value; } }
    protected OperationParams Params { get { return Status; } }
    public CloudNode GetTargetItem() { return Settings; }
    public IParentItem GetParentItem() { return Policy as IParentItem; }
    public object GetArgument() { return Tag; }
    public OperationParams GetParams() { return Status; }
    protected void SetParams(OperationParams parameters) { SetStatus(parameters); }
    public Exception GetError() { return LastError; }
    protected void SetResult(object result) { SetTag2(result); }
    public HeaderSet GetHeaders() { return Headers; }
    public CopySettings GetTransferOptions() { return Status as CopySettings; }
    /// <summary>Prepares the command before it is queued; the command itself by default.</summary>
    public virtual ICloudObject Prepare() { return this; }
    public virtual bool IsTransactional() { return false; }
}

/// <summary>The move the S3 move commands extend (005's MoveCommand).</summary>
public abstract class CopyCommandBase : MoveCommand
{
    protected CopyCommandBase(CloudNode item, StorageFolder parent, OperationParams parameters) : base(item, parent, parameters) { }

    // The call forms of this part's commands, over 005's CommandBase members.
    protected CloudNode Item { get { return Settings; } }
    protected CloudNode targetItem { get { return Settings; } }
    protected object Data { get { return Tag; } set { SetTag(value); } }
    protected object commandParams { get { return arguments; } set { arguments = value; } }
    protected OperationParams Params { get { return Status; } }
    public CloudNode GetTargetItem() { return Settings; }
    public IParentItem GetParentItem() { return Policy as IParentItem; }
    public object GetArgument() { return Tag; }
    public OperationParams GetParams() { return Status; }
    protected void SetParams(OperationParams parameters) { SetStatus(parameters); }
    public Exception GetError() { return LastError; }
    protected void SetResult(object result) { SetTag2(result); }
    public HeaderSet GetHeaders() { return Headers; }
    public CopySettings GetTransferOptions() { return Status as CopySettings; }
    /// <summary>Prepares the command before it is queued; the command itself by default.</summary>
    public virtual ICloudObject Prepare() { return this; }
    public virtual bool IsTransactional() { return false; }
}

/// <summary>
/// The restore (download) the S3 restore command extends: the target is written into the parent
/// folder, as 005's RestoreCommand does (this part's RestoreCommand is the archive restore).
/// </summary>
public abstract class ConditionalCommandBase : S3CommandBase
{
    protected ConditionalCommandBase(CloudNode item, StorageFolder parent, OperationParams parameters) : base(item, parent)
    {
        SetStatus(parameters ?? parent.GetItemState().CreateDefaultArgs());
    }

    protected override void Execute()
    {
        location.OpenWithOptions(target, this);
    }

    public override bool IsReadOnly()
    {
        return true;
    }

    public override CommandType GetCommandType()
    {
        return TorbeRo.Client.Command.CommandType.Restore;
    }
}

/// <summary>Sets an item's ACL (005's SaveAclCommand); the ACL is the command's data.</summary>
public class PermissionTask : SaveAclCommand
{
    public PermissionTask(CloudNode item, StorageFolder parent) : base(item, parent) { }
    public PermissionTask(object parameters) : base(parameters) { }

    /// <summary>The event the ACL copy waits for (005's SetWaitEvent).</summary>
    public void SetMainDoneEvent(System.Threading.ManualResetEvent value) { SetWaitEvent(value); }

    /// <summary>The event set when the ACL copy is done (005's SetCompletionEvent).</summary>
    public void SetSubTaskDoneEvent(System.Threading.ManualResetEvent value) { SetCompletionEvent(value); }

    // The call forms of this part's commands, over 005's CommandBase members.
    protected CloudNode Item { get { return Settings; } }
    protected CloudNode targetItem { get { return Settings; } }
    protected object Data { get { return Tag; } set { SetTag(value); } }
    protected object commandParams { get { return arguments; } set { arguments = value; } }
    protected OperationParams Params { get { return Status; } }
    public CloudNode GetTargetItem() { return Settings; }
    public IParentItem GetParentItem() { return Policy as IParentItem; }
    public object GetArgument() { return Tag; }
    public OperationParams GetParams() { return Status; }
    protected void SetParams(OperationParams parameters) { SetStatus(parameters); }
    public Exception GetError() { return LastError; }
    protected void SetResult(object result) { SetTag2(result); }
    public HeaderSet GetHeaders() { return Headers; }
    public CopySettings GetTransferOptions() { return Status as CopySettings; }
    /// <summary>Prepares the command before it is queued; the command itself by default.</summary>
    public virtual ICloudObject Prepare() { return this; }
    public virtual bool IsTransactional() { return false; }
}

/// <summary>
/// A chunked upload: the file is cut into parts that an IChunkUpload sends; the options (the parts
/// already sent) travel as the command's data.
/// </summary>
public abstract class UploadCommandBase : S3CommandBase
{
    protected UploadCommandBase(CloudNode item, StorageFolder parent, EncryptionOptions options) : base(item, parent)
    {
        SetTag(options);
    }

    public EncryptionOptions GetEncryptionOptions() { return Tag as EncryptionOptions; }

    /// <summary>The folder the object is uploaded into.</summary>
    protected IParentItem GetItem() { return Policy as IParentItem; }

    /// <summary>The uploader the parts are written with.</summary>
    protected abstract IChunkUpload CreateChunkUpload();
}

/// <summary>
/// What a chunked upload resumes from: the indexes of the parts already uploaded, and whether the
/// upload may be resumed.
/// </summary>
public class EncryptionOptions : OperationParams
{
    private uint[] completedParts = new uint[0];
    private bool resumable;

    public uint[] GetCompletedParts() { return completedParts; }
    public void SetCompletedParts(uint[] parts) { completedParts = parts ?? new uint[0]; }
    public bool IsResumable() { return resumable; }
    public void SetResumable(bool value) { resumable = value; }
}
