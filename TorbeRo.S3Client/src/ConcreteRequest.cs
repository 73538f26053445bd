/*
 * Request type built on S3ClientBase that passes its storage, flag and optional context factory to
 * the base, signs with the SigningHeader02 header name, uses path-style instead of virtual-hosted
 * addressing and reports retry support.
 */
using System;

public class ConcreteRequest : S3ClientBase
{
    public ConcreteRequest(
        S3Storage storage,
        Boolean flag,
        TorbeRo.Base.Fn<RequestOptions> contextFactory = null
    ) : base(storage, flag, contextFactory)
    {
    }

    protected override String GetAuthHeaderName()
    {
        return S3Constants.SignatureHeaders.SigningHeader02;
    }

    protected override Boolean UsesVirtualHostedStyle()
    {
        return false;
    }

    public override Boolean SupportsRetry()
    {
        return true;
    }

    public override Boolean SupportsPathStyle()
    {
        return true;
    }
}
