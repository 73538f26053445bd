/*
 * Uploads an object from local chunk payloads, either as a multipart upload or in one put through
 * ProcessSingleObject. The base class calls the overrides: ShouldReusePart decides whether a part
 * already on the server can stay, CopyPart sends one part and returns its ETag, PrepareRequest
 * adds compression or encryption headers from the request's ChunkPlan, and OnInitialized passes
 * the plan's chunk info to the command source.
 */
using UploadRequest = ChunkUploader;
using ChunkDescriptor = ChunkSegment;

using System;
using System.IO;
using System.Text;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Chunks;
using TorbeRo.S3Client.Data;

/// <summary>
/// Multipart upload of chunked data with compression and encryption headers.
/// </summary>
public class ObjectUploader : MultipartUploadBase
{
    public ObjectUploader(string bucket, string key, SseCustomerKey encryption, long contentLength, StorageClient client, CaseInsensitiveDictionary headers, string uploadId, ICloudObject settings)
        : base(bucket, key, encryption, contentLength, client, headers, uploadId, settings)
    {
    }

    /// <summary>
    /// A part is reused only when its size matches and its ETag equals, ignoring case, a quoted
    /// string built from the MD5 bytes of the local stream. Because the length is checked first, a
    /// size mismatch skips hashing. After hashing, the stream is rewound to 0 so the part can still
    /// be uploaded from its start.
    /// </summary>
    protected override bool ShouldReusePart(ChunkDescriptor descriptor, UploadPartDetailed part)
    {
        Stream stream = ((ChunkPayload)descriptor).GetStream();
        if (descriptor.Length != part.Size)
        {
            return false;
        }
        byte[] hash = ByteFormatter.ComputeMd5(stream);
        StringBuilder builder = new StringBuilder();
        builder.Append('"');
        foreach (byte value in hash)
        {
            builder.AppendFormat(StringTable.GetString203(), value);
        }
        builder.Append('"');
        string localETag = builder.ToString();
        stream.Position = 0L;
        return string.Compare(part.ETag, localETag, StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Encryption takes priority: when it is in use, one manifest header carries both the
    /// compression flag and the encryption settings, and the compression-only headers are not
    /// added. With neither option, the headers stay as the base left them, except that a null
    /// dictionary becomes an empty one.
    /// </summary>
    protected override void PrepareRequest(UploadRequest request, ref CaseInsensitiveDictionary headers)
    {
        base.PrepareRequest(request, ref headers);
        ChunkPlan plan = (ChunkPlan)GetRequiredSource(request);
        bool compressed = plan.UseCompression;
        EncryptionSettings encryption = plan.Encryption;
        headers = headers ?? new CaseInsensitiveDictionary(false);
        if (EncryptionSettings.IsEncryptionUsed(encryption))
        {
            headers[S3Constants.SignatureHeaders.SigningHeader36] = ChunkManifest.CreateHeaderString(compressed, encryption, plan.ChunkInfo, ContentLength, 0L);
            return;
        }
        if (compressed)
        {
            headers[HeaderNames.HeaderKey11] = StringTable.GetString204();
            headers[S3Constants.SignatureHeaders.SigningHeader32] = ContentLength.ToString();
        }
    }

    protected override string CopyPart(ChunkDescriptor descriptor, CancelToken cancellation)
    {
        ChunkPayload payload = GetPayload(descriptor);
        // The factory gets the stream from the payload each time it is called, and the ETag read
        // from the response headers goes back to the base class.
        CaseInsensitiveDictionary headers = UploadClient.UploadPart(Bucket, Key, StorageLocation, UploadId, descriptor.Index, descriptor.Length, () => payload.GetStream(), GetDefaultConfig(), cancellation);
        return headers[HeaderNames.HeaderKey20];
    }

    protected override void ProcessSingleObject(ChunkDescriptor descriptor, CancelToken cancellation)
    {
        ChunkPayload payload = GetPayload(descriptor);
        UploadClient.PutObjectData(Bucket, Key, StorageLocation, UploadOptions, () => payload.GetStream(), false, payload.Length, cancellation);
    }

    protected override void OnInitialized(UploadRequest request)
    {
        // The type test and the cast both use MetadataTarget, so a source that is not one is
        // skipped.
        if (CommandSource is MetadataTarget)
        {
            ChunkPlan plan = (ChunkPlan)GetRequiredSource(request);
            ((MetadataTarget)CommandSource).SetChunkInfo(plan.ChunkInfo);
        }
    }

    /// <summary>
    /// Callers can cast the result without further checks: a null descriptor raises
    /// ArgumentNullException, and a descriptor that is not a ChunkPayload raises an Exception
    /// naming both types.
    /// </summary>
    private ChunkPayload GetPayload(ChunkDescriptor descriptor)
    {
        if (descriptor == null)
        {
            throw new ArgumentNullException(StringTable.GetString205());
        }
        if (!(descriptor is ChunkPayload))
        {
            throw new Exception(string.Format(StringTable.GetString206(), descriptor.GetType(), typeof(ChunkPayload)));
        }
        return (ChunkPayload)descriptor;
    }
}
