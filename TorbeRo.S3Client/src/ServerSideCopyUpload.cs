/*
 * Builds the target object from byte ranges of an existing source object, copying each chunk's
 * range on the server into a part of the target upload. Parts listed on resume are never reused,
 * so every chunk is copied again. The single-object path throws NotSupportedException.
 */
using ChunkDescriptor = ChunkSegment;

using System;
using TorbeRo.S3Client.Data;

internal class ServerSideCopyUpload : MultipartUploadBase
{
    private readonly string _sourceBucket;
    private readonly string _sourceKey;
    private readonly string _sourceVersion;
    private readonly SseCustomerKey _sourceLocation;

    public ServerSideCopyUpload(string targetBucket, string targetKey, SseCustomerKey targetLocation, string sourceBucket, string sourceKey, string sourceVersion, SseCustomerKey sourceLocation, long contentLength, StorageClient uploadClient, CaseInsensitiveDictionary uploadOptions, string uploadId, ICloudObject commandSource)
        : base(targetBucket, targetKey, targetLocation, contentLength, uploadClient, uploadOptions, uploadId, commandSource)
    {
        _sourceBucket = sourceBucket;
        _sourceKey = sourceKey;
        _sourceVersion = sourceVersion;
        _sourceLocation = sourceLocation;
    }

    protected override bool ShouldReusePart(ChunkDescriptor chunk, UploadPartDetailed existingPart)
    {
        return false;
    }

    protected override string CopyPart(ChunkDescriptor chunk, CancelToken cancellation)
    {
        // Example: a chunk with Index 3, Offset 10485760 and Length 5242880 copies those bytes of
        // the source version into part 3 of the target. The returned ETag becomes that part's tag.
        var result = UploadClient.UploadPartCopy(_sourceBucket, _sourceKey, _sourceVersion, _sourceLocation, Bucket, Key, StorageLocation, UploadId,
                                                 (long)chunk.Index, chunk.Offset, chunk.Length, GetDefaultConfig(), cancellation);
        return result.ETag;
    }

    protected override void ProcessSingleObject(ChunkDescriptor chunk, CancelToken cancellation)
    {
        throw new NotSupportedException();
    }
}
