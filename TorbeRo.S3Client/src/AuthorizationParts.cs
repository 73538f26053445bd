/// <summary>
/// The pieces a signature version 4 signing produced for one request. The request keeps them, and
/// the canonical request (or the string to sign) is logged when the service answers that the
/// signature does not match.
/// </summary>
internal class AuthorizationParts
{
    private readonly string canonicalRequest;
    private readonly string stringToSign;
    private readonly string signature;
    private readonly string authorization;

    public AuthorizationParts(string canonicalRequest, string stringToSign, string signature, string authorization)
    {
        this.canonicalRequest = canonicalRequest;
        this.stringToSign = stringToSign;
        this.signature = signature;
        this.authorization = authorization;
    }

    public string CanonicalRequest
    {
        get { return canonicalRequest; }
    }

    public string StringToSign
    {
        get { return stringToSign; }
    }

    public string Signature
    {
        get { return signature; }
    }

    public string Authorization
    {
        get { return authorization; }
    }
}
