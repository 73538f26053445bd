using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.AzureClient.Azure;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using CancellationToken = CancelToken;
using HeaderCollection = CaseInsensitiveDictionary;

/// <summary>
/// What the block and page uploads of one file share: the file, where it goes, and the operations
/// of the chunk upload that do not depend on the blob type.
/// </summary>
internal abstract class AzureBlobUpload : IChunkUpload
{
    protected readonly BlobItem m_file;
    protected readonly CloudItem m_parent;
    protected readonly string m_container;
    protected readonly string m_blobKey;
    protected readonly long m_length;
    protected readonly BlobStorageClient m_azure;
    protected readonly CommandObserver m_target;
    protected readonly bool m_useCompression;
    protected readonly EncryptionSettings m_encryption;
    protected readonly CancellationToken m_token;

    protected AzureBlobUpload(BlobItem file, CloudItem parent, string container, string blobKey, long length, BlobStorageClient azure,
        CommandObserver target, bool useCompression, EncryptionSettings encryption, CancellationToken token)
    {
        m_file = file;
        m_parent = parent;
        m_container = container;
        m_blobKey = blobKey;
        m_length = length;
        m_azure = azure;
        m_target = target;
        m_useCompression = useCompression;
        m_encryption = encryption;
        m_token = token;
    }

    public abstract void Init(ChunkUploader sender);

    public abstract void UploadChunk(ChunkUploader sender, ChunkSegment chunk, CancelToken sync);

    public abstract void FinalizeUpload(ChunkUploader sender);

    public abstract void UploadSingleObject(ChunkUploader sender, ChunkSegment chunk, CancelToken sync);

    public ChunkUploadCommand GenerateUploadChunkCommand(ChunkUploader sender, ChunkSegment chunk)
    {
        return new AzureChunkUploadCommand(m_file, m_parent, new ChunkUploadContext(chunk, this, sender));
    }

    public string GetObjectName()
    {
        return m_blobKey;
    }
}

/// <summary>
/// Uploads a file into a block blob chunk by chunk: each chunk becomes one block, named after its
/// index so the ids have one length, and the finished upload commits the blocks in index order
/// with the headers the target has gathered by then. A file that fits one chunk goes up in a
/// single put.
/// </summary>
internal class BlockBlobUpload : AzureBlobUpload
{
    private readonly SortedList<uint, AzureBlock> m_blocks = new SortedList<uint, AzureBlock>();
    private readonly object m_lock = new object();

    public BlockBlobUpload(BlobItem file, CloudItem parent, string container, string blobKey, long length, BlobStorageClient azure,
        CommandObserver target, bool useCompression, EncryptionSettings encryption, CancellationToken token)
        : base(file, parent, container, blobKey, length, azure, target, useCompression, encryption, token)
    {
    }

    public override void Init(ChunkUploader sender)
    {
        Logger.Info(Localization.ServiceNames.UploadBlocks(), m_container, m_blobKey, m_length, m_useCompression, EncryptionSettings.IsEncryptionUsed(m_encryption));
        lock (m_lock)
        {
            m_blocks.Clear();
        }
    }

    public override void UploadChunk(ChunkUploader sender, ChunkSegment chunk, CancelToken sync)
    {
        StreamChunk piece = (StreamChunk)chunk;
        uint index = ((ChunkSegment)piece).Index;
        AzureBlock block = new AzureBlock(BitConverter.GetBytes((long)index), AzureUploads.SizeOf(piece));
        m_azure.UploadBufferStreamBlockId(m_container, m_blobKey, block, delegate { return piece.Index(); }, true, block.Size, sync);
        lock (m_lock)
        {
            m_blocks[index] = block;
        }
    }

    public override void FinalizeUpload(ChunkUploader sender)
    {
        List<AzureBlock> blocks;
        lock (m_lock)
        {
            blocks = new List<AzureBlock>(m_blocks.Values);
        }
        m_azure.PutBlocksList(m_container, m_blobKey, blocks, AzureUploads.Headers(m_target), m_token);
    }

    public override void UploadSingleObject(ChunkUploader sender, ChunkSegment chunk, CancelToken sync)
    {
        StreamChunk piece = (StreamChunk)chunk;
        HeaderCollection headers = AzureUploads.Headers(m_target);
        headers[HeaderNames.HeaderKey13] = AzureUploads.SizeOf(piece).ToString();
        m_azure.UploadBlobBlock(m_container, m_blobKey, BlobType.BlockBlob, headers, delegate { return piece.Index(); }, true, sync);
    }
}

/// <summary>
/// Uploads a file into a page blob: the blob is created at its full size rounded up to whole
/// 512-byte pages, each chunk is written into its page range (the last one padded with zeros to a
/// page boundary), and the finished upload stores the headers the target has gathered by then.
/// </summary>
internal class PageBlobUpload : AzureBlobUpload
{
    private const long PageSize = 512L;

    public PageBlobUpload(BlobItem file, CloudItem parent, string container, string blobKey, long length, BlobStorageClient azure,
        CommandObserver target, bool useCompression, EncryptionSettings encryption, CancellationToken token)
        : base(file, parent, container, blobKey, length, azure, target, useCompression, encryption, token)
    {
    }

    public override void Init(ChunkUploader sender)
    {
        Logger.Info(Localization.ServiceNames.UploadPage(), m_container, m_blobKey, m_length, m_useCompression, EncryptionSettings.IsEncryptionUsed(m_encryption));
        m_azure.UploadBlobBlock(m_container, m_blobKey, AzureUploads.Headers(m_target), RoundUp(m_length), m_token);
    }

    public override void UploadChunk(ChunkUploader sender, ChunkSegment chunk, CancelToken sync)
    {
        StreamChunk piece = (StreamChunk)chunk;
        WritePages(AzureUploads.StartOf(piece), AzureUploads.SizeOf(piece), piece.Index(), sync);
    }

    public override void FinalizeUpload(ChunkUploader sender)
    {
        m_azure.AddBlobMetaData(m_container, m_blobKey, AzureUploads.Headers(m_target));
    }

    public override void UploadSingleObject(ChunkUploader sender, ChunkSegment chunk, CancelToken sync)
    {
        StreamChunk piece = (StreamChunk)chunk;
        long size = AzureUploads.SizeOf(piece);
        m_azure.UploadBlobBlock(m_container, m_blobKey, AzureUploads.Headers(m_target), RoundUp(size), sync);
        WritePages(0L, size, piece.Index(), sync);
    }

    private static long RoundUp(long size)
    {
        return (size + PageSize - 1) / PageSize * PageSize;
    }

    /// <summary>
    /// A piece that does not end on a page boundary is copied into a buffer padded with zeros, since
    /// the service takes whole pages only. For example 1000 bytes at 0 are sent as pages 0 to 1023.
    /// </summary>
    private void WritePages(long start, long size, Stream content, CancelToken sync)
    {
        if (size == 0L)
        {
            return;
        }
        long pages = RoundUp(size);
        Stream body = content;
        if (pages != size)
        {
            MemoryStream padded = new MemoryStream(new byte[pages], 0, checked((int)pages), true, true);
            StreamChunker.CopyBytes(content, padded, size);
            padded.Position = 0L;
            body = padded;
        }
        m_azure.UploadPageBlockOrAppendBlock(m_container, m_blobKey, start, start + pages - 1, false, new HeaderCollection(false), body, true, sync);
    }
}

/// <summary>
/// Uploads one chunk of an Azure upload when the chunks run in parallel through the job queue.
/// </summary>
internal class AzureChunkUploadCommand : ChunkUploadCommand
{
    public AzureChunkUploadCommand(CloudNode source, StorageFolder target, ChunkUploadContext context)
        : base(source, target, context)
    {
    }

    public override CommandType CommandKind()
    {
        return CommandType.Upload;
    }
}

/// <summary>
/// What the block and page uploads share: the headers the target has gathered, and where a chunk
/// starts and how long it is.
/// </summary>
internal static class AzureUploads
{
    public static HeaderCollection Headers(CommandObserver target)
    {
        return new HeaderCollection(target.CompleteHeaderProvider(), false);
    }

    public static long SizeOf(ChunkSegment chunk)
    {
        return chunk.Length;
    }

    public static long StartOf(ChunkSegment chunk)
    {
        return chunk.Offset;
    }
}
