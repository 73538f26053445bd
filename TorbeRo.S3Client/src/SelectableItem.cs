/*
 * S3 client variant that turns off virtual-hosted style addressing and reports support for retries
 * and path-style requests. Construction passes straight through to S3ClientBase.
 */
using TorbeRo.Base;

public class SelectableItem : S3ClientBase
{
    public SelectableItem(S3Storage storage, bool secure, Fn<RequestOptions> callback = null)
        : base(storage, secure, callback)
    {
    }

    protected override bool UsesVirtualHostedStyle()
    {
        return false;
    }

    public override bool SupportsRetry()
    {
        return true;
    }

    public override bool SupportsPathStyle()
    {
        return true;
    }
}
