/*
 * CloudFolder represents an S3 bucket, a key prefix inside a bucket, or the virtual root above all
 * buckets (null bucket), and it keeps its children in the Entries dictionary. Listing callbacks
 * turn each page of prefixes and objects into CloudFolder, S3FileItem and ObjectGroupItem entries,
 * and then raise OnItemsChanged: MergeListing handles delimited listings and MergeListingFlat
 * walks full keys. When chunk transparency is on, chunk objects are gathered under ObjectGroupItem
 * entries. ListIncremental pages the bucket itself and pushes each page to a consumer. While a
 * listing runs, the busy flag makes Invalidate and Refresh only set NeedsRefresh, and the listing
 * then drops its result. Entries and _versions are guarded by lock(this), while metadata flags and
 * Props have their own lock objects.
 */
using UrlShortener = TorbeRo.ShortUrl.Api.ShortUrlHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using App.Strings;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Properties;
using TorbeRo.S3Client.S3;

/// <summary> S3 folder</summary>
public partial class CloudFolder : IParentItem, IStorageItem, IWebItem, IMetadataStorage
{
  /// <summary>
  /// FolderCount, FileCount and TotalSize are added to on every merged page, and ResetState does
  /// not clear them; only GetFolderSummary sets them back to zero before recounting.
  /// </summary>
  protected int FolderCount;
  protected int FileCount;
  protected long TotalSize;
  /// <summary>
  /// A null BucketName marks the virtual root: the constructor sets ObjectType.VirtualRoot, and the
  /// create methods then make buckets instead of placeholder objects.
  /// </summary>
  protected string BucketName;
  /// <summary>
  /// Prefix is the folder's key prefix inside the bucket, and it is null or empty for a bucket or
  /// the root; listing, metadata, delete and URL calls all pass it as the key.
  /// </summary>
  protected string Prefix;
  /// <summary>
  /// _objectKey is fixed in the constructor from the trimmed prefix (empty when the prefix is null)
  /// and is what ObjectKey returns.
  /// </summary>
  private readonly string _objectKey;
  /// <summary>
  /// _rootPath is the display name: the last prefix segment, the bucket name, or Resources.strRoot
  /// for the root. MergeListing and MergeListingFlat also match existing child folders by this
  /// value.
  /// </summary>
  private string _rootPath;
  /// <summary>
  /// _hasChildren is a tri-state cache filled by HasChildren and reset to null by ResetState.
  /// </summary>
  private bool? _hasChildren;
  [Obsolete]
  protected string LegacyPath;
  /// <summary>
  /// listed is true once the folder's own key was seen in a listing or confirmed by CheckExists's
  /// metadata request.
  /// </summary>
  protected bool listed;
  /// <summary>
  /// NeedsRefresh is set by Invalidate or Refresh when they run during a listing. MergeListing and
  /// GetItemsCore check it to discard the listed result.
  /// </summary>
  protected bool NeedsRefresh;
  private string _etag;
  /// <summary>
  /// _transferMode starts as Upload, which IsSearchEnabled treats as "not yet queried". After the
  /// first query it holds None or Download.
  /// </summary>
  private RequestPayerMode _transferMode;
  /// <summary>
  /// _rootBucket is a BucketItem built by GetPermission when no ancestor is a BucketItem, and it is
  /// kept so later calls return the same instance.
  /// </summary>
  private BucketItem _rootBucket;
  private bool _isExternal;
  /// <summary>
  /// _innerACL is the ACL a virtual folder copies from its nearest ancestor in GetACL. ResetState
  /// clears it when clearAcl is true.
  /// </summary>
  private CloudClientACL _innerACL;
  /// <summary>
  /// _InnerMetadataStored holds named boolean flags (for example the listed marker read by
  /// CheckExists). It is read and written only under _innerMetadataLockObj.
  /// </summary>
  private Dictionary<string, bool> _InnerMetadataStored;
  private bool _isPublic;
  internal bool FlatListing;
  /// <summary>
  /// _versionId is passed to metadata and delete calls so they target one object version;
  /// ListChildren sets it on the folders it builds.
  /// </summary>
  private string _versionId;
  /// <summary>
  /// _index is the 1-based position given by SetChildren, returned by Size.
  /// </summary>
  private int _index;
  /// <summary>
  /// _versions caches the child list from a version listing or SetChildren; null means nothing has
  /// been loaded.
  /// </summary>
  private List<CloudNode> _versions;
  /// <summary>
  /// When _keysRelativeToPrefix is set, entry names are the whole key minus Prefix and
  /// MergeListingFlat does not descend into subfolders.
  /// </summary>
  private bool _keysRelativeToPrefix;
  /// <summary>
  /// _itemChanged holds the handlers added through Parent and removed through Owner;
  /// OnVersionsListed raises it.
  /// </summary>
  private event ItemChangedHandler _itemChanged;
  /// <summary>
  /// _entries holds the children keyed by entry name. Null means not listed yet, which is different
  /// from empty (listed, no children).
  /// </summary>
  private Dictionary<string, CloudNode> _entries;
  private S3Storage _storage;
  /// <summary>
  /// _busy is a plain flag with no lock. SetBusy changes it, and FindOrCreateFolder polls it.
  /// </summary>
  private bool _busy;
  private object _propsLockObj = new object();
  /// <summary>
  /// _cloudFrontUnavailable is null until known. It becomes true when CloudFront reports the
  /// account is not signed up, and later CloudFront listings then skip the request.
  /// </summary>
  private bool? _cloudFrontUnavailable;
  private object _innerMetadataLockObj = new object();
  /// <summary>
  /// ChildFolders maps a group name to its ObjectGroupItem across pages, so chunks of one file that
  /// arrive on different pages join the same group.
  /// </summary>
  protected Dictionary<string, ObjectGroupItem> ChildFolders = new Dictionary<string, ObjectGroupItem>();
  /// <summary>
  /// RemovedFolders collects incomplete groups that MergeListingFlat hid, so they can be put back
  /// once a final page shows them complete.
  /// </summary>
  protected List<ObjectGroupItem> RemovedFolders = new List<ObjectGroupItem>();

  /// <summary>
  /// Entries is only a wrapper around _entries. Callers rely on it being null until a listing or
  /// EnsureEntries creates it.
  /// </summary>
  private Dictionary<string, CloudNode> Entries
  {
    get
    {
      return _entries;
    }
    set
    {
      _entries = value;
    }
  }

  /// <summary>
  /// IsMissing first calls ListCloudFrontDistributions, which may set _cloudFrontUnavailable to
  /// true. It returns false while the flag is unknown, otherwise the inverse of the flag.
  /// </summary>
  public bool IsMissing
  {
    get
    {
      ListCloudFrontDistributions();
      if (!_cloudFrontUnavailable.HasValue)
        return false;
      return !_cloudFrontUnavailable.Value;
    }
  }

  /// <summary>
  /// Clearing the flag to null lets the next CloudFront listing try the request again.
  /// </summary>
  private void ClearCloudFrontFlag()
  {
    _cloudFrontUnavailable = null;
  }

  public void ResetCloudFrontFlag()
  {
    ClearCloudFrontFlag();
  }

  /// <summary>
  /// The cast throws InvalidCastException if _acl holds an ACL type other than ObjectAcl; Props
  /// reaches this only after checking that base.Acl is not null.
  /// </summary>
  private ObjectAcl OwnAcl
  {
    get
    {
      return (ObjectAcl)_acl;
    }
  }

  /// <summary>
  /// Set cached variable
  /// </summary>
  private void MetadataSet(string key, bool flag)
  {
    // This lock is shared with MetadataGet and MetadataClean, so creating, writing and clearing
    // the dictionary never interleave.
    lock (_innerMetadataLockObj)
    {
      if (_InnerMetadataStored == null)
      {
        _InnerMetadataStored = new Dictionary<string, bool>();
        // Add cannot collide here because the dictionary was just created empty.
        _InnerMetadataStored.Add(key, flag);
      }
      else {
        // The indexer overwrites an existing flag instead of throwing on a duplicate key.
        _InnerMetadataStored[key] = flag;
      }
    }
  }

  /// <summary>
  /// Get cached variable
  /// </summary>
  private bool MetadataGet(string key)
  {
    bool result = false;
    lock (_innerMetadataLockObj)
    {
      // A missing dictionary is created and seeded with the key as false, so a flag that was never
      // set reads the same as one set to false.
      if (_InnerMetadataStored == null)
      {
        _InnerMetadataStored = new Dictionary<string, bool>();
        _InnerMetadataStored.Add(key, false);
        result = false;
      }
      else if (_InnerMetadataStored.ContainsKey(key))
      {
        result = _InnerMetadataStored[key];
      }
      else
      {
        result = false;
      }
    }
    return result;
  }

  /// <summary>
  /// Clear cached variables
  /// </summary>
  private void MetadataClean()
  {
    lock (_innerMetadataLockObj)
    {
      // MetadataClean leaves an empty dictionary, never null, so later reads skip the
      // create-and-seed path.
      if (_InnerMetadataStored == null)
      {
        _InnerMetadataStored = new Dictionary<string, bool>();
      }
      else {
        _InnerMetadataStored.Clear();
      }
    }
  }

  internal string GetBucketName()
  {
    return BucketName;
  }

  internal void SetBucketName(string bucketName)
  {
    BucketName = bucketName;
  }

  internal BucketItem GetRoot()
  {
    // GetPermission returns either an ancestor BucketItem or the cached _rootBucket, and the
    // as-cast returns null for anything else.
    return GetPermission() as BucketItem;
  }

  public S3Storage GetSession()
  {
    return _storage;
  }

  private void SetSession(S3Storage storage)
  {
    _storage = storage;
  }

  internal StorageClient GetS3Client()
  {
    // The root never asks for an external client. Any other item asks its bucket's flag, and
    // GetExternal throws if that bucket item is not of Bucket or ExternalBucket type.
    return S3ClientFactory.CreateClient(GetSession(), ObjectType != ObjectType.VirtualRoot && GetPermission().GetExternal());
  }

  private string FormatLines(Dictionary<string, CloudNode> entries)
  {
    StringBuilder builder = new StringBuilder();
    // A null dictionary yields an empty string, so error reporting still works when Entries was
    // never created.
    if (entries == null)
      return string.Empty;
    foreach (string key in entries.Keys)
    {
      builder.Append(key);
      builder.AppendLine();
    }
    return builder.ToString();
  }

  /// <summary>
  /// Each line is followed by a line break; MergeListing uses this to put all listed prefixes into
  /// the error details.
  /// </summary>
  private string FormatLines(IEnumerable<string> lines)
  {
    StringBuilder builder = new StringBuilder();
    foreach (string line in lines)
    {
      builder.Append(line);
      builder.AppendLine();
    }
    return builder.ToString();
  }

  /// <summary>
  /// MergeListing merges one page of a delimited listing in two passes: common prefixes become
  /// child folders, then objects become folders, files, version children or chunk groups. It then
  /// raises OnItemsChanged, and it returns whether paging should continue.
  /// </summary>
  protected virtual bool MergeListing(ReadOnlyList<string> prefixes, List<ObjectEntry> objects, List<ObjectEntry> markers, TransferOptions options, bool isComplete)
  {
    LogFacade.DebugFormat4(StringTable.GetString1475(), prefixes.Count, markers.Count);
    LogFacade.DebugFormat4(StringTable.GetString852(), BucketName, Prefix);
    // The lock keeps GetFolders, GetFiles and GetItemsCore, which also lock on this, from reading
    // Entries while a page is half merged.
    lock (this)
    {
      string current = string.Empty;
      try
      {
        foreach (string prefix in prefixes)
        {
          bool isFileMarker = false;
          // A prefix ending with the GetString1476 string that equals a marker's key plus the
          // GetString4 string belongs to that marker, so it is not turned into a folder.
          if (prefix.EndsWith(StringTable.GetString1476()))
          {
            foreach (ObjectEntry marker in markers)
            {
              if (prefix.Equals(marker.GetKey() + StringTable.GetString4()))
              {
                isFileMarker = true;
                break;
              }
            }
          }
          if (!isFileMarker)
          {
            // The constructor gets the prefix with GetString1477 replaced, so the name and
            // ObjectKey come from that form, while Prefix is then overwritten with the prefix as
            // listed.
            CloudFolder folder = new CloudFolder(GetSession(), BucketName, prefix.Replace(StringTable.GetString1477(), StringTable.GetString4()));
            folder.Prefix = prefix;
            // The folder's own prefix can come back in the listing; skipping it keeps a folder
            // from listing itself as a child.
            if (folder.Prefix != Prefix)
            {
              folder._parent = this;
              if (StringTable.GetString4() == prefix)
                folder.ObjectType = ObjectType.VirtualFolder;
              else
                folder.ObjectType = ObjectType.Folder;
              current = prefix;
              bool found = false;
              // Child folders are matched by _rootPath, not by dictionary key. A match is promoted
              // to ObjectType.Folder and takes the new modified time, and only an unmatched,
              // unused name is added.
              foreach (KeyValuePair<string, CloudNode> pair in Entries)
              {
                CloudFolder existing = pair.Value as CloudFolder;
                if (existing != null && existing._rootPath == folder._rootPath)
                {
                  existing.ObjectType = ObjectType.Folder;
                  existing._modified = folder.Modified;
                  found = true;
                  break;
                }
              }
              if (!found)
              {
                string key = PathUtil.GetName(prefix);
                if (!Entries.ContainsKey(key))
                  Entries.Add(key, folder);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The details carry the prefix being processed, every prefix on the page and the current
        // entry keys. The failure is logged, then rethrown as a ContentPreviewException that wraps
        // the original.
        string details = string.Format(StringTable.GetString1478(), current);
        details += string.Format(StringTable.GetString1479(), FormatLines((IEnumerable<string>)prefixes));
        details += string.Format(StringTable.GetString1480(), FormatLines(Entries));
        Exception error = new ContentPreviewException(ex.Message, ex, details);
        LogFacade.Error2(StringTable.GetString1481(), ex);
        LogFacade.Error3(details);
        throw error;
      }

      current = string.Empty;
      try
      {
        // CompareObjects orders the markers by key and then by last-modified time.
        markers.Sort(CompareObjects);
        // With chunk transparency on, chunk objects are gathered under an ObjectGroupItem; with it
        // off, every object is treated as a plain file.
        bool chunkTransparency = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency;
        foreach (ObjectEntry obj in objects)
        {
          // Any object on the page marks the folder as existing and sets the flag CheckExists
          // reads, so CheckExists then answers without a metadata request.
          listed = true;
          MetadataSet(StringTable.GetString1482(), true);
          // TotalSize adds every object on the page, including objects whose names are already in
          // Entries.
          TotalSize += obj.GetSize();
          string itemKey = PathUtil.GetName(obj.GetKey());
          // Names already in Entries are skipped, except ObjectVersion entries, which must go on
          // so each version is attached as a child of its file.
          if (!Entries.ContainsKey(itemKey) || obj is ObjectVersion)
          {
            if (obj.GetKey() != Prefix)
            {
              bool isFolder = false;
              string name;
              // The name is the last non-empty '/' segment, so "a/b/" gives "b"; a key made only
              // of slashes gets the GetString198 name.
              string[] parts = obj.GetKey().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
              if (parts.Length == 0)
                name = StringTable.GetString198();
              else
                name = parts[parts.Length - 1];
              isFolder |= obj.GetKey().EndsWith(StringTable.GetString4());
              // For keys containing the GetString1320 string, a key ending with it loses the last
              // 9 characters of its name and counts as a folder. Any size above zero turns it back
              // into a file, so a 0-byte such key is a folder and a 12-byte one is a file.
              if (obj.GetKey().Contains(StringTable.GetString1320()))
              {
                if (obj.GetKey().EndsWith(StringTable.GetString1320()))
                {
                  name = name.Substring(0, name.Length - 9);
                  isFolder = true;
                }
                if (obj.GetKey().Contains(StringTable.GetString1320()))
                  isFolder = true;
                if (obj.GetKey().EndsWith(StringTable.GetString4()))
                  isFolder = true;
                if (obj.GetSize() > 0L)
                  isFolder = false;
              }
              // Folder objects are added only when no folder with the same _rootPath and no entry
              // with the same name exists, and FolderCount counts only those additions. FileCount
              // grows for every non-folder object, chunks and versions included.
              if (isFolder)
              {
                CloudFolder folder = new CloudFolder(GetSession(), BucketName, obj.GetKey());
                folder._rootPath = name;
                folder._parent = this;
                folder._modified = obj.GetLastModified();
                folder._etag = obj.GetETag();
                bool found = false;
                foreach (KeyValuePair<string, CloudNode> pair in Entries)
                {
                  CloudFolder existing = pair.Value as CloudFolder;
                  if (existing != null && existing._rootPath == folder._rootPath)
                  {
                    found = true;
                    break;
                  }
                }
                if (!found && !Entries.ContainsKey(itemKey))
                {
                  Entries.Add(itemKey, folder);
                  FolderCount++;
                }
              }
              else
              {
                FileCount++;
              }
              current = obj.GetKey();
              // Each non-chunk version becomes its own S3FileItem, added as a child of the file
              // entry for the key. The latest version also sets the display name, and it marks the
              // file as a placeholder when that version is a delete marker.
              if (obj is ObjectVersion && !isFolder)
              {
                ObjectVersion version = (ObjectVersion)obj;
                if (!chunkTransparency || !ChunkManagerHelper.IsChunk(obj.GetKey()))
                {
                  S3FileItem versionFile = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag(), obj.GetKey(), version.VersionId, 0, version.IsLatest, version.IsDeleteMarker);
                  versionFile.displayName = name;
                  // With chunk transparency off, each version is marked complete and not chunked,
                  // because no group will ever claim it.
                  if (!chunkTransparency)
                  {
                    versionFile.SetChunked(false);
                    versionFile.SetComplete(true);
                  }
                  S3FileItem file = GetOrAddFile(obj, obj.GetKey(), chunkTransparency);
                  if (version.IsLatest && file != null)
                  {
                    file.displayName = name;
                    file.isPlaceholder = version.IsDeleteMarker;
                  }
                  if (file != null)
                    file.AddChild(versionFile);
                }
                else if (version.IsLatest && !version.IsDeleteMarker)
                {
                  string originalPath = ChunkManagerHelper.GetOriginalPath(obj.GetKey());
                  string groupKey = PathUtil.GetName(originalPath);
                  ObjectGroupItem group = null;
                  // The first chunk of a file creates the group through GetOrAddGroup, which also
                  // adds it to Entries. A chunk-marker object marks the group as chunked, and
                  // later chunks find the group in ChildFolders.
                  if (!ChildFolders.ContainsKey(groupKey))
                  {
                    group = GetOrAddGroup(originalPath);
                    if (group != null)
                    {
                      if (ChunkManagerHelper.IsChunkMarker(obj.GetKey()))
                        group.SetChunked(true);
                      ChildFolders[groupKey] = group;
                    }
                  }
                  else
                  {
                    group = ChildFolders[groupKey];
                  }
                  if (group != null)
                  {
                    // Each chunk becomes a part S3FileItem under the group and keeps its storage
                    // class.
                    S3FileItem part = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
                    part.SetStorageClassName(obj.GetStorageClass());
                    group.AddChild(part);
                  }
                }
              }
              else if (!isFolder)
              {
                // Outside version listings, a non-chunk object (or any object when chunk
                // transparency is off) becomes or reuses the plain file entry and takes the
                // segment name as its display name.
                if (!chunkTransparency || !ChunkManagerHelper.IsChunk(obj.GetKey()))
                {
                  S3FileItem file = GetOrAddFile(obj, obj.GetKey(), chunkTransparency);
                  if (file != null)
                    file.displayName = name;
                }
                else
                {
                  // This branch repeats the version branch's grouping, looking the group up by the
                  // name of the original path that ChunkManagerHelper derives from the chunk key.
                  string originalPath = ChunkManagerHelper.GetOriginalPath(obj.GetKey());
                  string groupKey = PathUtil.GetName(originalPath);
                  ObjectGroupItem group = null;
                  if (!ChildFolders.ContainsKey(groupKey))
                  {
                    group = GetOrAddGroup(originalPath);
                    if (group != null)
                    {
                      if (ChunkManagerHelper.IsChunkMarker(obj.GetKey()))
                        group.SetChunked(true);
                      ChildFolders[groupKey] = group;
                    }
                  }
                  group = ChildFolders[groupKey];
                  if (group != null)
                  {
                    S3FileItem part = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
                    part.SetStorageClassName(obj.GetStorageClass());
                    group.AddChild(part);
                  }
                }
              }
            }
          }
        }
        // Incomplete groups are removed only on the final page and only when ShowIncomplete is
        // off, because earlier pages may still be missing chunks. The removal key is the group key
        // wrapped in GetString30 strings.
        if (!ShowIncomplete)
        {
          if (isComplete)
          {
            foreach (ObjectGroupItem group in ChildFolders.Values)
            {
              if (group.IsIncomplete)
                Entries.Remove(StringTable.GetString30() + group.Key + StringTable.GetString30());
            }
          }
        }
      }
      catch (Exception ex)
      {
        // This error carries only the object key being processed when the failure happened, not
        // the whole page.
        string details = string.Format(StringTable.GetString1322(), current);
        Exception error = new ContentPreviewException(ex.Message, ex, details);
        LogFacade.Error2(StringTable.GetString1481(), ex);
        LogFacade.Error3(details);
        throw error;
      }
    }
    // The snapshot is taken after the lock is released, so event handlers get an array that later
    // merges cannot change.
    EnsureEntries();
    CloudNode[] items = new CloudNode[Entries.Count];
    Entries.Values.CopyTo(items, 0);
    // If a refresh was requested during the listing, the merged page is not published. Entries is
    // dropped so the next access lists again from scratch, and true is returned, which ends the
    // paging.
    if (!NeedsRefresh)
    {
      ItemsChangedArgs args = new ItemsChangedArgs(items, isComplete, false);
      OnItemsChanged(args);
      // The handler's answer in args decides whether the listing fetches the next page.
      return args.ShouldContinue();
    }
    _isActual = false;
    Entries = null;
    return true;
  }

  /// <summary>
  /// MergeListingFlat merges a page of a listing without a delimiter: each key under Prefix is
  /// split into segments, intermediate folders are created on the way, and the file or chunk group
  /// lands in the deepest folder. count and size describe only what this page added, and they are
  /// passed in the event args.
  /// </summary>
  protected bool MergeListingFlat(ReadOnlyList<string> prefixes, List<ObjectEntry> objects, List<ObjectEntry> markers, TransferOptions options, bool isComplete)
  {
    LogFacade.DebugFormat4(StringTable.GetString1483(), prefixes.Count, markers.Count);
    LogFacade.DebugFormat4(StringTable.GetString852(), BucketName, Prefix);
    int count = 0;
    long size = 0L;
    lock (this)
    {
      string current = string.Empty;
      try
      {
        // prefix is Prefix with null turned into empty, so its length can be used to cut every key
        // down to the part below this folder.
        string prefix = Prefix ?? string.Empty;
        int prefixLength = prefix.Length;
        bool chunkTransparency = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency;
        foreach (ObjectEntry obj in objects)
        {
          // Keys outside Prefix are ignored; with no Prefix every key is accepted.
          if (string.IsNullOrEmpty(Prefix) || obj.GetKey().StartsWith(Prefix))
          {
            // The folder's own placeholder key is not a child; it only marks the folder as
            // existing.
            if (prefix == obj.GetKey())
            {
              listed = true;
              MetadataSet(StringTable.GetString1482(), true);
            }
            else
            {
              TotalSize += obj.GetSize();
              int slash = -1;
              CloudFolder folder = this;
              string rest = obj.GetKey().Substring(prefixLength);
              if (rest == null)
              {
                LogFacade.WarnFormat5(StringTable.GetString1484(), obj.GetKey());
              }
              else
              {
                // Each pass consumes one segment. For rest "a/b/c.txt", the slash at index 1 steps
                // into child "a" and leaves "b/c.txt", the next pass steps into "b", and "c.txt"
                // has no slash, so it becomes a file in "b". A slash at index 0 ends the loop
                // after one step.
                do
                {
                  // In relative-key mode there is no descent: keys ending with the GetString4
                  // string are skipped, and any other key becomes one file named by its full
                  // relative path.
                  if (_keysRelativeToPrefix)
                  {
                    if (rest.EndsWith(StringTable.GetString4()))
                      break;
                    slash = -1;
                  }
                  else
                  {
                    slash = rest.IndexOf('/');
                  }
                  if (slash < 0)
                  {
                    if (!chunkTransparency || !ChunkManagerHelper.IsChunk(obj.GetKey()))
                    {
                      // The file goes into the deepest folder reached, which may be a descendant
                      // created during this pass. A null result (name held by a non-file) skips
                      // the object.
                      S3FileItem file = folder.GetOrAddFile(obj, obj.GetKey(), chunkTransparency);
                      if (file == null)
                        break;
                      count++;
                      size += file.Length;
                      break;
                    }
                    string originalPath = ChunkManagerHelper.GetOriginalPath(obj.GetKey());
                    string groupKey = PathUtil.GetName(originalPath);
                    ObjectGroupItem group;
                    // ChildFolders belongs to the listing folder but holds groups from every
                    // depth, keyed by group name alone. The group itself is created in the
                    // descendant folder.
                    if (!ChildFolders.ContainsKey(groupKey))
                    {
                      group = folder.GetOrAddGroup(originalPath);
                      if (group != null)
                      {
                        if (ChunkManagerHelper.IsChunkMarker(obj.GetKey()))
                          group.SetChunked(true);
                        ChildFolders[groupKey] = group;
                        // count grows once per new group, while size grows for every chunk added
                        // to it.
                        count++;
                      }
                    }
                    else
                    {
                      group = ChildFolders[groupKey];
                    }
                    if (group == null)
                      break;
                    S3FileItem part = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
                    part.SetStorageClassName(obj.GetStorageClass());
                    group.AddChild(part);
                    size += part.Length;
                    break;
                  }
                  if (!_keysRelativeToPrefix)
                  {
                    // A key that ends right after its last slash is a folder placeholder.
                    // GetOrAddFolder gives it ObjectType.Folder because the path equals the key,
                    // and it is marked listed with the GetString1485 flag.
                    if (slash + 1 == rest.Length)
                    {
                      CloudFolder child = (CloudFolder)folder.GetOrAddFolder(obj, obj.GetKey());
                      child.listed = true;
                      child.MetadataSet(StringTable.GetString1485(), true);
                      break;
                    }
                    // Segments that have no object of their own become VirtualFolder entries,
                    // because the path differs from the object's key. They are flagged
                    // GetString1485 as well.
                    CloudNode next = folder.GetOrAddFolder(obj, folder.GetPathPrefix() + rest.Substring(0, slash + 1));
                    folder = (CloudFolder)next;
                    folder.MetadataSet(StringTable.GetString1485(), true);
                    rest = rest.Substring(slash + 1);
                  }
                } while (slash > 0);
              }
            }
          }
        }
        // After each page, incomplete groups are removed from their owning folder, subtracted from
        // this page's count and size, and remembered in RemovedFolders for later restoration.
        if (!ShowIncomplete)
        {
          foreach (ObjectGroupItem group in ChildFolders.Values)
          {
            if (group.IsIncomplete)
            {
              LogFacade.InfoFormat5(StringTable.GetString1486(), group.ObjectKey);
              CloudFolder owner = group.GetParentFolder() as CloudFolder;
              if (owner != null)
              {
                owner.RemoveEntry(StringTable.GetString30() + group.Key + StringTable.GetString30());
                count--;
                size -= group.Length;
              }
              RemovedFolders.Add(group);
            }
          }
        }
      }
      catch (Exception ex)
      {
        string details = string.Format(StringTable.GetString1322(), current);
        Exception error = new ContentPreviewException(ex.Message, ex, details);
        LogFacade.ErrorFormat4(StringTable.GetString852(), BucketName, Prefix);
        LogFacade.Error2(StringTable.GetString1323(), ex);
        LogFacade.Error3(details);
        throw error;
      }
    }
    // On the final page, groups remembered as removed that are now complete are added back to
    // their owner through GetOrAddGroup, and count and size are raised again.
    if (!ShowIncomplete)
    {
      if (isComplete)
      {
        foreach (ObjectGroupItem group in RemovedFolders)
        {
          if (!group.IsIncomplete)
          {
            CloudFolder owner = group.GetParentFolder() as CloudFolder;
            if (owner != null)
            {
              LogFacade.InfoFormat5(StringTable.GetString1487(), group.ObjectKey);
              if (owner.GetOrAddGroup(group.ObjectKey) != null)
              {
                count++;
                size += group.Length;
              }
            }
          }
        }
      }
    }
    EnsureEntries();
    CloudNode[] items = new CloudNode[Entries.Count];
    Entries.Values.CopyTo(items, 0);
    // options.Filter trims the snapshot, and the marker and state from options are copied into the
    // args so the consumer can resume or relate the page.
    ItemsChangedArgs args = new ItemsChangedArgs(options.Filter(items), isComplete, count, size, false);
    args.SetMarker(options.GetMarker());
    args.SetState(options.GetState());
    OnItemsChanged(args);
    return args.ShouldContinue();
  }

  private void EnsureEntries()
  {
    // Merge helpers call this first so they never see a null Entries; ResetState sets it back to
    // null to force a relist.
    if (Entries == null)
      Entries = new Dictionary<string, CloudNode>();
  }

  /// <summary>
  /// GetOrAddFolder returns whatever entry already holds the name. A new folder is
  /// ObjectType.Folder only when path is the object's own key, otherwise VirtualFolder, and it
  /// takes that object's time and ETag. So the key "a/b/c" yields a virtual "a" carrying c's
  /// timestamp.
  /// </summary>
  private CloudNode GetOrAddFolder(ObjectEntry obj, string path)
  {
    EnsureEntries();
    string key = PathUtil.GetName(path);
    if (Entries.ContainsKey(key))
      return Entries[key];
    CloudFolder folder = new CloudFolder(GetSession(), BucketName, path);
    folder.ObjectType = obj.GetKey() == path ? ObjectType.Folder : ObjectType.VirtualFolder;
    folder._parent = this;
    folder._modified = obj.GetLastModified();
    folder._etag = obj.GetETag();
    Entries.Add(key, folder);
    FolderCount++;
    return folder;
  }

  /// <summary>
  /// GetOrAddFile returns the file entry for the path, creating a complete one and counting it in
  /// FileCount. If the name is held by something that is not a file, it logs a warning and returns
  /// null.
  /// </summary>
  private S3FileItem GetOrAddFile(ObjectEntry obj, string path, bool chunkTransparency)
  {
    EnsureEntries();
    string plainKey = GetEntryKey(KeyKind.Plain, path);
    string groupKey = GetEntryKey(KeyKind.Key, path);
    S3FileItem file = null;
    if (Entries.ContainsKey(plainKey))
    {
      CloudNode existing = Entries[plainKey];
      file = existing as S3FileItem;
      if (file == null)
        LogFacade.WarnFormat3(StringTable.GetString1488(), ObjectKey, existing.Key, existing.GetType());
    }
    else
    {
      file = new S3FileItem(GetSession(), this, BucketName, path, obj.GetSize(), obj.GetLastModified(), obj.GetETag());
      file.SetStorageClassName(obj.GetStorageClass());
      file.SetComplete(true);
      Entries.Add(plainKey, file);
      FileCount++;
    }
    // When a group entry already exists, the file is marked chunked; otherwise it is set to false
    // only if not yet set. This lets a later GetOrAddGroup still mark it chunked, whichever of
    // file or chunks arrives first.
    if (chunkTransparency && Credentials.IsMultipartSupported && file != null)
    {
      if (Entries.ContainsKey(groupKey))
        file.SetChunked(true);
      else if (!file.GetChunked().HasValue)
        file.SetChunked(false);
    }
    return file;
  }

  /// <summary>
  /// GetEntryKey builds the dictionary key: the key minus Prefix in relative mode, otherwise the
  /// last path segment. Group entries use the GetString1489 format so they stay separate from a
  /// plain file of the same name, and an unknown KeyKind throws ArgumentOutOfRangeException.
  /// </summary>
  private string GetEntryKey(KeyKind kind, string path)
  {
    string name;
    if (_keysRelativeToPrefix)
      name = path.Substring(Prefix.Length);
    else
      name = PathUtil.GetName(path);
    switch (kind)
    {
      case KeyKind.Plain:
        return name;
      case KeyKind.Key:
        return string.Format(StringTable.GetString1489(), name);
      default:
        throw new ArgumentOutOfRangeException(StringTable.GetString811());
    }
  }

  /// <summary>
  /// GetOrAddGroup finds or creates the group entry for an original path and adds it to Entries
  /// under the group key, counting it in FileCount. If the entry under that key is not a group, it
  /// logs a warning and no group is added.
  /// </summary>
  private ObjectGroupItem GetOrAddGroup(string path)
  {
    EnsureEntries();
    string plainKey = GetEntryKey(KeyKind.Plain, path);
    string groupKey = GetEntryKey(KeyKind.Key, path);
    ObjectGroupItem group = null;
    if (Entries.ContainsKey(groupKey))
    {
      CloudNode existing = Entries[groupKey];
      group = existing as ObjectGroupItem;
      if (group == null)
        LogFacade.WarnFormat3(StringTable.GetString1488(), ObjectKey, existing.Key, existing.GetType());
    }
    else
    {
      group = new ObjectGroupItem(GetSession(), this, BucketName, path, 0L, DateTime.MinValue);
    }
    // When a plain file of the same name exists, the group is marked complete and the file is
    // marked chunked, linking the two views of one stored file.
    if (Entries.ContainsKey(plainKey))
    {
      S3FileItem file = Entries[plainKey] as S3FileItem;
      if (file != null)
      {
        if (group != null)
          group.SetComplete(true);
        file.SetChunked(true);
      }
    }
    if (group != null)
    {
      Entries.Add(groupKey, group);
      FileCount++;
    }
    return group;
  }

  /// <summary>
  /// A missing key is ignored, so callers can remove without checking first.
  /// </summary>
  private void RemoveEntry(string key)
  {
    EnsureEntries();
    if (Entries.ContainsKey(key))
      Entries.Remove(key);
  }

  public override string Name
  {
    get
    {
      // A folder whose _rootPath is the GetString4 string (an empty last segment) is shown under
      // the GetString198 name.
      if (_rootPath == StringTable.GetString4())
        return StringTable.GetString198();
      return _rootPath;
    }
  }

  /// <summary>
  /// This constructor builds the virtual root: bucket and prefix are both null.
  /// </summary>
  internal CloudFolder(S3Storage storage, Settings options) : this(storage, null, null) { }

  /// <summary>
  /// The storage must be a StorageProviderBase, because its settings are read through a cast.
  /// </summary>
  public CloudFolder(S3Storage storage, string bucket, string prefix)
  {
    SetSession(storage);
    _transferMode = RequestPayerMode.Upload;
    Credentials = ((StorageProviderBase)storage).GetSettings();
    BucketName = bucket;
    ObjectType = ObjectType.Folder;
    Prefix = prefix;

    if (prefix == null)
      _objectKey = String.Empty;
    else
      _objectKey = Prefix.Trim();

    // A folder with no bucket is the virtual root and is named Resources.strRoot.
    if (String.IsNullOrEmpty(bucket))
    {
      _rootPath = Resources.strRoot;
      ObjectType = ObjectType.VirtualRoot;
      return;
    }
    if (!String.IsNullOrEmpty(prefix))
    {
      // The last character of the prefix is dropped before splitting on '/', and the last part
      // becomes the name, so "photos/2020/" gives "2020". A prefix whose last part is empty keeps
      // the GetString4 string as its name.
      string[] prefixes = prefix.Substring(0, prefix.Length - 1).Split(new char[] { '/' });
      int last = prefixes.Length;
      _rootPath = prefixes[--last];
      _name = _rootPath;
      if (String.Empty == _rootPath)
      {
        _rootPath = StringTable.GetString4();
        return;
      }
    }
    else
    {
      // With a bucket but no prefix, the item is the bucket itself and is named after it.
      _rootPath = bucket;
      ObjectType = ObjectType.Bucket;
    }
  }

  public override StorageNode CreateNode()
  {
    return new S3FolderNode(GetSession(), BucketName, Prefix, Name);
  }

  /// <summary>
  /// Creates the folder placeholder object, or the bucket when there is no bucket yet
  /// </summary>
  public override void CreateDirectory(CancelToken token)
  {
    // On the root there is no bucket to write into, so the directory is created as a bucket named
    // after Prefix in the US location.
    if (BucketName == null)
    {
      CreateBucket(Prefix, BucketLocation.US, token);
      return;
    }
    StorageClient client = GetS3Client();
    CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
    // When the token is a command carrying the SigningHeader03 header, that header is copied onto
    // the placeholder put. Other tokens send no extra headers.
    CommandBase command = token as CommandBase;
    if (command != null)
    {
      HeaderSet fileHeaders = command.GetHeaders();
      if (fileHeaders != null && fileHeaders.ContainsKey(S3Constants.SignatureHeaders.SigningHeader03))
      {
        headers.Add(fileHeaders[S3Constants.SignatureHeaders.SigningHeader03].Name, fileHeaders[S3Constants.SignatureHeaders.SigningHeader03].Value);
      }
    }
    // Trailing '/' characters are trimmed before the GetString4 string is appended, and the
    // placeholder object has an empty body.
    client.PutObjectFromBytes(BucketName, Prefix.TrimEnd(new char[] { '/' }) + StringTable.GetString4(), null, headers, new byte[0], (CancelToken)token);
  }

  /// <summary>
  /// This overload lets the caller choose the bucket location and copies no command headers.
  /// </summary>
  public void CreateDirectory(BucketLocation location, CancelToken token)
  {
    if (BucketName == null)
    {
      CreateBucket(Prefix, location, token);
      return;
    }
    StorageClient client = GetS3Client();
    client.PutObjectFromBytes(BucketName, Prefix.TrimEnd(new char[] { '/' }) + StringTable.GetString4(), null, new CaseInsensitiveDictionary(false), new byte[0], (CancelToken)token);
  }

  public override IParentItem CreateDirectory(string name, CancelToken token)
  {
    return CreateFolderAt(name, BucketLocation.US, token);
  }

  public IParentItem CreateFolderAt(string name, BucketLocation location, CancelToken token)
  {
    // At the root, the name is the new bucket's name.
    if (BucketName == null)
      return CreateBucket(name, location, token);
    StorageClient client = GetS3Client();
    string key = GetPathPrefix() + name + StringTable.GetString4();
    // With no token, the global encryption settings apply; otherwise the token must be a
    // CommandBase, or the cast throws.
    EncryptionSettings encryption = token == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings : ((CommandBase)token).GetEncryptionSettings();
    CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
    // The AES256 server-side-encryption header is added only for S3Settings credentials with that
    // option enabled.
    if (Credentials is S3Settings && encryption.UseServerSideEncryption)
    {
      headers[S3Constants.SignatureHeaders.SigningHeader16] = ServerSideEncryption.AES256.ToString();
    }
    client.PutObjectFromBytes(BucketName, key, null, headers, new byte[0], (CancelToken)token);
    // The returned folder has no parent set and is not added to Entries.
    CloudFolder folder = new CloudFolder(GetSession(), BucketName, key);
    return folder;
  }

  /// <summary>
  /// Creates a bucket with specified name and data center.
  /// </summary>
  private IParentItem CreateBucket(string bucketName, BucketLocation dataCenter, CancelToken token)
  {
    // Slashes around the name are trimmed, the BucketLocation is mapped to a Datacenter, and any
    // location not in the switch stays Datacenter.Unknown. This client is created without the
    // external flag.
    StorageClient client = S3ClientFactory.CreateClient(GetSession());
    string name = bucketName.Trim(new char[] { '/' });
    Datacenter datacenter = Datacenter.Unknown;
    switch (dataCenter)
    {
      case BucketLocation.EU:
        datacenter = Datacenter.EU;
        break;
      case BucketLocation.US:
        datacenter = Datacenter.US;
        break;
      case BucketLocation.US_WEST_1:
        datacenter = Datacenter.US_WEST_1;
        break;
      case BucketLocation.APAC_SINGAPORE:
        datacenter = Datacenter.APAC_SINGAPORE;
        break;
      case BucketLocation.APAC_TOKIO:
        datacenter = Datacenter.APAC_TOKIO;
        break;
      case BucketLocation.APAC_SYDNEY:
        datacenter = Datacenter.APAC_SYDNEY;
        break;
      case BucketLocation.GOVCLOUD:
        datacenter = Datacenter.GOVCLOUD;
        break;
      case BucketLocation.US_WEST_2:
        datacenter = Datacenter.US_WEST_2;
        break;
      case BucketLocation.SA_EAST_1:
        datacenter = Datacenter.SA_EAST_1;
        break;
      case BucketLocation.EU_CENTRAL_1:
        datacenter = Datacenter.EU_CENTRAL_1;
        break;
      case BucketLocation.CN_NORTH_1:
        datacenter = Datacenter.CN_NORTH_1;
        break;
    }
    client.CreateBucketInRegion(name, datacenter);
    CloudFolder folder = new CloudFolder(GetSession(), name, null);
    return folder;
  }

  public override bool IsVirtual
  {
    get
    {
      // IsVirtual may send the metadata request that CheckExists makes on its first use.
      return !CheckExists;
    }
  }

  public override IParentItem[] GetFolders(string pattern, SearchOption option)
  {
    lock (this)
    {
      // The first call lists the folder through Init; if the folder turns out not to exist, an
      // empty array is returned instead of reading Entries.
      if (Entries == null)
      {
        Init(false, false, null, null);
        if (base.NotFound)
          return new IParentItem[0];
      }
      return FindFolders(pattern, option);
    }
  }

  /// <summary>
  /// FindFolders filters only the direct entries that implement IParentItem, matching each entry's
  /// Name against the pattern; an empty pattern matches all of them.
  /// </summary>
  private IParentItem[] FindFolders(string pattern, SearchOption option)
  {
    List<IParentItem> folders = new List<IParentItem>();
    foreach (string key in Entries.Keys)
    {
      if (Entries[key] is IParentItem)
      {
        if (string.IsNullOrEmpty(pattern) || PathUtil.MatchesPattern(Entries[key].Name, pattern))
          folders.Add((IParentItem)Entries[key]);
      }
    }
    return folders.ToArray();
  }

  public S3FileItem FindFile(string name, bool grouped)
  {
    // The cache is used only when ShowIncomplete is off. With grouped set, the group key (the name
    // wrapped in GetString30 strings) is tried first, then the plain name.
    if (Entries != null && !ShowIncomplete)
    {
      if (grouped)
      {
        string key = StringTable.GetString30() + name + StringTable.GetString30();
        if (Entries.ContainsKey(key))
          return (ObjectGroupItem)Entries[key];
      }
      if (Entries.ContainsKey(name))
      {
        S3FileItem file = Entries[name] as S3FileItem;
        if (file != null)
          return file;
      }
    }
    // On a cache miss, the server is queried. The first result wins, and ListFiles puts a group
    // ahead of the plain file.
    List<S3FileItem> files = ListFiles(name, grouped);
    if (files == null || files.Count == 0)
      return null;
    return files[0];
  }

  /// <summary>
  /// ListFiles looks up one child by name on the server. Grouped mode lists keys under ObjectKey
  /// plus name: the exact key becomes a complete file, and keys with the chunk delimiter become
  /// parts of one chunked group. Otherwise it does a metadata request and returns null when the
  /// object is absent.
  /// </summary>
  internal List<S3FileItem> ListFiles(string name, bool grouped)
  {
    List<S3FileItem> files = new List<S3FileItem>();
    string key = ObjectKey + name;
    if (grouped)
    {
      StorageClient client = GetS3Client();
      ObjectListing listing = client.CollectObjects(BucketName, key, StringTable.GetString4(), null, null, null);
      S3FileItem file = null;
      ObjectGroupItem group = null;
      foreach (ObjectEntry obj in (ReadOnlyList<ObjectEntry>)listing.Objects)
      {
        if (key == obj.GetKey())
        {
          file = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
          file.SetStorageClassName(obj.GetStorageClass());
          file.SetComplete(true);
        }
        else
        {
          string chunkPrefix = key + ChunkManagerHelper.ChunkDelimiter;
          if (obj.GetKey().StartsWith(chunkPrefix))
          {
            if (group == null)
            {
              group = new ObjectGroupItem(GetSession(), this, BucketName, key, 0L, obj.GetLastModified());
              group.SetChunked(true);
            }
            S3FileItem part = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
            part.SetStorageClassName(obj.GetStorageClass());
            part.SetChunked(false);
            part.SetComplete(true);
            group.AddChild(part);
          }
        }
      }
      if (group != null)
        files.Add(group);
      if (file != null)
        files.Add(file);
    }
    else
    {
      CaseInsensitiveDictionary headers;
      bool found = GetS3Client().TryGetObjectMetadata(BucketName, key, _versionId, out headers, null);
      if (!found)
        return null;
      // Missing headers default to size 0, DateTime.MinValue and a null ETag. A header value that
      // does not parse makes long.Parse or DateTime.Parse throw.
      long size = !headers.ContainsKey(HeaderNames.HeaderKey13) ? 0L : long.Parse(headers[HeaderNames.HeaderKey13]);
      DateTime modified = !headers.ContainsKey(HeaderNames.HeaderKey30) ? DateTime.MinValue : DateTime.Parse(headers[HeaderNames.HeaderKey30]);
      string etag = !headers.ContainsKey(HeaderNames.HeaderKey20) ? null : headers[HeaderNames.HeaderKey20];
      S3FileItem file = new S3FileItem(GetSession(), this, BucketName, key, size, modified, etag);
      file.SetHidden(false);
      file.SetChunked(false);
      files.Add(file);
    }
    return files;
  }

  public override ArchiveObject[] GetFiles(string pattern, SearchOption option)
  {
    lock (this)
    {
      // This follows GetFolders: it lists lazily and returns an empty array when the folder is not
      // found.
      if (Entries == null)
      {
        Init(false, false, null, null);
        if (base.NotFound)
          return new ArchiveObject[0];
      }
      return SearchItems(pattern, option);
    }
  }

  protected virtual ArchiveObject[] SearchItems(string pattern, SearchOption option)
  {
    // Only ArchiveObject entries are returned, filtered by Name against the pattern; an empty
    // pattern keeps all of them.
    return Entries
      .Where(pair => pair.Value is ArchiveObject && (string.IsNullOrEmpty(pattern) || PathUtil.MatchesPattern(pair.Value.Name, pattern)))
      .Select(pair => (ArchiveObject)pair.Value)
      .ToArray();
  }

  public override CloudNode[] GetItems(CancelToken state)
  {
    bool external;
    CloudFolder bucket = GetPermission();
    // The root has no bucket to ask, so it is treated as external; other items use their bucket's
    // flag.
    if (ObjectType == ObjectType.VirtualRoot)
      external = true;
    else
      external = bucket.GetExternal();
    return GetItemsCore(null, external, state);
  }

  private CloudNode[] GetItemsCore(string pattern, bool external, CancelToken state)
  {
    lock (this)
    {
      // The bucket's external flag is set before listing so the client created for Init uses it.
      if (ObjectType != ObjectType.VirtualRoot)
        GetPermission().SetExternal(external);
      if (Entries == null)
        Init(false, false, pattern, state);
    }
    // If a refresh was requested during the listing, the flag is cleared, the item is unmarked
    // busy, and an empty complete event is raised. The caller gets an empty array and has to ask
    // again.
    if (NeedsRefresh)
    {
      NeedsRefresh = false;
      SetBusy(false);
      OnItemsChanged(new ItemsChangedArgs(new CloudNode[0], true, false));
      return new CloudNode[0];
    }
    IParentItem[] folders = base.GetFolders(pattern);
    ArchiveObject[] files = base.GetFiles(pattern);
    CloudNode[] items = new CloudNode[folders.Length + files.Length];
    folders.CopyTo(items, 0);
    files.CopyTo(items, folders.Length);
    return items;
  }

  public override void Delete(CancelToken token)
  {
    StorageClient client = GetS3Client();
    // For a bucket-level item, Prefix itself is sent as the key. For a folder, only the
    // placeholder key is deleted, so objects beneath the prefix are not touched here.
    if (string.IsNullOrEmpty(Prefix))
    {
      client.DeleteObjectRaw(BucketName, Prefix, _versionId, null, null);
      return;
    }
    client.DeleteObjectRaw(BucketName, Prefix.TrimEnd(new char[] { '/' }) + StringTable.GetString4(), _versionId, null, null);
  }

  public override string ToString()
  {
    if (BucketName == null)
      return StringTable.GetString4();
    return string.Format(StringTable.GetString1499(), BucketName, Prefix);
  }

  public override void Invalidate()
  {
    Invalidate(true);
  }

  private void Invalidate(bool clearAcl)
  {
    // During a listing, the reset is deferred through NeedsRefresh instead of clearing Entries
    // under the listing.
    if (IsBusy())
    {
      NeedsRefresh = true;
      return;
    }
    lock (this)
    {
      ResetState(clearAcl);
    }
  }

  public virtual void Refresh()
  {
    // Refresh drops only the cached version list, not Entries or the ACL.
    if (IsBusy())
    {
      NeedsRefresh = true;
      return;
    }
    lock (this)
    {
      _versions = null;
    }
  }

  public bool IsBusy()
  {
    return _busy;
  }

  public void SetBusy(bool busy)
  {
    _busy = busy;
  }

  /// <summary>
  /// ResetState drops listed children, the children flag, metadata flags and versions, and drops
  /// the ACLs only when clearAcl is set. _isActual is false while clearing and true at the end.
  /// </summary>
  protected virtual void ResetState(bool clearAcl)
  {
    _isActual = false;
    Entries = null;
    _hasChildren = null;
    if (clearAcl)
    {
      _acl = null;
      _innerACL = null;
    }
    MetadataClean();
    listed = false;
    _contentRead = false;
    _isActual = true;
    _versions = null;
  }

  internal string GetPathPrefix()
  {
    return string.Format(StringTable.GetString1343(), Prefix);
  }

  internal void ReplaceFile(S3FileItem oldFile, S3FileItem newFile)
  {
    // Remove comes before Add so the same key can be reused; if newFile.Key is already present
    // under another entry, Add throws ArgumentException.
    if (Entries != null)
    {
      Entries.Remove(oldFile.Key);
      Entries.Add(newFile.Key, newFile);
    }
  }

  public override void Rename(string name, CancelToken token)
  {
    // Without a loaded parent, a parent folder is rebuilt from ObjectKey's parent path so
    // RenameItem has a container.
    IParentItem parent = (IParentItem)GetParentFolder();
    if (parent == null)
    {
      parent = new CloudFolder(GetSession(), GetBucketName(), PathUtil.GetParentPath(ObjectKey.TrimEnd(new char[] { '/' })) + StringTable.GetString4());
    }
    RenameItem(parent, name, token);
    _rootPath = name;
    _name = name;
    // After the server rename, the local name and Prefix are rebuilt from the old parent path plus
    // the new name, with GetString4 strings between them and after them; a top-level folder gets
    // just the name and one GetString4 string.
    string parentPath = PathUtil.GetParentPath(Prefix.TrimEnd(new char[] { '/' }));
    if (string.IsNullOrEmpty(parentPath))
    {
      Prefix = name + StringTable.GetString4();
      return;
    }
    Prefix = parentPath + StringTable.GetString4() + name + StringTable.GetString4();
  }

  public override string ObjectKey
  {
    get
    {
      return _objectKey;
    }
  }

  protected override void LoadAcl()
  {
    // A bucket-level item loads the ACL for Prefix. A virtual folder has no object of its own, so
    // it loads with a null key; a real folder loads its placeholder's ACL.
    if (string.IsNullOrEmpty(Prefix))
      _acl = new ObjectAcl(GetSession(), BucketName, Prefix);
    else if (IsVirtual)
      _acl = new ObjectAcl(GetSession(), BucketName, null);
    else
      _acl = new ObjectAcl(GetSession(), BucketName, Prefix);

    BucketItem bucket = GetPermission() as BucketItem;
    if (bucket != null)
    {
      // The settings of each enabled distribution rule are applied, and every rule with an origin,
      // as well as a streaming rule with one, gets its origin access identity added as a
      // principal.
      if (bucket.HasDistributions())
      {
        foreach (RuleResult rule in bucket.GetDistributions().Values)
        {
          if (rule.IsEnabled())
            rule.ApplySettings(bucket.Credentials);
          if (rule.HasOrigin)
            AddOriginAccessPrincipal((IS3Account)rule.GetSettings());
        }
      }
      if (bucket.StreamingRule != null && bucket.StreamingRule.HasOrigin)
        AddOriginAccessPrincipal((IS3Account)bucket.StreamingRule.GetSettings());
    }
  }

  /// <summary>
  /// AddOriginAccessPrincipal adds the identity's canonical user unless an entry with that ID,
  /// compared case-insensitively, is already present. Failures are logged as warnings so ACL
  /// loading goes on.
  /// </summary>
  private void AddOriginAccessPrincipal(IS3Account account)
  {
    try
    {
      OriginAccessIdentity identity = account.CreateClient((S3Settings)Credentials);
      if (identity != null)
      {
        bool missing = true;
        foreach (CloudClientACE ace in _acl)
        {
          if (string.Compare(ace.Principal.ID, identity.S3CanonicalUserId, true) == 0)
            missing = false;
        }
        if (missing)
        {
          _acl.AddPrincipal(new ACLPrincipal(identity.S3CanonicalUserId, string.Format(StringTable.GetString1336(), identity.Id), false), false, false, false, false, false);
        }
      }
    }
    catch (Exception ex)
    {
      LogFacade.Warn2(StringTable.GetString1337(), ex);
    }
  }

  public override bool CheckExists
  {
    get
    {
      // The metadata request is made only while the flag is unset. A failure is swallowed and
      // leaves listed unchanged, and the flag is set in finally, so the request runs once until
      // MetadataClean resets it.
      if (!MetadataGet(StringTable.GetString1482()))
      {
        StorageClient client = GetS3Client();
        CaseInsensitiveDictionary headers = null;
        try
        {
          listed = client.TryGetObjectMetadata(BucketName, Prefix, _versionId, out headers, null);
        }
        catch
        {
        }
        finally
        {
          MetadataSet(StringTable.GetString1482(), true);
        }
      }
      return listed;
    }
  }

  public override bool IsValid
  {
    get
    {
      return _isActual;
    }
  }

  /// <summary>
  /// IsShared returns true once a version list has been cached by OnVersionsListed or SetChildren.
  /// </summary>
  public bool IsShared
  {
    get
    {
      return _versions != null;
    }
  }

  /// <summary>
  /// Path returns the version id of this item, or null when none was set.
  /// </summary>
  public virtual string Path
  {
    get
    {
      return _versionId;
    }
  }

  /// <summary>
  /// Size returns the position set by SetChildren, or 0 when it was never assigned.
  /// </summary>
  public virtual int Size
  {
    get
    {
      return _index;
    }
  }

  public virtual bool IsFolder
  {
    get
    {
      return FlatListing;
    }
  }

  public virtual bool IsPublic
  {
    get
    {
      return _isPublic;
    }
  }

  public virtual CloudNode[] GetChildren(CancelToken state)
  {
    // Cached versions are returned as a new array taken under the lock.
    if (_versions != null)
    {
      lock (this)
      {
        return _versions.ToArray();
      }
    }
    // Otherwise a version listing starts and null is returned; the results arrive through
    // OnVersionsListed and the _itemChanged handlers.
    StorageClient client = GetS3Client();
    TransferOptions options = new TransferOptions(Prefix, SearchType.Versions);
    client.ListAllObjectVersions(BucketName, Prefix, StringTable.GetString4(), new ItemFilterHandler(OnVersionsListed), options, state);
    return null;
  }

  public void Parent(ItemChangedHandler handler)
  {
    // A handler is skipped when another handler with the same Target is already subscribed, so
    // only one handler per target object is kept; two static handlers share a null Target, so the
    // second is skipped.
    if (_itemChanged != null)
    {
      foreach (Delegate existing in _itemChanged.GetInvocationList())
      {
        if (existing.Target == handler.Target)
          return;
      }
    }
    _itemChanged += handler;
  }

  public void Owner(ItemChangedHandler handler)
  {
    _itemChanged -= handler;
  }

  /// <summary>
  /// IsReadOnly returns true while at least one handler is subscribed, and OnVersionsListed builds
  /// versions only in that case.
  /// </summary>
  public virtual bool IsReadOnly
  {
    get
    {
      return _itemChanged != null;
    }
  }

  /// <summary>
  /// OnVersionsListed sorts versions by key and then by date, and keeps only versions of the
  /// folder's own key as S3FileItems numbered from 1. Each call replaces the cached list with this
  /// page's items before notifying the handlers.
  /// </summary>
  private bool OnVersionsListed(ReadOnlyList<string> prefixes, List<ObjectEntry> objects, List<ObjectEntry> versions, TransferOptions options, bool isComplete)
  {
    versions.Sort(CompareObjects);
    if (IsReadOnly)
    {
      List<CloudNode> items = new List<CloudNode>();
      int index = 1;
      foreach (ObjectVersion version in versions)
      {
        ObjectEntry obj = (ObjectEntry)version;
        if (obj.GetKey() == Prefix)
        {
          S3FileItem file = new S3FileItem(GetSession(), this, GetBucketName(), obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag(), Name + StringTable.GetString4(), version.VersionId, index, version.IsLatest, version.IsDeleteMarker);
          items.Add(file);
          index++;
        }
      }
      lock (this)
      {
        if (_versions == null)
          _versions = new List<CloudNode>();
        else
          _versions.Clear();
        _versions.AddRange(items);
      }
      ItemsChangedArgs args = new ItemsChangedArgs(items.ToArray(), isComplete, false);
      if (_itemChanged != null)
        _itemChanged.Invoke(this, args);
      return args.ShouldContinue();
    }
    // With no subscribers, nothing is built, and paging continues only until the listing reports
    // completion.
    return isComplete;
  }

  internal void SetChildren(List<CloudNode> children)
  {
    // SetChildren keeps only the first list it is given, storing that list itself, and numbers its
    // items from 1. Every item must be a CloudFolder, or the foreach cast throws.
    lock (this)
    {
      if (_versions == null)
      {
        _versions = children;
        int index = 1;
        foreach (CloudFolder folder in children)
          folder._index = index++;
      }
    }
  }

  /// <summary>
  /// Gets the Acl for the item; a virtual folder takes it from the nearest parent that has one
  /// </summary>
  public override CloudClientACL GetACL()
  {
    // A Folder whose placeholder object does not exist is downgraded to VirtualFolder for the rest
    // of this instance's life.
    if (ObjectType == ObjectType.Folder && !CheckExists)
      ObjectType = ObjectType.VirtualFolder;

    if (ObjectType == ObjectType.VirtualFolder)
    {
      if (_innerACL != null)
        return _innerACL;

      CloudFolder iter = (CloudFolder)GetParentFolder();
      Exception lastException = null;

      // The loop walks up the parents and copies the nearest ACL found, the inner one first,
      // rekeyed to this bucket and prefix. An error is remembered and thrown once the next
      // ancestor is the virtual root; if nothing is found, null is returned.
      while (this._innerACL == null)
      {
        if (iter == null)
          break;

        try
        {
          ObjectAcl roles = (iter._innerACL ?? iter.Acl) as ObjectAcl;

          if (roles != null)
          {
            _innerACL = roles.CopyWithKey(BucketName, Prefix);
          }
          if (this._innerACL != null)
            break;
        }
        catch (Exception ex)
        {
          lastException = ex;
        }
        iter = iter.GetParentFolder() as CloudFolder;
        if (iter != null && iter.ObjectType == ObjectType.VirtualRoot && lastException != null)
          throw lastException;
      }
      return this._innerACL;
    }
    return base.Acl;
  }

  /// <summary>
  /// Gets S3 object summary
  /// </summary>
  public override Dictionary<string, string> Props
  {
    get
    {
      // Props is built once under its own lock and then cached. The bucket name always comes
      // first; then the object headers are added, followed by owner, region and logging state only
      // when the item has an ACL. If the metadata request fails, only the bucket name is present.
      lock (_propsLockObj)
      {
        if (_metadata == null)
        {
          StorageClient client = GetS3Client();
          string key = Prefix;
          CaseInsensitiveDictionary headers;
          _metadata = new Dictionary<string, string>();
          _metadata.Add(StringTable.GetString788(), BucketName);
          if (client.TryGetObjectMetadataCore(BucketName, key, null, out headers, null))
          {
            foreach (string name in headers.Keys)
              _metadata.Add(name, headers[name]);
            if (base.Acl == null)
              return _metadata;
            _metadata.Add(StringTable.GetString1338(), OwnAcl.GetOwnerPrincipal().Name);
            _metadata.Add(StringTable.GetString1339(), OwnAcl.GetOwnerPrincipal().ID);
            _metadata.Add(StringTable.GetString1396(), string.Format(StringTable.GetString1343(), DatacenterMapper.GetRegionName(client.GetBucketRegion(BucketName))));
            LoggingConfig logging = client.GetLoggingConfig(BucketName);
            _metadata.Add(StringTable.GetString224(), Convert.ToString(logging.IsEnabled()));
          }
        }
        return _metadata;
      }
    }
  }

  /// <summary>
  /// Gets S3 folder summary
  /// </summary>
  /// <param name="state">cancellation state</param>
  /// <returns>folder props</returns>
  public override Dictionary<string, string> GetFolderSummary(CancelToken state)
  {
    // The summary is computed once and cached. All objects under the prefix are listed; keys
    // ending with the GetString4 string count as folders and the rest as files. For example, three
    // objects with one such key give 1 folder and 2 files. This overwrites the counters used by
    // the merge methods.
    if (_folderSummary == null)
    {
      _folderSummary = new Dictionary<string, string>();
      StorageClient client = GetS3Client();
      string prefix = Prefix;
      ReadOnlyList<ObjectEntry, string> s3objects = client.ListObjects(BucketName, prefix, null, state);

      TotalSize = 0;
      FileCount = 0;
      FolderCount = 0;

      // A cancelled listing leaves the summary null so the next call computes it again.
      if (state != null && state.IsCancelled())
      {
        _folderSummary = null;
        return _folderSummary;
      }
      foreach (ObjectEntry s3Object in (ReadOnlyList<ObjectEntry>)s3objects)
      {
        TotalSize += s3Object.GetSize();
        if (s3Object.GetKey().EndsWith(StringTable.GetString4()))
          FolderCount++;
        else
          FileCount++;
      }
      _folderSummary.Add(StringTable.GetString918(), Convert.ToString(FolderCount));
      _folderSummary.Add(StringTable.GetString919(), Convert.ToString(FileCount));
      _folderSummary.Add(StringTable.GetString920(), Convert.ToString(TotalSize));
    }
    return _folderSummary;
  }

  public void ApplyAccessPolicy()
  {
    // ApplyAccessPolicy is only for bucket items. It sends the request-payer setting as on exactly
    // when _transferMode is Download.
    if (!ByteFormatter.IsAnyOf(ObjectType, new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
      throw new Exception(Resources.strPropertyIsAvailableOnBucketOnly);
    StorageClient client = GetS3Client();
    client.SetRequestPayer(BucketName, RequestPayerMode.Download == _transferMode);
  }

  public string GetUrl(UrlType type, string domain, DateTime? expires)
  {
    return BuildUrlWithDefaults(type, domain, expires, null);
  }

  public string GetUrl(UrlType type, string domain, DateTime? expires, bool torrent, bool shortUrl)
  {
    return GetUrl2(type, domain, expires, torrent, shortUrl, null);
  }

  public string BuildUrlWithDefaults(UrlType type, string domain, DateTime? expires, PolicySettings policy)
  {
    return GetUrl2(type, domain, expires, false, false, policy);
  }

  public string GetUrl2(UrlType type, string domain, DateTime? expires, bool torrent, bool shortUrl, PolicySettings policy)
  {
    // A plain URL is presigned, and a virtual folder's URL ignores the expiry.
    if (!torrent && !shortUrl)
    {
      if (ObjectType.VirtualFolder == ObjectType)
        return S3ClientFactory.GetPresignedUrl(GetSession(), BucketName, Prefix, domain, type, null, policy, null);
      return S3ClientFactory.GetPresignedUrl(GetSession(), BucketName, Prefix, domain, type, expires, policy, null);
    }
    // The torrent form is presigned without expiry and has the GetString1341 suffix appended; it
    // takes precedence over shortUrl.
    if (torrent)
    {
      return S3ClientFactory.GetPresignedUrl(GetSession(), BucketName, Prefix, domain, type, null, policy, null) + StringTable.GetString1341();
    }
    if (shortUrl)
    {
      // The short form presigns with the expiry and shortens through TinyURL over the default
      // proxy. For Security URLs starting with the GetString37 string, the GetString1342 string is
      // inserted at index 4.
      UrlShortener shortener = new UrlShortener(WebRequest.DefaultWebProxy as WebProxy);
      string url = S3ClientFactory.GetPresignedUrl(GetSession(), BucketName, Prefix, domain, type, expires, policy, null);
      url = shortener.GetShortUrl(url, UrlShortener.ShortenUrlSite.TinyURL);
      if (UrlType.Security == type && url.StartsWith(StringTable.GetString37()))
        url = url.Insert(4, StringTable.GetString1342());
      return url;
    }
    return string.Empty;
  }

  public CloudFolder GetPermission()
  {
    // GetPermission walks the parents to the first BucketItem. A folder with no BucketItem
    // ancestor gets the cached _rootBucket for its BucketName.
    CloudNode item = this;
    while (item != null && !(item is BucketItem))
      item = item.GetParentFolder();
    if (item == null)
    {
      if (_rootBucket == null)
        _rootBucket = new BucketItem(GetSession(), BucketName);
      item = _rootBucket;
    }
    return item as CloudFolder;
  }

  public bool GetExternal()
  {
    // The external flag exists only on Bucket and ExternalBucket items; other types throw.
    if (!ByteFormatter.IsAnyOf(ObjectType, new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
      throw new Exception(Resources.strPropertyIsAvailableOnExternalBucketOnly);
    return _isExternal;
  }

  public void SetExternal(bool external)
  {
    if (!ByteFormatter.IsAnyOf(ObjectType, new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
      throw new Exception(Resources.strPropertyIsAvailableOnExternalBucketOnly);
    _isExternal = external;
  }

  public bool IsSearchEnabled()
  {
    // Only credentials whose exact type is S3Settings qualify, so subclasses return false before
    // the bucket-type check.
    if (Credentials.GetType() != typeof(S3Settings))
      return false;
    if (!ByteFormatter.IsAnyOf(ObjectType, new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
      throw new Exception(Resources.strPropertyIsAvailableOnBucketOnly);
    // The request-payer state is fetched once, while the mode is still Upload, and cached as None
    // or Download. External buckets skip the query, stay Upload and return false.
    if (RequestPayerMode.Upload == _transferMode && ObjectType != ObjectType.ExternalBucket)
    {
      StorageClient client = S3ClientFactory.CreateClient(GetSession());
      if (!client.GetRequestPayer(BucketName))
        _transferMode = RequestPayerMode.None;
      else
        _transferMode = RequestPayerMode.Download;
    }
    return _transferMode == RequestPayerMode.Download;
  }

  public void SetSearchEnabled(bool enabled)
  {
    if (!ByteFormatter.IsAnyOf(ObjectType, new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
      throw new Exception(Resources.strPropertyIsAvailableOnBucketOnly);
    // This only changes the local mode; ApplyAccessPolicy sends it to the server.
    if (enabled)
    {
      _transferMode = RequestPayerMode.Download;
      return;
    }
    _transferMode = RequestPayerMode.None;
  }

  public override CloudNode[] Reload(string pattern, CancelToken state)
  {
    lock (this)
    {
      // Invalidate(false) keeps the loaded ACL. If a listing is running, it only sets
      // NeedsRefresh, and Init still runs.
      Invalidate(false);
      Init(true, false, pattern, state);
    }
    return base.GetCachedItems();
  }

  public List<CloudNode> ListChildren(CancelToken state)
  {
    List<CloudNode> items = new List<CloudNode>();
    StorageClient client = GetS3Client();
    // ListChildren lists every version under the prefix without a delimiter, so deeper keys are
    // included. Keys ending with the GetString4 or GetString1320 strings become folders carrying
    // the version id; the rest become version file items.
    ObjectVersionListing listing = client.ListAllObjectVersions(BucketName, Prefix, null, null, null, state);
    foreach (ObjectVersion version in (ReadOnlyList<ObjectVersion>)listing.Versions)
    {
      ObjectEntry obj = (ObjectEntry)version;
      bool isFolder = obj.GetKey().EndsWith(StringTable.GetString4()) || obj.GetKey().EndsWith(StringTable.GetString1320());
      if (isFolder)
      {
        CloudFolder folder = new CloudFolder(GetSession(), BucketName, obj.GetKey());
        folder._versionId = version.VersionId;
        items.Add(folder);
      }
      else
      {
        S3FileItem file = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag(), obj.GetKey(), version.VersionId, 0, version.IsLatest, version.IsDeleteMarker);
        items.Add(file);
      }
    }
    return items;
  }

  public override ArchiveObject CreateFile(string name)
  {
    // CreateFile only builds a local, empty item under ObjectKey and writes nothing to storage.
    // The external flag is copied to the new file's bucket when that bucket is an ExternalBucket.
    S3FileItem file = new S3FileItem(GetSession(), this, BucketName, string.Format(StringTable.GetString431(), ObjectKey, name), 0L, DateTime.MinValue);
    if (ObjectType.ExternalBucket == file.GetPermission().ObjectType)
      file.GetPermission().SetExternal(true);
    return file;
  }

  public override IParentItem GetFolder(string[] parts)
  {
    if (parts == null)
      throw new ArgumentNullException(StringTable.GetString916());
    if (parts.Length == 0)
      throw new ArgumentOutOfRangeException(StringTable.GetString916());
    CloudFolder folder;
    // At the root, a single part is a bucket. Longer paths use the first part as the bucket and
    // join the rest with the delimiter, plus a trailing one: with '/', ["b","x","y"] gives bucket
    // b and prefix "x/y/".
    if (BucketName == null)
    {
      if (parts.Length == 1)
      {
        folder = new BucketItem(GetSession(), parts[0]);
      }
      else
      {
        char delimiter = Credentials.DefaultPathDelimiter;
        string path = string.Join(delimiter.ToString(), parts, 1, parts.Length - 1);
        folder = new CloudFolder(GetSession(), parts[0], path + Credentials.DefaultPathDelimiter);
      }
    }
    else
    {
      // Inside a bucket, the parts are appended to ObjectKey, so with '/' and ObjectKey "p/", the
      // parts ["x"] give the prefix "p/x/".
      string path = ObjectKey + string.Join(Credentials.DefaultPathDelimiter.ToString(), parts);
      folder = new CloudFolder(GetSession(), BucketName, path + Credentials.DefaultPathDelimiter);
    }
    return folder;
  }

  public override IParentItem GetSubFolder(string name, bool quick)
  {
    // FindOrCreateFolder does not set a parent, so it is attached here.
    CloudFolder folder = FindOrCreateFolder(Prefix + name + StringTable.GetString4(), quick);
    folder._parent = this;
    return folder;
  }

  private bool IsCloudFrontEnabled
  {
    get
    {
      // IsCloudFrontEnabled returns false, so both CloudFront listing methods skip their requests
      // and return empty collections.
      return false;
    }
  }

  private Dictionary<string, ListEntry> ListCloudFrontDistributions()
  {
    Dictionary<string, ListEntry> distributions = null;
    if (IsCloudFrontEnabled)
    {
      try
      {
        // When CloudFront is enabled, the request is skipped once the account is known not to be
        // signed up. That case sets the flag, other errors are only logged, and a null result
        // becomes an empty dictionary.
        if (_cloudFrontUnavailable != true)
        {
          CloudFrontApi api = S3ClientFactory.CreateSigner(Credentials);
          if (api != null)
            distributions = api.ListStreamingDistributions();
        }
      }
      catch (NotSignedInCloudFrontException)
      {
        LogFacade.Info3(Resources.strNotSignedUpForCloudFront);
        _cloudFrontUnavailable = true;
      }
      catch (Exception ex)
      {
        LogFacade.Error2(Resources.strFaildToListCloudFrontDistributions, ex);
      }
    }
    if (distributions == null)
      distributions = new Dictionary<string, ListEntry>();
    return distributions;
  }

  private List<DistributionConfig2> ListDistributionConfigs()
  {
    List<DistributionConfig2> configs = null;
    if (IsCloudFrontEnabled)
    {
      try
      {
        // This has the same guards as ListCloudFrontDistributions but returns distribution
        // configs, with an empty list instead of null.
        if (_cloudFrontUnavailable != true)
        {
          CloudFrontApi api = S3ClientFactory.CreateSigner(Credentials);
          if (api != null)
            configs = api.ListDistributionTags();
        }
      }
      catch (NotSignedInCloudFrontException)
      {
        LogFacade.Info3(Resources.strNotSignedUpForCloudFront);
        _cloudFrontUnavailable = true;
      }
      catch (Exception ex)
      {
        LogFacade.Error2(Resources.strFaildToListCloudFrontDistributions, ex);
      }
    }
    if (configs == null)
      configs = new List<DistributionConfig2>();
    return configs;
  }

  private CloudFolder FindOrCreateFolder(string path, bool quick)
  {
    // This waits in 100 ms sleeps until any running listing finishes, with no timeout, so the
    // caller blocks for as long as the listing takes.
    while (IsBusy())
    {
      System.Threading.Thread.Sleep(100);
    }
    if (_parent == null)
      path = path.Substring(0, path.Length - 1);
    CloudFolder folder;
    string key = PathUtil.GetName(path);
    if (Entries != null && Entries.ContainsKey(key))
    {
      // An existing entry is reused and must be a CloudFolder, or the cast throws.
      folder = (CloudFolder)Entries[key];
    }
    else if (BucketName == null)
    {
      BucketItem bucket = new BucketItem(GetSession(), path);
      if (!quick)
      {
        // Unless quick is set, a new bucket item collects the distributions whose origin name
        // equals the GetString276 format of the bucket, and the configs that have an origin whose
        // BaseDomainName is the bucket name.
        Dictionary<string, ListEntry> distributions = ListCloudFrontDistributions();
        string origin = string.Format(StringTable.GetString276(), path);
        string bucketName = path;
        bucket.DistributionMap = new Dictionary<string, RuleResult>();
        foreach (ListEntry entry in distributions.Values)
        {
          if (entry.GetOrigin() != null && ((ElementBase)entry.GetOrigin()).GetName() == origin)
            bucket.DistributionMap.Add(entry.GetId(), new RuleResult(entry));
        }
        bucket.DistributionConfigs = new List<DistributionConfig2>();
        List<DistributionConfig2> configs = ListDistributionConfigs();
        foreach (DistributionConfig2 config in configs)
        {
          if (config.Origins != null)
          {
            foreach (Origin item in config.Origins.Items)
            {
              if (item.BaseDomainName == bucketName)
              {
                bucket.DistributionConfigs.Add(config);
                break;
              }
            }
          }
        }
      }
      folder = bucket;
    }
    else
    {
      folder = new CloudFolder(GetSession(), BucketName, path);
    }
    return folder;
  }

  public override IParentItem GetFolder(string path, bool quick)
  {
    IParentItem folder = base.GetFolder(path, quick);
    // Unless quick is set, a non-root folder with no placeholder is rejected when the path
    // contains the GetString476 string. Otherwise it is accepted only if some object uses its
    // prefix, so folders that exist only through their contents still resolve.
    if (!quick && folder.GetParentFolder() != null && !folder.CheckExists)
    {
      if (path.Contains(StringTable.GetString476()))
        throw new Exception(string.Format(Resources.strFolderDoesNotExist, path));
      StorageClient client = GetS3Client();
      if (!client.IsPrefixInUse(((CloudFolder)folder).BucketName, ((CloudFolder)folder).Prefix))
        throw new Exception(string.Format(Resources.strFolderDoesNotExist, path));
    }
    return folder;
  }

  public override string FullPath
  {
    get
    {
      // FullPath joins the bucket and prefix with the GetString4 string, strips leading '/'
      // characters, and removes one trailing GetString4 string; an empty result stays empty.
      string path = (BucketName + StringTable.GetString4() + Prefix).TrimStart(new char[] { '/' });
      if (string.IsNullOrEmpty(path))
        return string.Empty;
      if (path.EndsWith(StringTable.GetString4()))
        return path.Substring(0, path.Length - 1);
      return path;
    }
  }

  public void SaveHeaders(HeaderSet headers)
  {
    SaveHeaders(headers, null);
  }

  public string CustomModifyDateHeaderName
  {
    get
    {
      return null;
    }
  }

  /// <summary>
  /// Lists the folder page by page and hands each page to the consumer, grouping chunks of one file together
  /// </summary>
  public override void ListIncremental(CancelToken state, IListingConsumer consumer)
  {
    // The busy flag is set for the listing, so Invalidate and Refresh defer their reset, and is
    // cleared in the finally block, so a listing that fails never leaves the folder marked busy.
    SetBusy(true);
    // _isActual is set at the start and again in finally, so the folder reads as valid during and
    // after the listing, even one that fails.
    _isActual = true;
    string groupPath = string.Empty;
    ObjectGroupItem group = null;
    try
    {
      InternalListBucketResult result = null;
      StorageClient client = GetS3Client();
      string marker = null;
      string currentKey = null;
      do
      {
        // Pages hold up to 1000 keys. When a truncated page has no next marker, the last object
        // key, or else the last common prefix, is used so the next request moves forward; a page
        // with neither throws instead of restarting from the beginning.
        result = client.ListBucketPage(BucketName, Prefix, marker, 1000, null, state);
        marker = result.Marker;
        if (result.IsTruncated && marker == null)
        {
          if (result.Objects.Count > 0)
            marker = result.Objects[result.Objects.Count - 1].GetKey();
          else if (result.CommonPrefixes.Count > 0)
            marker = result.CommonPrefixes[result.CommonPrefixes.Count - 1];
          else
            throw new Exception(StringTable.GetString1500());
        }
        List<CloudNode> items = new List<CloudNode>(result.Objects.Count);
        long pageSize = 0L;
        try
        {
          string prefix = Prefix ?? string.Empty;
          int prefixLength = prefix.Length;
          foreach (ObjectEntry obj in result.Objects)
          {
            currentKey = obj.GetKey();
            // Keys outside the prefix are ignored, and the folder's own key only marks it as
            // existing.
            if (string.IsNullOrEmpty(Prefix) || obj.GetKey().StartsWith(Prefix))
            {
              if (prefix == obj.GetKey())
              {
                listed = true;
                MetadataSet(StringTable.GetString1482(), true);
              }
              else
              {
                string rest = obj.GetKey().Substring(prefixLength);
                if (rest == null)
                {
                  LogFacade.WarnFormat5(StringTable.GetString1484(), obj.GetKey());
                }
                else if (rest.EndsWith(StringTable.GetString4()))
                {
                  CloudFolder folder = new CloudFolder(GetSession(), BucketName, obj.GetKey());
                  items.Add(folder);
                }
                else if (!ChunkManagerHelper.IsChunk(obj.GetKey()))
                {
                  // Chunks of one file come one after another in key order, so a plain file closes
                  // any open group and that group goes out on this page first.
                  if (group != null)
                  {
                    items.Add(group);
                    pageSize += group.Length;
                    groupPath = string.Empty;
                    group = null;
                  }
                  S3FileItem file = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
                  file.SetStorageClassName(obj.GetStorageClass());
                  file.SetComplete(true);
                  pageSize += file.Length;
                  // An incomplete file is hidden when ShowIncomplete is off, but its size is still
                  // counted in pageSize.
                  bool hidden = !ShowIncomplete && file.IsIncomplete;
                  if (!hidden)
                    items.Add(file);
                }
                else
                {
                  string originalPath = ChunkManagerHelper.GetOriginalPath(obj.GetKey());
                  // A chunk with a new original path closes the previous group and opens a new
                  // one, so each run of chunks forms one group.
                  if (string.Compare(originalPath, groupPath, StringComparison.Ordinal) != 0)
                  {
                    if (group != null)
                    {
                      items.Add(group);
                      pageSize += group.Length;
                    }
                    groupPath = originalPath;
                    group = new ObjectGroupItem(GetSession(), this, BucketName, originalPath, 0L, DateTime.MinValue);
                  }
                  if (group == null)
                    throw new Exception(string.Format(StringTable.GetString1501(), obj.GetKey(), groupPath));
                  S3FileItem part = new S3FileItem(GetSession(), this, BucketName, obj.GetKey(), obj.GetSize(), obj.GetLastModified(), obj.GetETag());
                  part.SetStorageClassName(obj.GetStorageClass());
                  group.AddChild(part);
                }
              }
            }
          }
          // A group still open at the end of a truncated page is carried into the next page and
          // emitted only where it ends or on the last page.
          if (!result.IsTruncated && group != null)
          {
            items.Add(group);
            pageSize += group.Length;
          }
        }
        catch (Exception ex)
        {
          // The key being processed is logged with the bucket and prefix, and the original
          // exception is rethrown unchanged.
          string message = string.Format(StringTable.GetString1502(), BucketName, Prefix, currentKey);
          LogFacade.Error2(message, ex);
          throw;
        }
        // Each page goes to the consumer with its item count and byte size, and it is marked
        // complete only when the listing is not truncated.
        consumer.OnItemsReceived(new ItemsChangedArgs(items.ToArray(), !result.IsTruncated, items.Count, pageSize, false));
      } while (result.IsTruncated);
    }
    finally
    {
      SetBusy(false);
      _isActual = true;
    }
  }

  public override StorageProviderBase GetAccountContext()
  {
    return GetSession();
  }

  public override bool HasChildren
  {
    get
    {
      lock (this)
      {
        if (!_hasChildren.HasValue)
        {
          // Once Entries exists, its count answers without a request.
          if (Entries != null)
          {
            _hasChildren = Entries.Count > 0;
          }
          else
          {
            if (BucketName == null)
              throw new Exception(StringTable.GetString1503());
            StorageClient client = GetS3Client();
            // A single-key listing is enough to know whether anything lies under the prefix. If
            // that key is the folder's own placeholder, false is returned without caching it, so
            // the next call asks again.
            InternalListBucketResult result = client.ListBucketPage(BucketName, Prefix, null, 1, null, null);
            if (result.Objects.Count == 1 && result.Objects[0].GetKey() == Prefix)
              return false;
            _hasChildren = result.Objects.Count > 0;
          }
        }
        return _hasChildren.Value;
      }
    }
  }

  public override CommandExecutor GetOperationWorker()
  {
    // Every folder returns the same PermissionCopyWorker instance.
    return PermissionCopyWorker.GetInstance();
  }

  /// <summary>
  /// CompareObjects orders by key, and for equal keys by last-modified time ascending, so two
  /// versions of "a.txt" sort oldest first. string.CompareTo compares using the current culture.
  /// </summary>
  private static int CompareObjects(ObjectEntry x, ObjectEntry y)
  {
    if (x.GetKey() == y.GetKey())
      return x.GetLastModified().CompareTo(y.GetLastModified());
    return x.GetKey().CompareTo(y.GetKey());
  }

  /// <summary>
  /// Plain keys name file entries and Key keys name group entries; GetEntryKey formats the two
  /// differently so both can exist for the same name.
  /// </summary>
  private enum KeyKind
  {
    Plain,
    Key,
  }
}
