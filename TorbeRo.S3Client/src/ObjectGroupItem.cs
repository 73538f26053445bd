using System;
using System.Collections.Generic;
using TorbeRo.Client.IO;

/// <summary>
/// A chunked object in a listing: the chunks of one object key shown as one file. Its size is the
/// sum of its chunks; it is complete once its chunk map is listed too.
/// </summary>
public class ObjectGroupItem : S3FileItem
{
    private readonly List<S3FileItem> parts = new List<S3FileItem>();

    internal ObjectGroupItem(S3Storage storage, IParentItem parent, string bucketName, string key, long size, DateTime lastModified)
        : base(storage, parent, bucketName, key, size, lastModified)
    {
    }

    /// <summary>Adds a chunk: the group's size grows by it and its date is the latest chunk's.</summary>
    internal override void AddChild(S3FileItem child)
    {
        lock (parts)
        {
            parts.Add(child);
            fileSize += child.GetLength();
            if (child.GetModifiedDate() > modifiedDate)
            {
                modifiedDate = child.GetModifiedDate();
            }
            if (ChunkManagerHelper.IsChunkMarker(child.GetKey()))
            {
                SetChunked(true);
            }
        }
    }

    /// <summary>
    /// Uploads a member of the group: the file is copied into the group's folder under its own
    /// name, and the copy becomes one of the group's chunks.
    /// </summary>
    public void AddObject(ArchiveObject file, ResumableRangeTracker token)
    {
        CloudNode copy = file.OpenWith((StorageFolder)this.GetParentFolder(), file.Name, token);
        S3FileItem part = copy as S3FileItem;
        if (part != null)
        {
            AddChild(part);
        }
    }

    /// <summary>The chunks, without the chunk map.</summary>
    public List<S3FileItem> GetVersions()
    {
        lock (parts)
        {
            return parts.FindAll(p => !ChunkManagerHelper.IsChunkMarker(p.GetKey()));
        }
    }

    /// <summary>The chunk map object; null when it was not listed.</summary>
    public S3FileItem GetLatestVersion()
    {
        lock (parts)
        {
            return parts.Find(p => ChunkManagerHelper.IsChunkMarker(p.GetKey()));
        }
    }
}
