/*
 * Wraps item metadata and a display name as a directory entry, either from given values or built
 * by Create from a remote item.
 */
using System;
using System.IO;
using TorbeRo.Base;

internal class ListedItem : IEntry
{
    private ItemMetadata metadata;
    private string name;

    private ListedItem()
    {
    }

    /// <summary>
    /// An entry of the given metadata under the given name.
    /// </summary>
    public ListedItem(ItemMetadata metadata, string name)
    {
        if (metadata == null)
        {
            throw new ArgumentNullException("metadata");
        }
        this.metadata = metadata;
        this.name = name;
    }

    /// <summary>
    /// Archive is always set and Directory is added for folders; all three timestamps take
    /// LastModified; a folder's size is 0 while a file's comes from GetSize, with allocation equal
    /// to size. The name passes through the translator's DecodePath when one is given, so with a
    /// CachedFolder translator "a:b" lists as "a%3Ab".
    /// </summary>
    public static ListedItem Create(IItem item, IPathTranslator translator)
    {
        if (item == null)
        {
            throw new ArgumentNullException("fileInfo");
        }
        var entry = new ListedItem();
        entry.metadata = new ItemMetadata();
        entry.metadata.IsDirectory = item is IFolder;
        entry.metadata.Attributes |= entry.metadata.IsDirectory ? FileAttributes.Directory : 0;
        entry.metadata.Attributes |= FileAttributes.Archive;
        entry.metadata.SetCreationTime(item.LastModified);
        entry.metadata.SetLastWriteTime(item.LastModified);
        entry.metadata.SetLastAccessTime(item.LastModified);
        entry.metadata.Size = item is IFolder ? 0 : ((IDataHandle)item).GetSize();
        entry.metadata.AllocationSize = entry.metadata.Size;
        entry.name = translator == null ? item.GetName() : translator.DecodePath(item.GetName());
        return entry;
    }
    public ItemMetadata GetInfo()
    {
        return metadata;
    }

    public string GetDisplayName()
    {
        return name;
    }

    public override string ToString()
    {
        return name;
    }
}
