using TorbeRo.S3Client.CloudFront;
using System;
using System.IO;

/// <summary>
/// The calls CloudFrontApi makes on CloudFrontClient under the API's names, and the member forms
/// the CloudFront classes use on each other: each is the member of that meaning.
/// </summary>
internal static class CloudFrontForms
{
    /// <summary>
    /// Each form only forwards to the client member; no argument is checked or altered here.
    /// </summary>
    public static ApiResponse GetDistributionSummary(this CloudFrontClient client, string id) { return client.GetDistributionConfig(id); }
    public static ApiResponse UpdateDistribution(this CloudFrontClient client, Distribution distribution) { return client.UpdateDistributionConfig(distribution); }
    public static ApiResponse ListDistributionTags(this CloudFrontClient client) { return client.ListDistributionsAlternate(); }
    public static ApiResponse GetKeyGroup(this CloudFrontClient client, string id) { return client.GetStreamingDistributionAlternate(id); }
    public static ApiResponse GetCachePolicy(this CloudFrontClient client, string id) { return client.GetStreamingDistributionConfig(id); }
    public static ApiResponse UpdateCachePolicy(this CloudFrontClient client, DistributionConfigBase config) { return client.CreateStreamingDistribution(config); }
    public static ApiResponse UpdateOriginAccessRequest(this CloudFrontClient client, DistributionSummary2 summary) { return client.UpdateStreamingDistributionConfig(summary); }
    public static ApiResponse GetStreamingDistributionConfig(this CloudFrontClient client, RuleResult distribution) { return client.UpdateStreamingDistributionConfig(distribution); }
    public static ApiResponse CreateOriginAccessIdentity(this CloudFrontClient client, OriginAccessIdentity identity) { return client.UpdateOriginAccessIdentity(identity); }
    public static ApiResponse GetInvalidation(this CloudFrontClient client, string id) { return client.GetOriginAccessIdentityConfig(id); }
    public static ApiResponse GetInvalidationForDistribution(this CloudFrontClient client, string distributionId, string invalidationId) { return client.GetInvalidation(distributionId, invalidationId); }
    public static ApiResponse CreateKeyGroup(this CloudFrontClient client, string distributionId, string marker, long maxItems) { return client.ListInvalidations(distributionId, marker, maxItems); }

    // a distribution read from XML (DistributionEntity) under the client's forms
    public static string Id(this DistributionEntity distribution) { return distribution.GetId(); }
    public static DistributionStatus Status(this DistributionEntity distribution) { return distribution.GetStatus(); }
    public static StorageObject Config(this DistributionEntity distribution) { return distribution.GetSettings(); }

    // the settings of a distribution: the ETag is kept as its key
    public static void SetETag(this StorageObject settings, string etag) { settings.SetKeyInternal(etag); }
    public static void SetDefaultRootObject(this StorageObject settings, string value) { settings.SetPrefix(value); }
    public static void SetLoggingEnabled(this CachePolicyResult settings, bool value) { settings.SetActive(value); }
    public static void SetMinTtl(this CachePolicyResult settings, long value) { settings.Ttl(value); }

    public static long GetBytesTransferred(this ProgressEventArgs e) { return e.GetPosition(); }

    // request callbacks (003's ClientRequest): upload progress, download progress; every body of
    // this client is buffered, so seekability needs no setting
    public static void SetProgressCallback(this ClientRequest request, Action<long> callback) { request.UploadProgress = callback; }
    public static void SetRateLimiterCallback(this ClientRequest request, Action<long> callback) { request.DownloadProgress = callback; }
    public static void SetSeekable(this ClientRequest request, bool seekable) { }
}

/// <summary>A read stream over an HTTP response that reports the bytes read so far.</summary>
internal sealed class ResponseStream : Stream
{
    private readonly Stream inner;
    private long read;
    private EventHandler<ProgressEventArgs> progress;

    /// <summary>
    /// The wrapper owns the inner stream, which is disposed with it.
    /// </summary>
    public ResponseStream(Stream inner)
    {
        this.inner = inner;
    }

    public void AddProgressHandler(EventHandler<ProgressEventArgs> handler)
    {
        // Handlers accumulate, and every handler added is called on each read that returns data.
        progress += handler;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int n = inner.Read(buffer, offset, count);
        // Zero from the inner stream means end of data. No event is raised for it, so handlers
        // only see the total grow.
        if (n > 0)
        {
            read += n;
            // The delegate is copied to a local so the null check and the call use the same
            // handler list.
            EventHandler<ProgressEventArgs> handler = progress;
            if (handler != null)
            {
                // The running total is passed as both arguments. For example, reads of 4096 and
                // then 100 bytes report 4096 and then 4196.
                handler(this, new ProgressEventArgs(read, read));
            }
        }
        return n;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            inner.Dispose();
        }
        base.Dispose(disposing);
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return false; } }
    /// <summary>
    /// This is the inner stream's length, which may throw NotSupportedException when that stream
    /// cannot seek.
    /// </summary>
    public override long Length { get { return inner.Length; } }
    /// <summary>
    /// This counts the bytes read through this wrapper, independent of the inner stream's position,
    /// and setting it throws.
    /// </summary>
    public override long Position { get { return read; } set { throw new NotSupportedException(); } }
    public override void Flush() { }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
    public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
}
