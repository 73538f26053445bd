using System;
using System.Collections.Generic;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Data;

/// <summary>
/// A bucket: the top folder of an S3 account's tree, with the bucket-wide settings (CloudFront
/// distributions, website, policy, logging, versioning) its commands read and write.
/// </summary>
public class BucketItem : CloudFolder
{
    /// <summary>The bucket's CloudFront download distributions by id; null until listed.</summary>
    internal Dictionary<string, RuleResult> DistributionMap;

    /// <summary>The distribution configurations that name this bucket as an origin.</summary>
    internal List<DistributionConfig2> DistributionConfigs;

    /// <summary>The bucket's streaming distribution; null when it has none.</summary>
    internal RuleResult streamingDistribution;

    private ObjectLinkRequest linkRequest;

    public BucketItem(S3Storage storage, string bucketName)
        : base(storage, bucketName, null)
    {
    }

    /// <summary>The streaming distribution (streamingDistribution).</summary>
    public RuleResult StreamingRule
    {
        get { return streamingDistribution; }
    }

    public Dictionary<string, RuleResult> GetDistributions()
    {
        return DistributionMap;
    }

    public bool HasDistributions()
    {
        return DistributionMap != null && DistributionMap.Count > 0;
    }

    public bool HasStreamingDistribution()
    {
        return streamingDistribution != null;
    }

    /// <summary>True for a bucket of the account itself, false for an external (shared) bucket.</summary>
    public bool IsRoot()
    {
        return !GetExternal();
    }

    /// <summary>
    /// The bucket's logging settings as a request that can be changed and submitted; read from the
    /// service on first use.
    /// </summary>
    public ObjectLinkRequest GetLinkRequest()
    {
        if (linkRequest == null)
        {
            linkRequest = ObjectLinkRequest.Create(this, GetS3Client().GetLoggingConfig(GetBucketName()));
        }
        return linkRequest;
    }

    /// <summary>Lists the bucket's CloudFront distributions again (the distributions command).</summary>
    public void Load(CancelToken token)
    {
        LoadDistributions();
    }

    /// <summary>Reads the distributions again and drops the cached logging settings.</summary>
    public void Refresh(CancelToken token)
    {
        linkRequest = null;
        LoadDistributions();
    }

    public BucketVersioningInfo GetVersioning()
    {
        return GetS3Client().GetVersioningInfo(GetBucketName());
    }

    public BucketVersioningInfo GetVersioningInfo()
    {
        return GetVersioning();
    }

    public void DeleteObjects(IList<MultiDeleteObject> objects, string mfaSerial, string mfaToken, CancelToken token)
    {
        GetS3Client().DeleteMultipleObjects(GetBucketName(), objects, mfaSerial, mfaToken, false, token);
    }

    public void SetPolicy(string policy, CancelToken token)
    {
        GetS3Client().PutObjectText(GetBucketName(), policy, token);
    }

    public void DeletePolicy(CancelToken token)
    {
        GetS3Client().DeleteBucketPolicy(GetBucketName(), token);
    }

    public WebsiteConfiguration GetWebsiteConfiguration(CancelToken token)
    {
        return GetS3Client().GetBucketWebsite(GetBucketName(), token);
    }

    public void SetWebsiteConfiguration(WebsiteConfiguration configuration, CancelToken token)
    {
        GetS3Client().SetBucketWebsite(GetBucketName(), configuration, token);
    }

    public void DeleteWebsiteConfiguration(CancelToken token)
    {
        // The signed client sends the website delete through DeleteBucketTagging.
        GetS3Client().DeleteBucketTagging(GetBucketName(), token);
    }
}
