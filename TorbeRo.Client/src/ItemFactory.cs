/// <summary>
/// Builds one cloud node from an FTP listing entry: directories become SubFolder, symbolic links
/// FileItem, and anything else CachedFile. Each is keyed by combining the parent's key (null when
/// there is no parent) with the entry's Permissions value.
/// </summary>
public class ItemFactory
{
    public static CloudNode Create(FtpStorageProvider provider, StorageFolder parent, FtpListEntry entry)
    {
        CloudNode item = null;

        var parentKey = (parent == null) ? null : parent.Key;

        if (entry.IsDirectory)
        {
            // The cast through object throws InvalidCastException unless parent is null or a
            // CachedFolder.
            SubFolder folder = new SubFolder(provider, (CachedFolder)(object)parent, PathHelper2.CombinePaths(parentKey, entry.Permissions));
            item = folder;
        }
        else
        {
            // Links get a FileItem, whose constructor assigns ObjectType.File, while other entries
            // stay a plain CachedFile; both copy size and file type.
            if (entry.IsSymbolicLink)
            {
                FileItem file = new FileItem(provider, PathHelper2.CombinePaths(parentKey, entry.Permissions));
                file.SetBaseSize(entry.Size);
                file.SetFileType(entry.FileType);

                item = file;
            }
            else
            {
                CachedFile cachedFile = new CachedFile(provider, PathHelper2.CombinePaths(parentKey, entry.Permissions));
                cachedFile.SetBaseSize(entry.Size);
                cachedFile.SetFileType(entry.FileType);

                item = cachedFile;
            }
        }

        // Set after every branch, so each created node gets its parent and timestamp.
        item.parent = parent;
        item.modifiedTime = entry.LastModified;

        return item;
    }
}
