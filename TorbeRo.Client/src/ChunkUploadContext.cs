/*
 * Carries the inputs of one chunk upload: the segment, the upload service and the uploader. The
 * constructor sets them, and ChunkUploadCommand reads them through Run().
 */
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;

public class ChunkUploadContext : OperationParams
{
    /// <summary>
    /// Returns the segment stored by Source(...).
    /// </summary>
    public ChunkSegment GetOwner()
    {
        return source;
    }

    public void Source(ChunkSegment b)
    {
        source = b;
    }

    public ChunkUploader Target()
    {
        return target;
    }

    public void Target(ChunkUploader b)
    {
        target = b;
    }

    public IChunkUpload Uploader()
    {
        return uploader;
    }

    public void Uploader(IChunkUpload b)
    {
        uploader = b;
    }

    private ChunkSegment source;

    private ChunkUploader target;

    public ChunkUploadContext(ChunkSegment b, IChunkUpload c, ChunkUploader d)
    {
        Source(b);
        Uploader(c);
        Target(d);
    }

    private IChunkUpload uploader;
}
