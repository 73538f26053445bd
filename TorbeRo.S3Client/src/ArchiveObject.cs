using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;

/// <summary>
/// The S3 client's file: an IOFile under the names the file classes of this part use. 005's
/// abstract node members are answered by the operations a file class writes here (Name by GetName,
/// Key by GetKey, RemoveWith by Delete, DeleteWith by Rename, OpenStream by OpenReadStream, OpenWith
/// by CopyTo ...), and the node's state is reached under the names the file classes read
/// (accessControl, propertyCache, fileSize, name, modifiedDate, parentItem).
/// </summary>
public abstract class ArchiveObject : IOFile, IUploader
{
    protected ArchiveObject(Settings settings, IParentItem parentFolder, long fileLength, DateTime dateOfCreation)
        : base(settings, parentFolder, fileLength, dateOfCreation)
    {
    }

    protected CloudClientACL accessControl
    {
        get { return acl; }
        set { acl = value; }
    }

    protected Dictionary<string, string> propertyCache
    {
        get { return metadata; }
        set { metadata = value; }
    }

    protected long fileSize
    {
        get { return knownSize; }
        set { knownSize = value; }
    }

    protected string name
    {
        get { return FileName; }
        set { FileName = value; }
    }

    protected DateTime modifiedDate
    {
        get { return modifiedTime; }
        set { modifiedTime = value; }
    }

    protected CloudNode parentItem
    {
        get { return parent; }
        set { parent = value; }
    }

    public long GetLength()
    {
        return GetSize();
    }

    public long GetStoredLength()
    {
        return GetBaseSize();
    }

    public Settings GetSettings()
    {
        return Settings;
    }

    public CloudNode GetParent()
    {
        return Parent;
    }

    public string GetShortName()
    {
        return FileName;
    }

    public ObjectType GetObjectType()
    {
        return Kind;
    }

    public CloudClientACL GetAcl()
    {
        return Acl;
    }

    /// <summary>Moves this file into the folder under the new name.</summary>
    protected void MoveTo(IParentItem folder, string newName, CancelToken token)
    {
        TransferWith(folder, newName, token as ResumableRangeTracker);
    }

    protected void AddStandardHeaders(ref CaseInsensitiveDictionary headers, bool trackChanges)
    {
        ApplyEncryptionHeaders(ref headers, trackChanges);
    }

    protected void RemoveHeaders(CaseInsensitiveDictionary headers, CommandObserver link)
    {
        PreserveHeaders(headers, link);
    }

    /// <summary>Adds the given headers to the upload's headers (005's PreserveHeaders).</summary>
    protected void AddHeaders(CaseInsensitiveDictionary headers, CommandObserver link)
    {
        PreserveHeaders(headers, link);
    }

    /// <summary>
    /// Raises the file's progress (005's IOFile event): a copy into this file hands it to its
    /// command, so a multipart upload's id reaches the resumable transfer that runs it.
    /// </summary>
    protected void ReportProgress(MessageEventArgs e)
    {
        RaiseProgress(e);
    }

    // 005's writers (IUploader) upload through the file's own upload.
    void IUploader.Upload(Stream stream, long length, ResumableRangeTracker tracker, CommandObserver observer)
    {
        UploadFrom(stream, length, tracker, observer);
    }

    IHeaderCollection IUploader.UploadOptions()
    {
        return GetTextProvider();
    }

    /// <summary>Writes the stream as the file's content; files that can be written override it.</summary>
    protected virtual void UploadFrom(Stream stream, long length, CancelToken token, CommandObserver observer)
    {
        throw new NotSupportedException();
    }

    /// <summary>The file's content from the start (OpenReadStream without a token).</summary>
    public Stream OpenRead()
    {
        return OpenReadStream((CancelToken)null);
    }

    /// <summary>The modification time written into the custom date header.</summary>
    public DateTime GetHeaderValue()
    {
        return GetModifiedDate();
    }

    /// <summary>Makes the item stand for one version of the object (files with versions override it).</summary>
    public virtual void SetVersion(string versionId)
    {
    }

    protected void ApplyDefaultHeaders(CommandObserver link)
    {
        RemoveSystemHeaders(link);
    }

    /// <summary>Copies through the storage (download and upload), the generic copy of any file.</summary>
    public virtual CloudNode CopyTo(IParentItem destFolder, string newName, CancelToken token)
    {
        return base.OpenWith(destFolder, newName, token as ResumableRangeTracker);
    }

    public virtual DateTime GetModifiedDate()
    {
        return base.GetModifiedTime();
    }

    public abstract string GetName();
    public abstract string GetKey();
    public abstract string GetETag();
    public abstract string GetFullPath();
    public abstract bool IsFolder();
    public abstract bool CheckExists();
    public abstract bool CanHaveChildren();
    public abstract void ResetState();
    public abstract DateTime GetCustomModifyDate();
    public abstract ITextProvider GetTextProvider();
    public abstract Dictionary<string, string> GetProperties();
    public abstract Stream OpenReadStream(CancelToken state);
    public abstract Stream OpenDecodedStream(CancelToken state);
    public abstract void Delete(CancelToken token);
    public abstract void Rename(string newName, CancelToken token);
    public abstract StorageProviderBase GetAccount();
    public abstract CommandExecutor GetCopyWorker();

    public override string Name { get { return GetName(); } }
    public override string Key { get { return GetKey(); } }
    public override bool IsDirectory { get { return IsFolder(); } }
    public override string FullPath { get { return GetFullPath(); } }
    public override Dictionary<string, string> Metadata { get { return GetProperties(); } }
    public override string GetEtag() { return GetETag(); }
    public override DateTime GetModifiedTime() { return GetModifiedDate(); }
    public override DateTime GetLastWriteTime() { return GetCustomModifyDate(); }
    public override IHeaderCollection GetHeaderMap() { return GetTextProvider(); }
    public override Stream OpenStream(CancelToken token) { return OpenReadStream(token); }
    public override Stream OpenStreamWithProgress(CancelToken token) { return OpenDecodedStream(token); }
    public override void RemoveWith(ResumableRangeTracker token) { Delete(token); }
    public override void DeleteWith(string newName, ResumableRangeTracker token) { Rename(newName, token); }
    public override StorageProviderBase GetChildren() { return GetAccount(); }
    public override CommandExecutor GetItemState() { return GetCopyWorker(); }

    public override CloudNode OpenWith(StorageFolder dest, string newName, ResumableRangeTracker token)
    {
        IParentItem folder = dest as IParentItem;
        return folder != null ? CopyTo(folder, newName, token) : base.OpenWith(dest, newName, token);
    }
}

/// <summary>
/// The header names a kind of file keeps its stored state in, by position: content type, content
/// encoding, cache control, entity tag and last modified, in IHeaderCollection's order.
/// </summary>
public abstract class ITextProvider : IHeaderCollection
{
    public abstract string FirstLabel { get; }
    public abstract string SecondLabel { get; }
    public abstract string ThirdLabel { get; }
    public abstract string FourthLabel { get; }
    public abstract string FifthLabel { get; }

    public string ContentType() { return FirstLabel; }
    public string ContentEncoding() { return SecondLabel; }
    public string CacheControl() { return ThirdLabel; }
    public string ETag() { return FourthLabel; }
    public string LastModified() { return FifthLabel; }

    public bool Contains(string name)
    {
        return name == FirstLabel || name == SecondLabel || name == ThirdLabel || name == FourthLabel || name == FifthLabel;
    }
}
