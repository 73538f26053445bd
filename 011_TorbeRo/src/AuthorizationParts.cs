/// <summary>
/// The pieces a signature version 4 signing produced for one request. The request keeps them, and
/// the canonical request is logged when the service answers that the signature does not match.
/// </summary>
internal class AuthorizationParts
{
    private readonly string canonicalRequest;

    public AuthorizationParts(string canonicalRequest, string stringToSign, string signature, string authorization)
    {
        this.canonicalRequest = canonicalRequest;
    }

    public string CanonicalRequest
    {
        get { return canonicalRequest; }
    }
}
