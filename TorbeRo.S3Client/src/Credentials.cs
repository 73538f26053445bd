using System;
using TorbeRo.S3Client.Core;

/// <summary>
/// Credentials with an optional session token (the security gateway's temporary credentials carry
/// one; the account's own key and secret carry none).
/// </summary>
public abstract class BaseCredentials
{
    private readonly string token;

    protected BaseCredentials(string token)
    {
        this.token = token;
    }

    /// <summary>The session token; null when the credentials are not temporary.</summary>
    public string Token
    {
        get { return token; }
    }

    public string GetSessionToken()
    {
        return token;
    }

    /// <summary>
    /// For temporary credentials the time they expire (UTC); DateTime.MaxValue for credentials that
    /// never do.
    /// </summary>
    public DateTime LastModifiedUtc { get; protected set; }
}

/// <summary>
/// Hands out the credentials requests are signed with, and keeps them until shortly before they
/// expire. Subclasses say where credentials come from.
/// </summary>
public abstract class CredentialProvider
{
    /// <summary>Credentials are renewed this long before they expire.</summary>
    private static readonly TimeSpan RenewBefore = TimeSpan.FromMinutes(5);

    /// <summary>Lock over the cached credentials.</summary>
    protected readonly object aGT = new object();

    /// <summary>The cached credentials; null until first asked for or after a reset.</summary>
    protected BaseCredentials aGt;

    /// <summary>The account's credentials: temporary ones when a gateway is set.</summary>
    protected abstract BaseCredentials GetCredentials(CancelToken token);

    /// <summary>Temporary credentials, fetched anew.</summary>
    protected abstract BaseCredentials GetTempCredentials2(CancelToken token);

    /// <summary>
    /// The credentials for a request to the given endpoint; the cached ones while they are valid.
    /// </summary>
    public BaseCredentials GetCredentials(Binding endpoint)
    {
        return GetTemporaryCredentials(null);
    }

    /// <summary>The cached credentials, fetched first when none are cached or they expire soon.</summary>
    public BaseCredentials GetTemporaryCredentials(CancelToken token)
    {
        lock (aGT)
        {
            if (aGt == null || (aGt.LastModifiedUtc != DateTime.MaxValue && aGt.LastModifiedUtc - RenewBefore <= DateTime.UtcNow))
            {
                aGt = GetCredentials(token);
            }
            return aGt;
        }
    }

    /// <summary>Drops the cached credentials and fetches new ones (after an expired-token reply).</summary>
    public BaseCredentials RefreshTemporaryCredentials(CancelToken token)
    {
        lock (aGT)
        {
            aGt = GetCredentials(token);
            return aGt;
        }
    }
}
