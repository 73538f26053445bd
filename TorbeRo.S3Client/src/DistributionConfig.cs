/*
 * Defines parameter objects for storage and distribution operations. It covers a mutable set of
 * distribution settings, an invalidation batch that gathers normalized paths, small holders for a
 * website configuration, a key and a storage class, and a chunk-upload context that carries
 * multipart upload identifiers. Most types derive from OperationParams and set their values once
 * in the constructor through private setters, while DistributionConfig and ChunkUploadPart expose
 * public setters. The using aliases at the top let ChunkUploadPart name its base type and
 * constructor argument types by alternative names.
 */
using ChunkUploadBase = ChunkUploadContext;
using ChunkDescriptor = ChunkSegment;
using UploadRequest = ChunkUploader;
using System;
using System.Collections.Generic;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.S3;

/// <summary>
/// A plain settings bag. Apart from Aliases, every field keeps its type default (null, false or
/// zero) until set, so AllowedMethods, OriginDomain and similar values may be null when read.
/// </summary>
public class DistributionConfig : BucketRequest
{
    private string comment;

    private DistributionEntity origin;

    private bool enabled;

    private string originDomain;

    private string defaultRootObject;

    private string priceClass;

    private bool enableLogging;

    private long ttlSeconds;

    private bool compressObjects;

    private string[] aliases;

    private string originPath;

    private string originId;

    private string callerReference;

    private List<string> allowedMethods;

    private bool httpsOnly;

    private int maxAge;

    private int defaultTtl;

    private OriginProtocolPolicy originProtocol;

    public DistributionConfig()
    {
        // Starting with an empty array lets readers enumerate Aliases without a null check, unless
        // someone later assigns null.
        Aliases = new string[0];
    }

    /// <summary>
    /// Returns the value stored by Comment, not a separate settings object.
    /// </summary>
    public string GetSettings()
    {
        return comment;
    }

    public void Comment(string value)
    {
        comment = value;
    }

    /// <summary>
    /// Returns the value stored by OriginSetting, which is null until that method is called.
    /// </summary>
    public DistributionEntity GetBucket()
    {
        return origin;
    }

    public void OriginSetting(DistributionEntity value)
    {
        origin = value;
    }

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public string OriginDomain
    {
        get { return originDomain; }
        set { originDomain = value; }
    }

    public string DefaultRootObject
    {
        get { return defaultRootObject; }
        set { defaultRootObject = value; }
    }

    public string PriceClass
    {
        get { return priceClass; }
        set { priceClass = value; }
    }

    public bool EnableLogging
    {
        get { return enableLogging; }
        set { enableLogging = value; }
    }

    public long TtlSeconds
    {
        get { return ttlSeconds; }
        set { ttlSeconds = value; }
    }

    public bool CompressObjects
    {
        get { return compressObjects; }
        set { compressObjects = value; }
    }

    public string[] Aliases
    {
        get { return aliases; }
        set { aliases = value; }
    }

    public string OriginPath
    {
        get { return originPath; }
        set { originPath = value; }
    }

    public string OriginId
    {
        get { return originId; }
        set { originId = value; }
    }

    public string CallerReference
    {
        get { return callerReference; }
        set { callerReference = value; }
    }

    public List<string> AllowedMethods
    {
        get { return allowedMethods; }
        set { allowedMethods = value; }
    }

    public bool HttpsOnly
    {
        get { return httpsOnly; }
        set { httpsOnly = value; }
    }

    public int MaxAge
    {
        get { return maxAge; }
        set { maxAge = value; }
    }

    public int DefaultTtl
    {
        get { return defaultTtl; }
        set { defaultTtl = value; }
    }

    public OriginProtocolPolicy OriginProtocol
    {
        get { return originProtocol; }
        set { originProtocol = value; }
    }
}
/// <summary>
/// Collects paths for one invalidation request. Callers are expected to check IsFull and IsEmpty,
/// since AddPath itself adds paths without any limit.
/// </summary>
public class InvalidationBatch : OperationParams
{
    private string bucketName;

    private InvalidationBatch2 batch;

    private S3Settings settings;

    public string BucketName
    {
        get { return bucketName; }
        private set { bucketName = value; }
    }

    public InvalidationBatch2 Batch
    {
        get { return batch; }
        private set { batch = value; }
    }

    public S3Settings Settings
    {
        get { return settings; }
        private set { settings = value; }
    }

    public InvalidationBatch(string bucketName, Settings settings)
        : base()
    {
        BucketName = bucketName;
        // The cast throws InvalidCastException if settings is not an S3Settings, and yields null
        // if settings is null.
        Settings = (S3Settings)settings;
        Batch = new InvalidationBatch2();
        Batch.paths = new List<string>();
        // A fresh GUID gives each batch its own caller reference, so two batches built from the
        // same paths still differ.
        Batch.callerReference = Guid.NewGuid().ToString();
    }

    public InvalidationBatch(string bucketName, Settings settings, string[] paths)
        : this(bucketName, settings)
    {
        // A null array leaves the batch empty instead of failing.
        if (paths != null)
        {
            Batch.paths.AddRange(paths);
        }
    }

    public bool IsFull
    {
        // Reports full at 1000 or more paths; nothing here stops the count from going past that.
        get { return Batch.paths.Count >= 1000; }
    }

    public bool IsEmpty
    {
        get { return Batch.paths.Count == 0; }
    }

    public void AddPath(S3FileItem item)
    {
        // Converts the item through CloudNode.Cs and passes the result on; the cast throws if item
        // is not a CloudNode.
        AddPath(((CloudNode)item).Cs());
    }

    public void AddPath(string path)
    {
        // Trim is used only for the blank test. path must be non-null, and paths that are empty or
        // only whitespace are dropped.
        if (!string.IsNullOrEmpty(path.Trim()))
        {
            // Normalizes to exactly one leading slash: 'a/b.txt' and '//a/b.txt' both become
            // '/a/b.txt'. Other characters are kept as given, so ' a' becomes '/ a'.
            Batch.paths.Add('/' + path.TrimStart('/'));
        }
    }
}
public class WebsiteConfigRequest : OperationParams
{
    private WebsiteConfiguration configuration;

    public WebsiteConfiguration Configuration
    {
        get { return configuration; }
        private set { configuration = value; }
    }

    public WebsiteConfigRequest(WebsiteConfiguration configuration)
        : base()
    {
        // Holds the object Clone returns rather than the caller's reference; a null configuration
        // passes through as null.
        Configuration = (configuration != null) ? ((WebsiteConfiguration)configuration.Clone()) : null;
    }
}
public class KeyHolder : OperationParams
{
    private string key;

    public string Key
    {
        get { return key; }
        private set { key = value; }
    }

    public KeyHolder(string key)
        : base()
    {
        Key = key;
    }
}
public class StorageClassHolder : OperationParams
{
    private StorageClass storageClass;

    public StorageClass StorageClass
    {
        get { return storageClass; }
        private set { storageClass = value; }
    }

    public StorageClassHolder(StorageClass storageClass)
        : base()
    {
        StorageClass = storageClass;
    }
}
/// <summary>
/// Extends the chunk upload context with the bucket name, upload id and object key that tie this
/// chunk to one multipart upload, along with the Source dictionary and part details.
/// </summary>
public class ChunkUploadPart : ChunkUploadBase
{
    private string bucketName;

    private string uploadId;

    private string objectKey;

    /// <summary>
    /// Not set by the constructor, so Progress stays null until assigned.
    /// </summary>
    private StorageClient progress;

    private CaseInsensitiveDictionary source;

    private UploadPartDetailed partDetails;

    public ChunkUploadPart(ChunkDescriptor descriptor, IChunkUpload chunkUpload, UploadRequest request, string uploadId, string objectKey, string bucketName, CaseInsensitiveDictionary source, UploadPartDetailed partDetails)
        : base(descriptor, chunkUpload, request)
    {
        UploadId = uploadId;
        ObjectKey = objectKey;
        BucketName = bucketName;
        Source = source;
        PartDetails = partDetails;
    }

    public string BucketName
    {
        get { return bucketName; }
        set { bucketName = value; }
    }

    public string UploadId
    {
        get { return uploadId; }
        set { uploadId = value; }
    }

    public string ObjectKey
    {
        get { return objectKey; }
        set { objectKey = value; }
    }

    public StorageClient Progress
    {
        get { return progress; }
        set { progress = value; }
    }

    public CaseInsensitiveDictionary Source
    {
        get { return source; }
        set { source = value; }
    }

    public UploadPartDetailed PartDetails
    {
        get { return partDetails; }
        // PartDetails is fixed at construction, unlike the other properties here, which callers
        // may reassign.
        private set { partDetails = value; }
    }
}
