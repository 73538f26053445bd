using System.Collections.Generic;

/// <summary>
/// One call to a vault service: the request goes to the host of the region it was made for
/// (the region's endpoint entry of the account, its formatted description) and is signed with
/// signature version 4 for that region. It keeps what signing needs and leaves behind: the
/// region, the hash of the body, the query parameters in canonical form and the signing values.
/// </summary>
internal class GlacierRequest : IParameterized
{
    private readonly StorageClassInfo endpoint;
    private string region;
    private string payloadHash;
    private List<string> queryParameters = new List<string>();
    private AuthorizationParts authorization;

    public GlacierRequest(StorageClassInfo endpoint)
    {
        this.endpoint = endpoint;
    }

    public override string Host
    {
        get { return endpoint.GetDescription; }
    }

    /// <summary>The region the request is signed for.</summary>
    public string a()
    {
        return region;
    }

    public void A(string region)
    {
        this.region = region;
    }

    /// <summary>The SHA-256 of the body (hex), when the caller computed it; null otherwise.</summary>
    public string B()
    {
        return payloadHash;
    }

    public void a(string hash)
    {
        payloadHash = hash;
    }

    /// <summary>The query parameters as "name=value" with escaped values, for the canonical request.</summary>
    public List<string> b()
    {
        return queryParameters;
    }

    public void A(List<string> parameters)
    {
        queryParameters = parameters;
    }

    /// <summary>The values the signature was computed from.</summary>
    public AuthorizationParts C()
    {
        return authorization;
    }

    public void A(AuthorizationParts parts)
    {
        authorization = parts;
    }
}
