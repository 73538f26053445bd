/*
 * Builds a multipart upload whose parts are byte ranges of an existing archive object. Parts other
 * than the last are copied on the server with UploadPartCopy. The last part is read from
 * sourceObject through a range reader and uploaded, unless a part left on the server by an earlier
 * attempt has the same MD5. ShouldReusePart always returns false, so every reuse decision is made
 * in CopyPart, which looks up UploadedParts by part index.
 */
using System;
using ChunkDescriptor = ChunkSegment;

using System.IO;
using System.Text;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.S3Client.Data;

/// <summary>
/// Multipart upload whose parts come from an existing archive object.
/// </summary>
public class PartUploader : MultipartUploadBase
{
    private string sourceVersionId;
    private ArchiveObject sourceObject;
    private SseCustomerKey sourceEncryption;

    /// <summary>
    /// The base call reads sourceObject.GetSize() before this body runs, so sourceObject must not
    /// be null.
    /// </summary>
    public PartUploader(string bucket, string key, string sourceVersionId, SseCustomerKey encryption, ArchiveObject sourceObject, SseCustomerKey sourceEncryption, StorageClient client, CaseInsensitiveDictionary headers, string uploadId, ICloudObject settings)
        : base(bucket, key, encryption, sourceObject.GetSize(), client, headers, uploadId, settings)
    {
        this.sourceVersionId = sourceVersionId;
        this.sourceObject = sourceObject;
        this.sourceEncryption = sourceEncryption;
    }

    protected override bool ShouldReusePart(ChunkDescriptor descriptor, UploadPartDetailed part)
    {
        return false;
    }

    protected override string CopyPart(ChunkDescriptor descriptor, CancelToken cancellation)
    {
        // Any descriptor that is not a Segment throws InvalidCastException here.
        Segment segment = (Segment)descriptor;
        string etag = null;
        UploadPartDetailed existingPart = null;
        if (UploadedParts != null && UploadedParts.ContainsKey(descriptor.Index))
        {
            existingPart = UploadedParts[descriptor.Index];
        }

        if (segment.IsLast)
        {
            using (Stream source = sourceObject.OpenRead())
            using (PartStreamReader partStream = new PartStreamReader(source, descriptor.Length, descriptor.Offset))
            {
                // Reuse needs a seekable reader, because PartMatches rewinds it after hashing. On
                // a mismatch, the same reader, now back at its start, is uploaded.
                if (existingPart != null && partStream.CanSeek && PartMatches(partStream, existingPart))
                {
                    LogFacade.InfoFormat5(StringTable.GetString199(), existingPart.PartNumber);
                    etag = existingPart.ETag;
                }
                else
                {
                    if (existingPart != null)
                    {
                        LogFacade.InfoFormat5(StringTable.GetString200(), existingPart.PartNumber);
                    }
                    // The factory returns the same stream every time; a resend rewinds it to the
                    // part's first byte.
                    CaseInsensitiveDictionary headers = UploadClient.UploadPart(Bucket, Key, StorageLocation, UploadId, descriptor.Index, descriptor.Length, () => partStream, GetDefaultConfig(), cancellation);
                    etag = headers[HeaderNames.HeaderKey20];
                }
            }
        }
        else if (existingPart != null && existingPart.Size == descriptor.Length)
        {
            LogFacade.InfoFormat5(StringTable.GetString201(), existingPart.PartNumber);
            etag = existingPart.ETag;
        }
        else
        {
            if (existingPart != null)
            {
                LogFacade.InfoFormat5(StringTable.GetString202(), existingPart.PartNumber);
            }
            // Copies Length bytes starting at Offset from the same bucket and key at
            // sourceVersionId, decrypted with sourceEncryption, into part Index of this upload.
            CopyPartResult result = UploadClient.UploadPartCopy(Bucket, Key, sourceVersionId, sourceEncryption, Bucket, Key, StorageLocation, UploadId, descriptor.Index, descriptor.Offset, descriptor.Length, GetDefaultConfig(), cancellation);
            etag = result.ETag;
        }
        return etag;
    }

    /// <summary>The planner never hands a single-object upload to this uploader.</summary>
    protected override void ProcessSingleObject(ChunkDescriptor descriptor, CancelToken cancellation)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Size is checked first. Then the quoted string built from the stream's MD5 bytes is compared
    /// with the part's ETag, ignoring case, and the stream is reset to position 0 so a later upload
    /// reads it from its start.
    /// </summary>
    private bool PartMatches(Stream stream, UploadPartDetailed part)
    {
        if (stream.Length != part.Size)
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
        return string.Compare(part.ETag, localETag, true) == 0;
    }
}
