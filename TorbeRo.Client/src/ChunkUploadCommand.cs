/*
 * Uploads one chunk segment as a queued command. The constructor stores a ChunkUploadContext as
 * the command's Status, and Run casts it back. Execute asks the context's IChunkUpload to send the
 * segment through the context's ChunkUploader, then disposes the segment whether or not the upload
 * throws. TotalBytes and Description both read the same segment.
 */
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using System;


public abstract class ChunkUploadCommand : CommandBase
{
    protected ChunkUploadCommand(CloudNode e, StorageFolder f, ChunkUploadContext g) : base(e, f)
    {
        // Rejects a null context before SetStatus, so the later casts in Run never see a null
        // context from this constructor.
        if (g == null)
        {
            throw new ArgumentNullException(Resources2.StringTable.GetString72());
        }
        SetStatus(g);
    }

    public override string Etag()
    {
        return base.Etag();
    }

    public override void ApplyRange(ProgressEventArgs e)
    {
        base.ApplyRange(e);
    }

    public override string ContentType()
    {
        return base.ContentType();
    }

    public override string Description()
    {
        return string.Concat(new string[]
        {
            base.Description(),
            Resources2.StringTable.GetString191(),
            Run().GetOwner().Index.ToString()
        });
    }

    public override string ToString()
    {
        return base.ToString();
    }

    protected override void Execute()
    {
        try
        {
            Run().Uploader().UploadChunk(Run().Target(), Run().GetOwner(), this);
        }
        finally
        {
            // Runs in the finally block, so a segment that is IDisposable is released even when
            // UploadChunk throws.
            IDisposable disposable = Run().GetOwner() as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    public ChunkUploadContext Run()
    {
        // Throws InvalidCastException if Status has been replaced with another type.
        return (ChunkUploadContext)Status;
    }

    /// <summary>
    /// Reports the chunk's length as its byte total.
    /// </summary>
    public override long TotalBytes()
    {
        return Run().GetOwner().Length;
    }

    public override CommandType CommandKind()
    {
        return CommandType.UploadChunk;
    }
}
