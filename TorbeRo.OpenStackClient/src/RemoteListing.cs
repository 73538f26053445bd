/*
 * Lists a remote container folder's children page by page through a storage client and yields
 * folder and object entries as they are read. Subclasses supply the listing pattern, an optional
 * filter and a skip rule, and each call builds a fresh client for the stored container name. With
 * chunk transparency on, chunk-named objects are hidden and their byte counts are added to the
 * preceding base object's size. After each page, the entries collected from it are raised as one
 * portion, and paging continues with the page's last item hash while the page's IsLoaded flag is
 * true.
 */
using System.Collections.Generic;
using System.Linq;
using App.Text;
using TorbeRo.Client.Options;
using ListingOptions = CancelToken;
using StorageEntry = CloudNode;
using StorageFile = IOFile;
using StorageItem = StorageFolder;

public abstract class RemoteListing : RemoteFolder
{
	private readonly string containerName;

	protected override bool ComputeHasItems()
	{
		CloudStorageClient client = ClearFiles();
		// Asks for a single item with no token or marker, so it only tests whether anything exists
		// under the pattern.
		ContainerListing listing = client.ListItemsPage(GetPattern(), GetFilter(), null, 1, null, null, null);
		return listing.Objects.Count > 0 || listing.Subdirs.Count > 0;
	}

	protected RemoteListing(CloudProvider provider, StorageItem parent, string containerName, string path, bool? hasChildren)
		: base(provider, parent, path, hasChildren)
	{
		this.containerName = containerName;
	}

	public string ClearFolders()
	{
		return containerName;
	}

	protected CloudStorageClient ClearFiles()
	{
		return new CloudStorageClient(GetProvider(), ClearFolders());
	}

	protected abstract string GetPattern();

	protected abstract bool ShouldSkip(string name);

	protected virtual string GetFilter()
	{
		return null;
	}

    protected override IEnumerable<StorageEntry> ListChildren(ListingOptions options, bool isFlat) {
        var session = ClearFiles();

        string continuationToken = null;
        string marker = null;
        var filter = GetFilter();
        // The delimiter both marks folder objects by their trailing character and, outside flat
        // mode, groups deeper names into subdirectories.
        var delimiter = this.Settings.DefaultPathDelimiter.ToString();
        // The chunk group and its prefix live outside the page loop, so a run of chunks can extend
        // a base object from the previous page.
        StorageFile chunkGroup = null;
        string chunkPrefix = null;

        while (true) {
            // This is recreated for each page, so the duplicate check on subdirectories only
            // covers entries from the same page.
            var seenEntries = new Dictionary<string, StorageEntry>(1000);

            var listing = session.ListItemsPage(GetPattern(), filter, continuationToken, 1000, marker, isFlat ? null : delimiter, options);
            foreach (var currentItem in listing.Objects) {
                if (ShouldSkip(currentItem.Name)) {
                    continue;
                }

                // Objects carrying this content type or ending in the delimiter are yielded as
                // folder entries, not files.
                if (currentItem.ContentType == StringTable.GetString11() || currentItem.Name.EndsWith(delimiter)) {
                    var folderEntry = new TransferState(GetProvider(), this, ClearFolders(), GetPattern(), currentItem.Name, true);
                    seenEntries.Add(currentItem.Name, folderEntry);

                    yield return folderEntry;
                    continue;
                }

                var isChunkPart = false;
                if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency) {
                    if (ChunkNaming.IsChunkName(currentItem.Name)) {
                        isChunkPart = true;
                    }

                    if (chunkGroup != null) {
                        var baseName = PathHelper.B(currentItem.Name, ((Settings)this.GetProvider().GetSettings()).DefaultPathDelimiter);
                        if (ChunkNaming.IsAnyChunkName(currentItem.Name) && baseName.StartsWith(chunkPrefix)) {
                            // Checked addition throws OverflowException instead of wrapping when
                            // the summed size exceeds the type's range.
                            chunkGroup.SetBaseSize(checked(chunkGroup.GetBaseSize() + currentItem.Bytes));
                        } else {
                            // Any object that is not a matching chunk ends the current group.
                            chunkGroup = null;
                        }
                    }
                }

                // Skip chunk.
                if (isChunkPart) {
                    continue;
                }

                var chunkEntry = new ObjectLocation(this.GetProvider(), this, ClearFolders(), GetPattern(), currentItem, true);
                // This check only matters when chunk transparency is off, because chunk names are
                // skipped above when it is on. A non-chunk object starts a new group.
                if (!ChunkNaming.IsChunkName(currentItem.Name)) {
                    chunkGroup = chunkEntry;
                    chunkPrefix = PathHelper.B(currentItem.Name, ((Settings)GetProvider().GetSettings()).DefaultPathDelimiter);
                }
                seenEntries.Add(currentItem.Name, chunkEntry);

                yield return chunkEntry;
            }

            foreach (var currentFolder in listing.Subdirs) {
                var fileEntry = new TransferState(GetProvider(), this, ClearFolders(), GetPattern(), currentFolder.Name, isFlat ? true : (bool?)null);
                // A subdirectory is dropped when a folder object with the same key was already
                // yielded on this page.
                if (seenEntries.ContainsKey(fileEntry.Key)) {
                    continue;
                }

                seenEntries.Add(fileEntry.Key, fileEntry);
                yield return fileEntry;
            }

            RaisePortion(new ListingPortion(seenEntries.Values.ToArray(), !listing.IsLoaded, true));

            // The token is taken before the loop exits, and the loop keeps requesting pages only
            // while IsLoaded is true.
            continuationToken = listing.lastItemHash;
            if (!listing.IsLoaded) {
                break;
            }
        }
    }
}
