using System.Collections.Generic;
using TorbeRo.Client.Chunks;

/// <summary>
/// The chunk naming of this part's client: 005's ChunkNaming (chunk names are the object key, the
/// chunk separator and the index; the chunk map names the set) under the names the S3 classes call.
/// </summary>
public class ChunkManagerHelper : ChunkNaming
{
    /// <summary>What follows an object key before a chunk index.</summary>
    public static readonly string ChunkDelimiter = ChunkSeparator;

    public ChunkManagerHelper(IStorageClient client, ChunkSettings settings)
        : base(client, settings)
    {
    }

    /// <summary>The key of the chunk map that describes the object's chunks.</summary>
    public static string GetChunkPrefix(string key)
    {
        return ToChunkMapName(key);
    }

    /// <summary>The chunk map's key (the manifest of the chunk set).</summary>
    public static string GetManifestKey(string key)
    {
        return ToChunkMapName(key);
    }

    public static string GetMapKey(string key)
    {
        return ToChunkMapName(key);
    }

    /// <summary>The key of the chunk with that index.</summary>
    public static string GetChunkKey(string key, uint index)
    {
        return MakeChunkName(key, index);
    }

    /// <summary>True for a chunk, chunk map or legacy chunk key (listings hide them).</summary>
    public static bool IsChunk(string key)
    {
        return IsAnyChunkName(key);
    }

    /// <summary>True for a chunk map key: it stands for the whole chunked object.</summary>
    public static bool IsChunkMarker(string key)
    {
        return IsChunkMap(key);
    }

    /// <summary>The key of the object a chunk key belongs to; other keys are returned as they are.</summary>
    public static string GetOriginalPath(string key)
    {
        if (IsAnyChunkName(key) || IsManifestName(key))
        {
            return GetBaseName(key);
        }
        return key;
    }

    /// <summary>The chunk map key for a chunk or map key.</summary>
    public static string NormalizeChunkFolder(string key)
    {
        return NormalizeName(key);
    }

    public bool IsChunkedObject(string bucket, string key)
    {
        return IsChunked(bucket, key);
    }

    public bool IsChunkedObject(string bucket, string key, bool isUserFile)
    {
        return IsChunked(bucket, key, isUserFile);
    }

    /// <summary>Checks the object through another account's client.</summary>
    public bool IsChunkedObject(IStorageClient source, string bucket, string key, bool isUserFile)
    {
        return ShouldUseChunks(source, bucket, key, isUserFile);
    }

    /// <summary>True when the key names a chunk or a chunk map rather than a user object.</summary>
    public bool IsChunkFolder(string bucket, string key)
    {
        return !string.IsNullOrEmpty(key) && IsAnyChunkName(key);
    }

    /// <summary>The keys of the object's chunks, read from its chunk map.</summary>
    public List<string> ListChunks(string bucket, string key)
    {
        return ListChunkNames(bucket, key);
    }
}
