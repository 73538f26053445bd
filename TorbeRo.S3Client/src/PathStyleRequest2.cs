/*
 * Client whose addressing style comes from the account's S3 settings: virtual-hosted only when the
 * configured request style is VHost.
 */
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Options;

internal class PathStyleRequest2 : S3ClientBase
{
    public PathStyleRequest2(S3Storage bucket, bool needTryAgain, Fn<RequestOptions> credentialsProvider = null) : 
        base(bucket, needTryAgain, credentialsProvider)
    {
    }

    protected override bool UsesVirtualHostedStyle()
    {
        return ((S3SettingsBase) ((StorageProviderBase) Account).GetSettings()).RequestStyle == RequestStyle.VHost;
    }
}
