using System;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Options;

/// <summary>
/// Client for S3 compatible storages.
/// </summary>
internal class S3CompatibleHandler : S3ClientBase
{
    public S3CompatibleHandler(S3Storage storage, bool preserveMetadata, Fn<RequestOptions> clientFactory = null)
        : base(storage, preserveMetadata, clientFactory)
    {
    }

    /// <summary>
    /// Gets a value indicating whether the host name should contain the bucket name.
    /// </summary>
    protected override bool UsesVirtualHostedStyle()
    {
        // The style comes from the account's stored settings, so each account decides whether
        // the bucket is placed in the host.
        return ((S3SettingsBase)((StorageProviderBase)Account).GetSettings()).RequestStyle == RequestStyle.VHost;
    }
}

/// <summary>
/// Client for Amazon S3.
/// </summary>
public class S3Handler : S3ClientBase
{
    /// <summary>
    /// Copies account, metadata flag and client factory from the source and replaces only the
    /// endpoint.
    /// </summary>
    public S3Handler(S3Handler source, Uri endpoint)
        : base(source.Account, source.PreserveMetadata, source.ClientFactory)
    {
        SetEndpoint(endpoint);
    }

    public S3Handler(S3Storage storage, bool preserveMetadata, Fn<RequestOptions> clientFactory = null)
        : base(storage, preserveMetadata, clientFactory)
    {
    }
}
