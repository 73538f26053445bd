using App.Strings;
using TorbeRo.S3Client.Core;

/// <summary>
/// Request executor for the separate regional deployment with a single default endpoint.
/// </summary>
internal class S3ChineseHandler : S3RequestExecutor
{
    internal S3ChineseHandler(S3Storage storage) : base(storage)
    {
    }

    /// <summary>
    /// Creates a request and points it at the regional host.
    /// </summary>
    protected override S3Request NewRequest(string bucketName, Binding endpoint, CancelToken cancelToken, string key)
    {
        // Host and path come from the string table instead of from the endpoint, so every request
        // from this executor targets the same regional host.
        ChinaS3Request request = new ChinaS3Request(bucketName, endpoint, cancelToken, key);
        request.HostName = StringTable.GetChineseHostKey();
        request.Path = StringTable.GetChinesePath();
        return request;
    }

    protected override Binding GetDefaultEndpoint()
    {
        // Looks up the provider stored under the default key; the indexer throws if the client
        // context has no entry for it.
        return GetClientContext().GetProvidersByLocation()[new CodedKey(ConnectionMode.Default)];
    }

    /// <summary>
    /// Any location string, including null or empty, maps to the default key, so bucket location
    /// never selects another region.
    /// </summary>
    protected override KeyBase ToBucketLocation(string location)
    {
        return new CodedKey(ConnectionMode.Default);
    }
}
