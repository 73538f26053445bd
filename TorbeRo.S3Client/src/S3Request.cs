/*
 * Builds the description of one S3 call. The public constructor first runs the private one, which
 * sets the HTTP method, bucket and endpoint, picks virtual-host or path style and seeds the
 * headers. It then appends the object key to the prefix. HostName and Path are left unset for the
 * caller to fill in, as the regional handler does right after construction. Host and ResourcePath
 * are then derived from style, bucket and endpoint on every read.
 */
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.HttpUtil;
using TorbeRo.S3Client.S3;
using TorbeRo.S3Client.Core;

/// <summary>
/// Represents a request to the S3 server
/// </summary>
internal class S3Request : IParameterized
{
    private string path;

    private string hostName;

    private Binding endpoint;

    private List<string> pathSegments;

    private string bucketName;

    private AuthorizationParts credentials;

    public S3Request(string bucketName, Binding endpoint, CancelToken cancelToken, string key)
        : this(bucketName, endpoint, cancelToken)
    {
        // A non-empty key is URI-encoded and appended to Prefix. A '/' is added first only when
        // Prefix already holds text, as it does in path style where it starts with the bucket
        // name: bucket "b" and key "k" give "b/k".
        if (!string.IsNullOrEmpty(key))
        {
            if (!string.IsNullOrEmpty(((RequestBase)this).Prefix))
            {
                ((RequestBase)this).Prefix = ((RequestBase)this).Prefix + '/';
            }
            ((RequestBase)this).Prefix = ((RequestBase)this).Prefix + SigV4Signer.UriEncode(key, false);
        }
    }

    private S3Request(string bucketName, Binding endpoint, CancelToken cancelToken)
    {
        ((RequestBase)this).HttpMethod = FormatValidator.AllowedVerb1;
        BucketName = bucketName;
        Endpoint = endpoint;
        Style = RequestStyle.VHost;
        // Path style is forced when there is no endpoint, the bucket name is not DNS-valid, or it
        // ends with the string-table suffix. This means virtual-host style is only set here
        // together with a non-null endpoint.
        if (endpoint == null
            || !S3ClientBase.IsValidBucketName(bucketName, BucketNaming.ValidDNS)
            || bucketName.EndsWith(StringTable.GetString38()))
        {
            Style = RequestStyle.Path;
            ((RequestBase)this).Prefix = bucketName;
        }
        IsCompressed = false;
        CancelToken = cancelToken;
        Headers = new CaseInsensitiveDictionary(false);
        // Every request starts out signed as having an empty payload.
        Headers[StringTable.GetPayloadHashHeader()] = SigV4Signer.EmptyPayloadHash;
    }

    public string Path
    {
        get { return path; }
        set { path = value; }
    }

    public string HostName
    {
        get { return hostName; }
        set { hostName = value; }
    }

    /// <summary>
    /// Gets the host name the request is sent to.
    /// </summary>
    public sealed override string Host
    {
        get
        {
            // A redirect host overrides every style and bucket rule below.
            if (redirectHost != null)
            {
                return redirectHost;
            }
            // With an endpoint set, the bucket is prefixed unless path style is used.
            if (Endpoint != null && Style != RequestStyle.Path)
            {
                return BucketName + '.' + HostName;
            }
            // Without an endpoint, the bucket is still prefixed unless the bucket name is empty or
            // path style is used: bucket "b" and host "h" give "b.h".
            if (string.IsNullOrEmpty(BucketName) || Style == RequestStyle.Path)
            {
                return HostName;
            }
            return BucketName + '.' + HostName;
        }
    }

    public Binding Endpoint
    {
        get { return endpoint; }
        private set { endpoint = value; }
    }

    public string ResourcePath
    {
        get
        {
            // Endpoint.Tag is only reached for a non-empty bucket outside path style, which the
            // constructor pairs with a non-null endpoint.
            if (string.IsNullOrEmpty(BucketName) || Style == RequestStyle.Path)
            {
                return Path;
            }
            return Endpoint.Tag;
        }
    }

    public List<string> PathSegments
    {
        get { return pathSegments; }
        set { pathSegments = value; }
    }

    public string BucketName
    {
        get { return bucketName; }
        private set { bucketName = value; }
    }

    public AuthorizationParts Credentials
    {
        get { return credentials; }
        set { credentials = value; }
    }
}

internal class ChinaS3Request : S3Request
{
    public ChinaS3Request(string bucketName, Binding endpoint, CancelToken cancelToken, string key)
        : base(bucketName, endpoint, cancelToken, key)
    {
    }
}
