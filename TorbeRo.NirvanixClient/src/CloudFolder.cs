/*
 * Builds and caches a tree of cloud storage nodes: a virtual root that holds buckets (owned, plus
 * the names listed in SharedToMe), buckets, and folder prefixes inside a bucket, with files as
 * NirvanixFile children. LoadChildren fills a lazily created children dictionary, either directly
 * from ListBuckets or by handing MergeChildNames or MergePathTree to ListObjects as the per-page
 * callback. Each callback adds child nodes, updates the counters and raises a portion of items to
 * listeners. The children, populated, NeedsRefresh, isBusy and load-flag state is shared, and most
 * of it changes inside lock(this). ClearCache only flags NeedsRefresh while a listing is busy, and
 * the callbacks and GetItems act on that flag. The remaining members create, rename and delete
 * markers and buckets through the StorageClient, and build properties, metadata and URLs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Net;

using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.NirvanixClient.Nirvanix;
using TorbeRo.ShortUrl.Api;
using TorbeRo.NirvanixClient.Properties;
using CommandSession = CloudNode;
using CommandRequest = StorageFolder;
using ItemReference = IOFile;
using ProgressSink = ResumableRangeTracker;
using HeaderCollection = HeaderSet;
using IPathProvider = StorageProviderBase;
using CommandFactoryBase = CommandExecutor;
using ListingResponse = BucketListing;
using FolderEntry = BucketInfo;
using TraceLog = Logger;

/// <summary>
/// A null bucketName makes the node the root, an empty FolderPath makes it a bucket, and otherwise
/// FolderPath is the node's prefix inside bucketName (see the constructor).
/// </summary>
public class CloudFolder : CommandRequest, IWebFolder, IWebItem {

	private const string TraceSeparator = "/***************************** portion  trace content *****************************/";

	/// <summary>
	/// Incremented by the merge callbacks and AddFolderEntry; GetProperties zeroes and recounts it
	/// together with FileCount and TotalSize.
	/// </summary>
	protected int FolderCount;

	protected int FileCount;
	/// <summary>
	/// size in bytes
	/// </summary>
	protected long TotalSize;

	/// <summary>
	/// Copied onto folder children in MergeChildNames and read by FilterFiles and Metadata; a null
	/// value gives empty owner fields in Metadata.
	/// </summary>
	private ACLPrincipal owner;

	/// <summary>
	/// bucket name
	/// </summary>
	private string bucketName;
	/// <summary>
	/// Null or empty for the root and for buckets; the constructor derives entryName from it, and
	/// DeleteWith rewrites it on rename.
	/// </summary>
	protected string FolderPath;
	private string entryName;
	protected string PendingToken;
	/// <summary>
	/// Cached by ItemInfo and dropped only by ClearState(true).
	/// </summary>
	private ShareState shareState;

	/// <summary>
	/// Returned by IsDirectory; set by the merge callbacks, and reset by LoadChildren once
	/// ListObjects returns and by ClearState.
	/// </summary>
	protected bool IsListed;
	/// <summary>
	/// Set by Invalidate when a reset is asked for during a listing; MergeChildNames then discards
	/// the children, and GetItems returns an empty result and clears it.
	/// </summary>
	protected bool NeedsRefresh;
	/// <summary>
	/// Created on first use by GetBucketFolder when no ancestor is a bucket, then reused.
	/// </summary>
	private CloudFolder rootFolder;
	private Dictionary<string, bool> loadFlags;
	/// <summary>
	/// Null means "not loaded": LoadChildren lists only while it is null, and ClearState sets it
	/// back to null to force a new listing.
	/// </summary>
	private Dictionary<string, CommandSession> children;
	/// <summary>
	/// Written without a lock; FindChild polls it and Invalidate reads it to choose between
	/// deferring and clearing.
	/// </summary>
	private bool isBusy;

	/// <summary>
	/// Returns the live dictionary, not a copy, and may return null before loading or after a
	/// reset.
	/// </summary>
	internal Dictionary<string, CommandSession> GetChildren2() {
		return children;
	}

	internal void SetChildren(Dictionary<string, CommandSession> j) {
		children = j;
	}

	private BucketAcl GetAcl() {
		return (BucketAcl)acl;
	}

	/// <summary>
	/// Creates the dictionary on first use; afterwards the indexer adds or overwrites the key.
	/// </summary>
	private void SetLoadFlag(string j, bool o) {
		lock (this) {
			if (loadFlags == null) {
				loadFlags = new Dictionary<string, bool>();
				loadFlags.Add(j, o);
			} else {
				loadFlags[j] = o;
			}
		}
	}

	/// <summary>
	/// A key never set reads as false; the first call on a null dictionary also stores that false.
	/// </summary>
	private bool GetLoadFlag(string j) {
		lock (this) {
			if (loadFlags == null) {
				loadFlags = new Dictionary<string, bool>();
				loadFlags.Add(j, false);
				return false;
			} else if (loadFlags.ContainsKey(j)) {
				return loadFlags[j];
			} else {
				return false;
			}
		}
	}

	private void ClearLoadFlags() {
		lock (this)
		{
			if (loadFlags == null) {
				loadFlags = new Dictionary<string, bool>();
			} else {
				loadFlags.Clear();
			}
		}
	}

	internal string GetBucketName() {
		return bucketName;
	}

	internal void SetBucketName(string j) {
		bucketName = j;
	}

	/// <summary>
	/// Each operation asks ClientFactory for a client built from the current Settings, and keeps it
	/// only for that operation.
	/// </summary>
	protected StorageClient GetApiClient() {
		return ClientFactory.CreateClient(Settings);
	}

	/// <summary>
	/// Builds diagnostic text for ContentPreviewException; a null dictionary gives an empty string.
	/// </summary>
	private string DumpKeys(Dictionary<string, CommandSession> j) {
		StringBuilder o = new StringBuilder();

		if (j == null) {
			return string.Empty;
		}

		foreach (string p in j.Keys) {
			o.Append(p);
			o.AppendLine();
		}
		return o.ToString();
	}

	/// <summary>
	/// Every element is cast to string by the foreach, so this overload expects an enumerable of
	/// strings.
	/// </summary>
	private string DumpLines(System.Collections.IEnumerable j) {
		StringBuilder o = new StringBuilder();

		foreach (string p in j) {
			o.Append(p);
			o.AppendLine();
		}
		return o.ToString();
	}

	private string DumpLines(IEnumerable<string> j) {
		StringBuilder o = new StringBuilder();

		foreach (string p in j) {
			o.Append(p);
			o.AppendLine();
		}
		return o.ToString();
	}

	private string DumpEntries(IEnumerable<ObjectEntry> j) {
		StringBuilder o = new StringBuilder();

		foreach (ObjectEntry p in j) {
			o.Append(p.GetKey());
			o.AppendLine();
		}
		return o.ToString();
	}

	private string DumpEntries(ReadOnlyList<DatedEntry, string> j) {
		StringBuilder o = new StringBuilder();

		foreach (DatedEntry p in j) {
			o.Append(p.GetBucketName());
			o.AppendLine();
		}
		return o.ToString();
	}

	/// <summary>
	/// for paging view results callback works. For root bucket and subfolder
	/// </summary>
	/// <param name="o"></param>
	/// <returns>a flag which determines for how long to keep the loop</returns>
	protected virtual bool MergeChildNames(ReadOnlyList<string> j, List<ObjectEntry> o, bool p) {
		// Handles one page of a delimited listing. The first pass adds a CloudFolder for each
		// prefix name in j, and the second adds a folder or file child for each object entry in o.
		// Both passes run under the lock, so a page is merged as one unit. After the lock, every
		// current child is raised as one portion, with p passed through to ItemCollection.
		TraceLog.A(ResourceText.ResourceStrings.DC(), j.Count, o.Count);
		TraceLog.A(ResourceText.ResourceStrings.Dc(), bucketName, FolderPath);
		string q = string.Empty;
		lock (this) {
			try {
				foreach (string r in j) {
					// s marks a prefix name ending in DD() whose object entry also arrives in o,
					// with a key such that key + A() equals the name; that name is skipped here
					// and the second pass adds it from its entry.
					bool s = false;
					if (r.EndsWith(ResourceText.ResourceStrings.DD())) {
						foreach (ObjectEntry t in o) {
							if (r.Equals(t.GetKey() + ResourceText.ResourceStrings.A())) {
								s = true;
								break;
							}
						}
					}
					if (!s) {
						CloudFolder u = new CloudFolder(Settings, bucketName, FolderPath + r);
						u.owner = owner;
						// FolderPath + r equals FolderPath only when r is empty, so the folder
						// would list itself; that child is dropped.
						if (u.FolderPath == FolderPath) {
							u = null;
							continue;
						}
						u.parent = this;
						if (ResourceText.ResourceStrings.A() == r) {
							u.SetKind(ObjectType.File);
						} else {
							u.SetKind(ObjectType.Folder);
						}
						// q keeps the last added name so the error text can show where merging
						// stopped.
						q = r;
						// Dictionary.Add throws on a duplicate name, and the catch below wraps
						// that in a ContentPreviewException with the names and current keys.
						GetChildren2().Add(r, u);
					}
				}
			} catch (Exception v) {
				string w = string.Format(ResourceText.ResourceStrings.Dd(), q);
				w += string.Format(ResourceText.ResourceStrings.DE(), DumpLines(j));
				w += string.Format(ResourceText.ResourceStrings.De(), DumpKeys(GetChildren2()));
				Exception x = new ContentPreviewException(v.Message, v, w);
				TraceLog.b(ResourceText.ResourceStrings.DF(), v);
				TraceLog.b(w);
				throw x;
			}

			q = string.Empty;
			try {
				foreach (ObjectEntry y in o) {
					// Any entry in o marks this folder as listed and sets the Df() flag, so
					// IsDirectory returns IsListed without redoing its first-read step.
					this.IsListed = true;
					SetLoadFlag(ResourceText.ResourceStrings.Df(), true);
					TotalSize = TotalSize + y.GetSize();
					string z = y.GetKey();
					// Drops the bucket name and one more character. Example: bucket "docs" and key
					// "docs/a/b.txt" give Substring(5) = "a/b.txt".
					if (!string.IsNullOrEmpty(bucketName) && y.GetKey().StartsWith(bucketName)) {
						z = y.GetKey().Substring(bucketName.Length + 1);
					}
					string aa = PathHelper.B(z, Settings.DefaultPathDelimiter);
					if (!GetChildren2().ContainsKey(aa)) {
						bool ab = false;
						// Keys ending in A() become folder children, and all others become
						// NirvanixFile children.
						ab |= y.GetKey().EndsWith(ResourceText.ResourceStrings.A());
						if (ab) {
							CloudFolder ac = new CloudFolder(Settings, bucketName, z);
							ac.entryName = aa;
							ac.parent = this;
							ac.modifiedTime = y.GetLastModified();
							bool ad = false;
							// Besides the key check, existing children are scanned for a
							// CloudFolder with the same entryName, so a folder already added under
							// another key is not added twice; only a new folder increments
							// FolderCount.
							foreach (KeyValuePair<string, CommandSession> ae in GetChildren2()) {
								CloudFolder af = ae.Value as CloudFolder;
								if (af != null && af.entryName == ac.entryName) {
									ad = true;
									break;
								}
							}
							if (!ad && !GetChildren2().ContainsKey(aa)) {
								GetChildren2().Add(aa, ac);
								FolderCount = FolderCount + 1;
							}
						} else {
							EnsureChildren();
							if (!GetChildren2().ContainsKey(aa)) {
								NirvanixFile ag = new NirvanixFile(Settings, this, bucketName, z, y.GetSize(), y.GetLastModified(), y.GetOwner());
								GetChildren2().Add(aa, ag);
								FileCount = FileCount + 1;
							}
						}
					}
				}
			} catch (Exception ah) {
				string ai = string.Format(ResourceText.ResourceStrings.DG(), q);
				ai += ai = string.Format(ResourceText.ResourceStrings.Dg(), DumpEntries(o));
				ai += string.Format(ResourceText.ResourceStrings.De(), DumpKeys(GetChildren2()));
				Exception aj = new ContentPreviewException(ah.Message, ah, ai);

				TraceLog.b(ResourceText.ResourceStrings.DF(), ah);
				TraceLog.b(ai);
				throw aj;
			}
		}

		EnsureChildren();

		{
			// The values are copied into an array so the raised portion does not change when later
			// pages alter the dictionary.
			CommandSession[] ak = new CommandSession[GetChildren2().Count];
			GetChildren2().Values.CopyTo(ak, 0);
			{
				// If a reset was asked for during this listing, nothing is raised: the children
				// are dropped, populated is cleared, and true is returned, which is what IsLast
				// gives for a final portion.
				if (!NeedsRefresh) {
					ItemCollection al = new ItemCollection(ak, p);
					RaisePortion(al);
					return al.IsLast();
				} else {
					this.populated = false;
					SetChildren((Dictionary<string, CommandSession>)null);

					return true;
				}
			}
		}
	}

	/// <summary>
	/// for paging view results callback works. For bucket includes subfolders callback works
	/// </summary>
	/// <param name="j"></param>
	/// <param name="o"></param>
	protected virtual bool MergePathTree(ReadOnlyList<string> j, List<ObjectEntry> o, bool p) {
		// Handles one page of an undelimited listing, where every key under the prefix arrives in
		// o. The method rebuilds the nested tree itself by walking the rest of each key one
		// segment at a time and creating intermediate folders on the way.
		TraceLog.A(ResourceText.ResourceStrings.DH(), j.Count, o.Count);
		TraceLog.A(ResourceText.ResourceStrings.Dc(), bucketName, FolderPath);

		string r = string.Empty;
		lock (this) {
			foreach (string q in j) {
				// Each prefix name becomes a folder child built from a placeholder entry (current
				// time, size 0). The key passed equals the entry key, so AddFolderEntry gives it
				// Folder kind.
				AddFolderEntry(new ObjectEntry(q, DateTime.Now, ResourceText.ResourceStrings.Dh(), 0, ResourceText.ResourceStrings.Dh(), null), q);
			}

			try {
				// s is the full key of this folder's own marker object, and t is its length; the
				// remainder of every child key starts at t.
				string s = bucketName + ResourceText.ResourceStrings.A() + FolderPath;
				int t = s.Length;
				foreach (ObjectEntry u in o)
				{
					// Entries outside this folder's prefix are ignored, unless FolderPath is
					// empty, in which case every entry is taken.
					if (String.IsNullOrEmpty(FolderPath) || u.GetKey().StartsWith(bucketName + ResourceText.ResourceStrings.A() + FolderPath))
					{
						if (s == u.GetKey()) {
							this.IsListed = true;
							SetLoadFlag(ResourceText.ResourceStrings.Df(), true);
							continue;
						}

						TotalSize = TotalSize + u.GetSize();

						// Example: the remainder "a/b/c.txt" gives v = 1 and adds folder "a/"
						// under this node, then "b/" under "a/". Then "c.txt" has no slash, so the
						// file is added to the innermost node under its key minus the bucket name.
						int v = -1;
						CloudFolder w = this;
						string x = u.GetKey().Substring(t);
						do {
							try {
								v = x.IndexOf('/');
							} catch {
							}
							if (v < 0) {
								// file found
								w.AddFileEntry(u, u.GetKey().Substring(bucketName.Length + 1));
								break;
							}
							// A slash at the last position means the entry is itself a folder
							// marker, so the folder is added and marked listed instead of
							// descending further.
							if ((v + 1) == x.Length) {
								// found folder
								CloudFolder y = (CloudFolder)w.AddFolderEntry(u, u.GetKey());
								y.IsListed = true;
								y.SetLoadFlag(ResourceText.ResourceStrings.DI(), true);
								break;
							}
							// found folder path
							CommandSession z = w.AddFolderEntry(u, w.FolderPrefix() + x.Substring(0, v + 1));
							// Later segments of the same key are added under the folder just found
							// or created, not under this node.
							w = (CloudFolder)z;
							w.SetLoadFlag(ResourceText.ResourceStrings.DI(), true);

							x = x.Substring(v + 1);
						} while (v > 0);
					}
				}
			}
			catch (Exception aa)
			{
				string ab = string.Format(ResourceText.ResourceStrings.DG(), r);
				ab += ab = string.Format(ResourceText.ResourceStrings.Dg(), DumpEntries(o));
				ab += string.Format(ResourceText.ResourceStrings.De(), DumpKeys(GetChildren2()));
				Exception ac = new ContentPreviewException(aa.Message, aa, ab);

				TraceLog.b(ResourceText.ResourceStrings.Dc(), bucketName, FolderPath);
				TraceLog.b(ResourceText.ResourceStrings.Di(), aa);
				TraceLog.b(ab);
				throw ac;
			}
		}

		EnsureChildren();

		{

			// The portion is built from this node's direct children only: SelectFolders gives
			// folders and FilterFiles gives files. populated is set before the portion is raised.
			CommandSession[] ad = SelectFolders(null, SearchOption.AllDirectories);
			{
				ItemReference[] ae = this.FilterFiles(null, SearchOption.AllDirectories);
				{
					CommandSession[] af = new CommandSession[ad.Length + ae.Length];
					ad.CopyTo(af, 0);
					ae.CopyTo(af, ad.Length);

					this.populated = true;
					{
						ItemCollection ag = new ItemCollection(af, p);
						RaisePortion(ag);
						return ag.IsLast();
					}
				}
			}
		}
	}

	private void EnsureChildren() {
		if (GetChildren2() == null) {
			SetChildren(new Dictionary<string, CommandSession>());
		}
	}

	/// <summary>
	/// Returns the existing child when key o is present. Otherwise it creates a child at FolderPath
	/// + o, Folder kind when the entry key equals o, and File kind otherwise. The new child
	/// immediately runs LoadChildren(false), so every folder created here makes its own delimited
	/// listing request.
	/// </summary>
	private CommandSession AddFolderEntry(ObjectEntry j, string o) {
		EnsureChildren();

		if (GetChildren2().ContainsKey(o)) {
			return GetChildren2()[o];
		}

		CloudFolder p = new CloudFolder(Settings, bucketName, FolderPath + o);
		p.SetKind(j.GetKey() == o ? ObjectType.Folder : ObjectType.File);
		p.parent = this;
		p.modifiedTime = j.GetLastModified();
		GetChildren2().Add(o, p);
		p.LoadChildren(false);
		FolderCount = FolderCount + 1;
		return p;
	}

	/// <summary>
	/// Existing keys are ignored, so FileCount counts each distinct key once.
	/// </summary>
	private void AddFileEntry(ObjectEntry j, string o) {
		EnsureChildren();

		if (GetChildren2().ContainsKey(o)) {
			return;
		}

		NirvanixFile p = new NirvanixFile(Settings, this, bucketName, o, j.GetSize(), j.GetLastModified(), j.GetOwner());
		GetChildren2().Add(o, p);
		FileCount = FileCount + 1;
	}

	/// <summary>
	/// listing of a folder without callback, so result is available as soon as function return it
	/// </summary>
	public virtual void LoadChildren(bool j) {
		// Loads only when children is null. j true loads the full tree: buckets load recursively,
		// and a bucket or folder uses the undelimited listing. isBusy stays true for the whole
		// load and is cleared again on every error path before the wrapped exception is thrown.
		TraceLog.A(ResourceText.ResourceStrings.DJ());
		TraceLog.A(ResourceText.ResourceStrings.Dj(), bucketName, FolderPath, j);

		if (GetChildren2() != null) {
			return;  // it have been modified not in query
		}
		// The busy flag makes a concurrent Invalidate defer its reset and makes FindChild wait.
		SetIsBusy(true);
		this.populated = false;
		SetChildren(new Dictionary<string, CommandSession>());
		StorageClient jz = GetApiClient();
		// A null bucketName is the root node, whose children are buckets rather than objects.
		if (bucketName == null) {
			lock (this) {
				string aa = string.Empty;
				ListingResponse dt = null;
				try {
					dt = jz.ListBuckets();

					foreach (FolderEntry dq in dt.Buckets) {
						CloudFolder jp = new CloudFolder(Settings, dq.GetBucketName(), null);
						jp.parent = this;
						jp.TotalSize = 0;
						jp.IsVirtualNode = true;
						jp.modifiedTime = dq.GetCreatedUtc();
						// The constructor gives a bucket node Bucket kind, and this overrides it
						// with Folder for buckets listed here.
						jp.SetKind(ObjectType.Folder);
						aa = dq.GetBucketName();
						GetChildren2().Add(dq.GetBucketName(), jp);
						// With j, each bucket is fully loaded in turn while this root stays
						// locked.
						if (j) 
							jp.LoadChildren(true);
					}
				} catch (Exception ab) {
					SetIsBusy(false);
					string ac = string.Format(ResourceText.ResourceStrings.DK(), aa);
					if (dt != null)
						ac = ac + string.Format(ResourceText.ResourceStrings.Dk(), DumpLines((System.Collections.IEnumerable)dt.Buckets));
					ac = ac + string.Format(ResourceText.ResourceStrings.DL(), DumpKeys(GetChildren2()));
					TorbeRo.Base.Exceptions.ContentPreviewException ad = new TorbeRo.Base.Exceptions.ContentPreviewException(ab.Message, ab, ac);
					TraceLog.b(ResourceText.ResourceStrings.Dc(), bucketName, FolderPath);
					TraceLog.b(ResourceText.ResourceStrings.Dl(), ab);
					TraceLog.b(ac);
					throw ad;
				}
				aa = string.Empty;
				TorbeRo.Client.Options.NirvanixSettings ae = (TorbeRo.Client.Options.NirvanixSettings)Settings;
				try
				{
					// Names from SharedToMe become ExternalBucket children; empty names and names
					// already present are skipped.
					foreach (string af in ae.SharedToMe) {
						if (!string.IsNullOrEmpty(af) && !GetChildren2().ContainsKey(af)) {
							CloudFolder ag = new CloudFolder(Settings, af, null);
							ag.parent = this;
							ag.TotalSize = 0;
							ag.IsVirtualNode = true;
							ag.SetKind(ObjectType.ExternalBucket);
							aa = af;
							GetChildren2().Add(af, ag);
							if (j) 
								ag.LoadChildren(true);
						}
					}
				} catch (Exception ah) {
					SetIsBusy(false);
					string ai = ResourceText.ResourceStrings.DM();
					ai = ai + string.Format(ResourceText.ResourceStrings.Dm(), aa);
					ai += string.Format(ResourceText.ResourceStrings.DN(), DumpLines(ae.SharedToMe));
					ai += string.Format(ResourceText.ResourceStrings.De(), DumpKeys(GetChildren2()));
					TorbeRo.Base.Exceptions.ContentPreviewException aj = new TorbeRo.Base.Exceptions.ContentPreviewException(ah.Message, ah, ai);
					TraceLog.b(ResourceText.ResourceStrings.Dc(), bucketName, FolderPath);
					TraceLog.b(ResourceText.ResourceStrings.Dl(), ah);
					TraceLog.b(ai);
					throw aj;
				}

			}

			// The root raises all of its buckets at once as one final portion.
			CloudFolder[] ak = new CloudFolder[GetChildren2().Count];
			GetChildren2().Values.CopyTo(ak, 0);
			ItemCollection al = new ItemCollection(ak, true);
			RaisePortion(al);
		} else {
			lock (this) {
				string am = (string.IsNullOrEmpty(FolderPath)) ? string.Empty : FolderPath;
				Fn<ReadOnlyList<string>, List<ObjectEntry>, bool, bool> an = null;
				try {
					// j false passes A() as the third ListObjects argument and merges pages with
					// MergeChildNames; j true passes null and merges with MergePathTree.
					if (!j) {
						an = new Fn<ReadOnlyList<string>, List<ObjectEntry>, bool, bool>(MergeChildNames);
						jz.ListObjects(bucketName, am, ResourceText.ResourceStrings.A(), an, null);
					} else {
						an = new Fn<ReadOnlyList<string>, List<ObjectEntry>, bool, bool>(MergePathTree);
						jz.ListObjects(bucketName, am, null, an, null);
					}
				} catch (Exception ao) {
					this.SetIsBusy(false);
					TraceLog.b(ResourceText.ResourceStrings.Dn(), bucketName, FolderPath, am);
					TraceLog.b(ResourceText.ResourceStrings.DO(), ao);
					throw;
				}
				// This runs after ListObjects returns, so it clears the listed state and the load
				// flags that the callbacks set.
				IsListed = false;
				ClearLoadFlags();
			}
		}
		this.populated = true;

		// An empty result still raises one empty, final portion, so listeners get completion.
		if (GetChildren2() != null && GetChildren2().Count == 0)
		{
			RaisePortion(new ItemCollection(new CommandSession[0], true));
		}
		SetIsBusy(false);
	}

	public override string Name {
		get {
		return entryName;
		}
	}

	#region ctors

	internal CloudFolder(Settings j) : this(j, null, null) {
	}

	public CloudFolder(Settings j, string o, string p)
		: base() {
		// Every node starts as a virtual node, which SelectFolders includes and FilterFiles skips.
		IsVirtualNode = true;
		SetSettings(j);
		bucketName = o;
		SetKind(ObjectType.Folder);
		// A null or empty bucket name gives the root: it is named by Resources.strRoot, has
		// VirtualRoot kind, and keeps a null FolderPath.
		if (string.IsNullOrEmpty(o)) {
			this.entryName = Resources.strRoot;
			SetKind(ObjectType.VirtualRoot);
			return;
		}

		FolderPath = p;
		if (!string.IsNullOrEmpty(p)) {
			// The last character of p is dropped before splitting, so p is expected to end in one
			// delimiter. Example: "a/b/" becomes "a/b", whose split gives the name "b". The path
			// "/" gives an empty segment, which is replaced with A().
			string[] q = p.Substring(0, p.Length - 1).Split('/');
			int r = q.Length;
			entryName = q[--r];
			if (string.Empty == this.entryName) {
				entryName = ResourceText.ResourceStrings.A();
			}
		} else {
			// An empty path gives a bucket node named after the bucket.
			entryName = o;
			SetKind(ObjectType.Bucket);
		}
	}
	#endregion

	protected bool IsVirtualNode;

	/// <summary>
	/// Writes a zero-length object at the folder's marker key; the root does nothing.
	/// </summary>
	public override void RefreshCore(ProgressSink j) {
		if (bucketName != null) {
			this.GetApiClient().PutObject(bucketName, FolderPath.TrimEnd('/') + ResourceText.ResourceStrings.A(), new CaseInsensitiveDictionary(false), null, new byte[0], j);
		}
	}

	/// <summary>
	/// On the root, FolderPath is passed as the new bucket name; otherwise the folder's marker
	/// object is written.
	/// </summary>
	public void CreateFolderIn(BucketLocation j, ProgressSink o) {
		if (bucketName == null) {
			this.CreateBucket(this.FolderPath, j, o);
		}
		else {
			this.GetApiClient().PutObject(bucketName, FolderPath.TrimEnd('/') + ResourceText.ResourceStrings.A(), new CaseInsensitiveDictionary(false), null, new byte[0], o);
		}
	}

	public override CommandRequest CreateFolder(string j, ProgressSink o) {
		return CreateFolderAt(j, BucketLocation.US, o);
	}

	/// <summary>
	/// The returned node is new and is not added to children, so a loaded listing does not show it
	/// until it is reloaded.
	/// </summary>
	public CommandRequest CreateFolderAt(string j, BucketLocation o, ProgressSink p) {
		if (bucketName == null) {
			return this.CreateBucket(j, o, p);
		} else {
			string q = FolderPrefix() + j + ResourceText.ResourceStrings.A();
			this.GetApiClient().PutObject(bucketName, q, new CaseInsensitiveDictionary(false), null, new byte[0], p);
			return new CloudFolder(Settings, bucketName, q);
		}
	}

	private CommandRequest CreateBucket(string j, BucketLocation o, ProgressSink p) {
		StorageClient q = this.GetApiClient();
		// The name is trimmed of '/' at both ends, e.g. "/photos/" becomes "photos".
		string r = j.Trim('/');
		// Only EU and US create a bucket; any other location creates nothing, yet a node for the
		// bucket is still returned.
		switch (o) {
			case TorbeRo.Client.IO.BucketLocation.EU:
				q.CreateBucket(r, Datacenter.EU);
				break;
			case TorbeRo.Client.IO.BucketLocation.US:
				q.CreateBucket(r, Datacenter.US);
				break;
		}
		return new CloudFolder(Settings, r, null);
	}

	public override void SetAutoRefresh(bool j) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Loads on demand. If HasPortionHandlers is true right after loading, the method returns an
	/// empty array instead of selecting.
	/// </summary>
	public override CommandRequest[] SearchFolders(string j, SearchOption o) {
		CommandRequest[] p = null;
		lock (this) {
			if (GetChildren2() == null) {
				LoadChildren(false);
				if (HasPortionHandlers)
					return new CommandRequest[0];
			}
			p = SelectFolders(j, o);
		}
		return p;
	}

	/// <summary>
	/// Only direct children are examined. A null or empty mask matches every virtual folder, and
	/// otherwise PathHelper.MatchesMask is tested against Name.
	/// </summary>
	private CommandRequest[] SelectFolders(string j, SearchOption o) {
		List<CloudFolder> p = new List<CloudFolder>();
		foreach (string q in GetChildren2().Keys)
		{
			CloudFolder r = GetChildren2()[q] as CloudFolder;
			if ((r != null) && r.IsVirtualNode)
			{
				if (string.IsNullOrEmpty(j) || PathHelper.MatchesMask(r.Name, j))
				{
					p.Add(r);
				}
			}
		}
		CloudFolder[] s = p.ToArray();
		return s;
	}

	public override ItemReference[] SearchFiles(string j, SearchOption o) {
		ItemReference[] p = null;
		lock (this) {
			if (GetChildren2() == null) {
				LoadChildren(false);
				if (HasPortionHandlers) {
					return new ItemReference[0];
				}
			}
			p = FilterFiles(j, o);
		}
		return p;
	}

	/// <summary>
	/// NirvanixFile children are taken without the mask check. A non-virtual folder child with a
	/// path is turned into a NirvanixFile, and the mask is tested against that file's Path.
	/// </summary>
	protected virtual ItemReference[] FilterFiles(string j, SearchOption o)
	{
		List<NirvanixFile> p = new List<NirvanixFile>();
		foreach (string q in GetChildren2().Keys)
		{
			if (GetChildren2()[q] is NirvanixFile) {
				p.Add((NirvanixFile)GetChildren2()[q]);
				continue;
			}
			CloudFolder r = GetChildren2()[q] as CloudFolder;
			if (r != null) {
				if (r.IsVirtualNode) {
					continue;
				}
				if (r.FolderPath == null) {
					continue;
				}
				NirvanixFile s = new NirvanixFile(Settings, this, r.GetBucketName(), r.FolderPath, r.TotalSize, r.modifiedTime, r.owner);
				if (string.IsNullOrEmpty(j) || PathHelper.MatchesMask(s.Path, j)) {
					p.Add(s);
				}
			}
		}
		NirvanixFile[] t = p.ToArray();
		return t;
	}

	/// <summary>
	/// Loads on demand. If a reset was deferred, it clears NeedsRefresh and isBusy, raises an empty
	/// final portion and returns nothing. Otherwise it returns subfolders followed by files.
	/// </summary>
	public override CommandSession[] GetItems(CancelToken j) {
		lock (this) {
			if (GetChildren2() == null) {
				LoadChildren(false);
			}
		}

		if (NeedsRefresh) {
			NeedsRefresh = false;
			SetIsBusy(false);
			RaisePortion(new ItemCollection(new CommandSession[0], true));
			return new CommandSession[0];
		}

		CommandRequest[] o = GetSubFolders((string)null);
		ItemReference[] p = GetFiles((string)null);
		CommandSession[] q = new CommandSession[o.Length + p.Length];
		o.CopyTo(q, 0);
		p.CopyTo(q, o.Length);
		return q;
	}

	/// <summary>
	/// After OpenWith, everything under the folder's prefix is listed. If more than one object
	/// remains, the source is kept. Otherwise, unless cancelled, RemoveWith deletes this folder's
	/// marker; a folder holding only its marker lists one entry and is removed.
	/// </summary>
	public override void TransferWith(CommandRequest j, string o, ProgressSink p) {
		OpenWith(j, o, p);
		StorageClient q = this.GetApiClient();
		string r = string.IsNullOrEmpty(FolderPath) ? FolderPath : FolderPath.TrimEnd('/') + ResourceText.ResourceStrings.A();
		ReadOnlyList<ObjectEntry, string> s = q.ListObjects(bucketName, r, null, p);
		if (1 < s.Count) {
			return;
		}
		if (p == null || !p.IsCancelled()) {
			this.RemoveWith(p);
		}
	}

	/// <summary>
	/// A bucket (empty FolderPath) passes FolderPath itself as the key, and a folder deletes its
	/// trimmed marker key.
	/// </summary>
	public override void RemoveWith(ProgressSink j) {
		StorageClient q = this.GetApiClient();
		if (string.IsNullOrEmpty(FolderPath)) {
			q.DeleteObject(bucketName, FolderPath);
		} else {
			q.DeleteObject(bucketName, FolderPath.TrimEnd('/') + ResourceText.ResourceStrings.A());
		}
	}

	public override string ToString() {
		return string.Format(ResourceText.ResourceStrings.Do(), this.bucketName, this.FolderPath);
	}

	public override void ClearCache() {
		Invalidate(true);
	}

	/// <summary>
	/// While a listing is busy, only NeedsRefresh is set, and the callbacks and GetItems act on it
	/// later. Otherwise the state is cleared under the lock. j also drops the ACL and share state.
	/// </summary>
	private void Invalidate(bool j) {
		if (IsBusy()) {
			this.NeedsRefresh = true;
			return;
		}
		lock (this) {
			ClearState(j);
		}
	}

	public bool IsBusy() {
		return isBusy;
	}

	public void SetIsBusy(bool j) {
		this.isBusy = j;
	}
	/// <summary>
	///  must be called from locked region
	/// </summary>
	/// <param name="j"></param>
	private void ClearState(bool j) {
		// The dictionary is cleared before being dropped, so code still holding it from
		// GetChildren2 sees it empty. The null then makes the next LoadChildren list again.
		this.populated = false;
		if (GetChildren2() != null) {
			GetChildren2().Clear();
			SetChildren((Dictionary<string, CommandSession>)null);
		}
		if (j) {
			acl = null;
			shareState = null;
		}
		ClearLoadFlags();
		this.IsListed = false;
		this.hidden = false;
		// populated ends up true, so IsReady reports ready after a reset.
		this.populated = true;
	}

	internal string FolderPrefix() {
		return string.Format(ResourceText.ResourceStrings.DP(), this.FolderPath);
	}

	/// <summary>
	/// Renames this folder. Without a parent node, a destination parent is built from the bucket
	/// name and the parent path of FullPath. After TransferWith, FolderPath becomes parent + A() +
	/// new name + A(), or only name + A() when GetParentPath returns nothing.
	/// </summary>
	public override void DeleteWith(string j, ProgressSink o) {
		CommandRequest p = (CommandRequest)this.Parent;
		if (p == null) {
			TorbeRo.Client.Options.Settings ae = Settings;
			string af = GetBucketName();

			string ag = this.FullPath.TrimEnd('/');

			p = new CloudFolder(ae, af, PathHelper.GetParentPath(ag, Settings.DefaultPathDelimiter) + ResourceText.ResourceStrings.A());
		}

		TransferWith(p, j, o);
		this.entryName = j;
		path = j;
		string q = FolderPath;

		string r = PathHelper.GetParentPath(q.TrimEnd('/'), Settings.DefaultPathDelimiter);

		if (string.IsNullOrEmpty(r)) {
			this.FolderPath = j + ResourceText.ResourceStrings.A();
			return;
		}
		this.FolderPath = r + ResourceText.ResourceStrings.A() + j + ResourceText.ResourceStrings.A();
	}

	/// <summary>
	/// Uses the same Do() format as ToString, then trims surrounding whitespace.
	/// </summary>
	public override string FullPath {
		get {
		return string.Format(ResourceText.ResourceStrings.Do(), bucketName, FolderPath).Trim();
		}
	}

	protected override void LoadAcl() {
		if (string.IsNullOrEmpty(FolderPath)) {
			acl = new BucketAcl(Settings, bucketName, FolderPath);
			return;
		}

		acl = new BucketAcl(Settings, bucketName, FolderPath);
	}

	public override bool IsDirectory {
		get {
		// The first read after a reset sets IsListed and records the Df() flag; later reads return
		// IsListed as the listing code left it.
		if (!GetLoadFlag(ResourceText.ResourceStrings.Df())) {
			TorbeRo.Client.Options.NirvanixSettings wp = (TorbeRo.Client.Options.NirvanixSettings)Settings;
			StorageClient jz = GetApiClient();
			try {
				IsListed = true;
			} catch { 
			} finally {
				SetLoadFlag(ResourceText.ResourceStrings.Df(), true);
			}
		}
		return this.IsListed;
		}
	}

	public bool IsReady() {
		return this.populated;
	}

	/// <summary>        
	/// only for root bucket and folder without virtual subfolder
	/// used in ClassCloud-provider (browser)
	/// </summary>
	/// <returns></returns>
	public override Dictionary<string, string> GetProperties(CancelToken j)
	{
		// Computed once and cached in properties. It lists every object under FolderPath and
		// rebuilds the three counters from that listing. A cancelled call leaves properties null,
		// so the next call lists again.
		if (properties == null) {
			properties = new Dictionary<string, string>();
			StorageClient jz = GetApiClient();
			string op = FolderPath;
			ReadOnlyList<ObjectEntry, string> aw = jz.ListObjects(bucketName, op, null, j);
			TotalSize = 0;
			FileCount = 0; FolderCount = 0;
			if (j != null && j.IsCancelled()) {
				properties = null;
				return properties;
			}
			foreach (ObjectEntry mv in aw) {
				TotalSize = TotalSize + mv.GetSize();
				// Keys ending in A() count as folders and all others as files, while TotalSize
				// adds the size of every entry. Example: entries of 10 and 0 bytes, the second a
				// marker, give one file, one folder and 10.
				if (mv.GetKey().EndsWith(ResourceText.ResourceStrings.A())) {
					FolderCount = FolderCount + 1;
					continue;
				}
				FileCount = FileCount + 1;
			}
			properties.Add(ResourceText.ResourceStrings.Dp(), Convert.ToString(FolderCount));
			properties.Add(ResourceText.ResourceStrings.DQ(), Convert.ToString(FileCount));
			properties.Add(ResourceText.ResourceStrings.Dq(), Convert.ToString(TotalSize));
		}
		return properties;
	}
	/// <summary>
	/// for bucket and folder 
	/// </summary>
	/// <returns></returns>
	public override System.Collections.Generic.Dictionary<string, string> Metadata {
		get {
		// Cached after the first read. The bucket name is always added; service metadata, owner
		// fields and bucket location are added only when IsDirectory is true, and the last three
		// only when Acl is non-null.
		if (metadata == null) {
			StorageClient jz = this.GetApiClient();
			string op = this.FolderPath;
			this.metadata = new System.Collections.Generic.Dictionary<string, string>();
			metadata.Add(ResourceText.ResourceStrings.DR(), this.bucketName);
			if (IsDirectory) {
				CaseInsensitiveDictionary d = jz.GetMetadata(bucketName, op);
				foreach (string p in d.Keys) {
					metadata.Add(p, d[p]);
				}
				if (Acl != null) {
					metadata.Add(ResourceText.ResourceStrings.Dr(), this.owner == null ? string.Empty : this.owner.Name);
					metadata.Add(ResourceText.ResourceStrings.DS(), this.owner == null ? string.Empty : this.owner.ID);
					metadata.Add(ResourceText.ResourceStrings.Ds(), string.Format(ResourceText.ResourceStrings.DP(), jz.GetBucketLocation(bucketName)));
				}
			}
		}
		return metadata;
		}
	}

	public ShareState ItemInfo() {
		// Only Bucket kind gets share state; ExternalBucket and folders get null. The value comes
		// from the bucket's logging settings and is cached until ClearState(true).
		if (ObjectType.Bucket != Kind) {
			return null;
		}

		if (shareState == null) {
			StorageClient jz = GetApiClient();
			shareState = ShareState.CreateFrom(this, jz.GetBucketLogging(this.bucketName));
		}
		return shareState;
	}

	public string GetUrl(UrlType j, string o, DateTime? p) {
		return GetUrl(j, o, p, false, false);
	}

	public string GetUrl(UrlType j, string o, DateTime? p, bool q, bool r) {
		// With neither flag, a File-kind node gets its BuildUrl result lowercased, and other kinds
		// use ClientFactory.BuildUrl with the expiry p. q takes precedence over r.
		if (!q && !r) {
			if (ObjectType.File == Kind) {
				return BuildUrl(j, o).ToLower();
			}

			return ClientFactory.BuildUrl(Settings, bucketName, FolderPath, o, j, p);
		} else {
			if (q) {
				return  BuildUrl(j, o) + ResourceText.ResourceStrings.DT();
			}

			if (r) {
				// The proxy is the default proxy when it is a WebProxy, and null otherwise because
				// of the "as" cast. The plain URL is built first, then shortened through TinyURL.
				ShortUrlHelper sh = new ShortUrlHelper(WebRequest.DefaultWebProxy as WebProxy);
				string url = GetUrl(j, o, p);
				url = sh.GetShortUrl(url, ShortUrlHelper.ShortenUrlSite.TinyURL);
				if (UrlType.Security == j && url.StartsWith(ResourceText.ResourceStrings.Dt())) {
					url = url.Insert(4, ResourceText.ResourceStrings.DU());
				}
				return url;
			}
			return string.Empty;
		}
	}

	public string BuildUrl(UrlType j, string o) {
		string p;
		// Without o, the template depends on the URL type. Buckets fill it with their Name and an
		// empty path, and other nodes with bucketName and FullPath. With o, o takes the first slot
		// instead.
		if (string.IsNullOrEmpty(o)) {
			switch(j) {
				case UrlType.Normal: 
					p = ResourceText.ResourceStrings.Du();
					break;
				default: 
					p = ResourceText.ResourceStrings.DV();
					break;
			}

			string u1;
			string v1;
			if (Kind == ObjectType.Bucket || Kind == ObjectType.ExternalBucket) {
				u1 = Name;
				v1 = string.Empty;
			} else {
				u1 = bucketName;
				v1 = FullPath;
			}

			return string.Format(p, u1, v1);
		}

		switch(j) {
			case UrlType.Normal: 
				p = ResourceText.ResourceStrings.Dv();
				break;
			default: 
				p = ResourceText.ResourceStrings.DW();
				break;
		}

		return string.Format(p, o, (Kind == ObjectType.Bucket || Kind == ObjectType.ExternalBucket) ? string.Empty : FullPath);
	}

	public CloudFolder GetBucketFolder() {
		CommandSession o = this;
		// Climbs Parent links to the nearest Bucket or ExternalBucket. With none, the fallback is
		// a cached node for bucketName, which has Bucket kind, or VirtualRoot kind when bucketName
		// is empty.
		while (null != o && ObjectType.Bucket != o.Kind && ObjectType.ExternalBucket != o.Kind) {
			o = o.Parent;
		}
		if (null == o) {
			if (rootFolder == null) {
				rootFolder = new CloudFolder(Settings, bucketName, null);
			}
			o = rootFolder;
		}
		return o as CloudFolder;
	}

	public override CommandSession[] GetItemsMatching(string j, CancelToken o) {
		lock (this) {
			// Resets while keeping the ACL and share state, then loads the full tree again before
			// returning all items.
			Invalidate(false);
			LoadChildren(true);
		}
		return GetAllItems();
	}

	public override ItemReference GetFile(string j) {
		// Builds the file node locally, with size 0 and DateTime.MinValue, and does not check that
		// the object exists.
		NirvanixFile aw = new NirvanixFile(Settings, this, bucketName, string.Format(ResourceText.ResourceStrings.Dw(), FolderPath, j), 0, DateTime.MinValue, null);
		return aw;
	}

	public override CommandRequest FromPathParts(string[] j) {
		if (j == null)
			throw new ArgumentNullException(ResourceText.ResourceStrings.DX());
		if (j.Length == 0)
			throw new ArgumentOutOfRangeException(ResourceText.ResourceStrings.DX());

		string ss = Settings.DefaultPathDelimiter.ToString();

		CloudFolder o;

		// At the root, one part names a shared root, and more parts make the first a bucket and
		// the rest its path. Example with delimiter '/': ["b","x","y"] gives bucket "b", path
		// "x/y/".
		if (null == bucketName) {
			if (1 == j.Length) {
				o = new ShareRootFolder(Settings, j[0]);
			} else {
				string path = string.Join(ss, j, 1, j.Length - 1) + ss;
				o = new CloudFolder(Settings, j[0], path);
			}
		} else {
			// Below the root, the parts are appended to FullPath, and a trailing delimiter is
			// added.
			string op = FullPath + string.Join(ss, j) + ss;
			o = new CloudFolder(Settings, this.bucketName, op);
		}
		return o;
	}

	public override CommandRequest GetChild(string j, bool o) {
		// The key built here is FolderPath + name + A(); FindChild adjusts it when this node has
		// no parent.
		CloudFolder ax = FindChild(FolderPath + j + ResourceText.ResourceStrings.A());
		// it is called only for copying, moving, renaming. Usually of file, but it can be
		// a folder during creation folders
		ax.parent = this;
		return ax;
	}

	private CloudFolder FindChild(string j) {
		// Sleeps in 100 ms steps with no timeout until this node's LoadChildren clears isBusy, so
		// the lookup sees complete children.
		while (IsBusy()) {
			System.Threading.Thread.Sleep(100);
		}
		if (null == parent) {
			// Without a parent, the A() suffix is cut off again, so the key matches the bucket
			// names stored as root children.
			j = j.Substring(0, j.Length - ResourceText.ResourceStrings.A().Length);
		}
		CloudFolder ax;
		if (GetChildren2() != null && GetChildren2().ContainsKey(j)) {
			ax = (CloudFolder)GetChildren2()[j];
		} else {
			// When the child is not loaded, a new detached node is returned: a bucket node under
			// the root, otherwise a folder in this bucket.
			if (bucketName == null) {
				ax = new CloudFolder(Settings, j, null);
			} else {
				ax = new CloudFolder(Settings, this.bucketName, j);
			}
		}
		return ax;
	}

	public override CommandRequest ResolvePath(string j, bool o) {
		CommandRequest op = base.ResolvePath(j, o);
		// Without o, a resolved node that has a parent but is not a directory fails with a plain
		// Exception carrying the Dx() message.
		if (!o && op.Parent != null && !op.IsDirectory)
			throw new Exception(string.Format(ResourceText.ResourceStrings.Dx(), j));
		return op;
	}

	public override string Key {
		get {
		// Joins bucket and path, trims leading '/' and drops one trailing character when the key
		// ends in A(). An empty result returns an empty string.
		string j = (bucketName + ResourceText.ResourceStrings.A() + FolderPath).TrimStart('/');
		if (string.IsNullOrEmpty(j))
			return string.Empty;
		if (j.EndsWith(ResourceText.ResourceStrings.A()))
			return j.Substring(0, j.Length - 1);
		return j;
		}
	}

	#region IWebItem Members

	/// <summary>
	/// None of the header members is supported; all throw except CustomModifyDateHeaderName, which
	/// returns null.
	/// </summary>
	public HeaderCollection Headers
	{
		get { throw new NotSupportedException(); }
	}

	public void SaveHeaders(HeaderCollection headers, ProgressSink callback)
	{
		throw new NotSupportedException();
	}

	public void HandleDateModifyHeader(ref CaseInsensitiveDictionary headers, DateTime date)
	{
		throw new NotSupportedException();
	}

	public string CustomModifyDateHeaderName
	{
		get {return null; }
	}

	#endregion
	/// <summary>
	/// The kind of connection this folder was reached through; a read-only one takes no commands
	/// that write (CommandFactory.CanWriteTo).
	/// </summary>
	public string ConnectionType { get; set; }

	public override IPathProvider GetChildren() {
		// Each call returns a new provider built from this node's Settings.
		return new NirvanixFolderProvider(Settings);
	}

	public override CommandFactoryBase GetItemState() {
		// Every folder shares the single CommandFactory.Instance.
		return CommandFactory.Instance;
	}
}
