/// <summary>
/// Keeps a token and requests a new one when it is about to expire
/// </summary>
public abstract class CachedTokenProvider : IItemResolver
{
    /// <summary>
    /// The last token returned; null until the first Resolve or after Invalidate, and read or
    /// replaced only under SyncRoot.
    /// </summary>
    protected AuthToken cachedToken;

    protected object SyncRoot = new object();

    protected CachedTokenProvider()
    {
    }

    protected abstract AuthToken FetchToken(CancelToken flag);

    protected virtual AuthToken RequestToken(CancelToken flag)
    {
        return FetchToken(flag);
    }

    protected virtual int ValidityMinutes
    {
        get { return 15; }
    }

    /// <summary>
    /// Fetches on first use, replaces the token through ResolveOrDefault once it expires within
    /// ValidityMinutes (15 unless overridden), and otherwise returns the cached one; the nested
    /// lock is re-entrant on the same thread.
    /// </summary>
    public AuthToken Resolve(CancelToken flag)
    {
        lock (SyncRoot)
        {
            if (cachedToken == null)
                cachedToken = RequestToken(flag);
            else if (cachedToken.ExpiresWithin(ValidityMinutes))
                return ResolveOrDefault(flag);
            return cachedToken;
        }
    }

    public AuthToken ResolveOrDefault(CancelToken flag)
    {
        lock (SyncRoot)
        {
            // Cleared first, so if RequestToken throws no old token is kept and the next Resolve
            // fetches again.
            cachedToken = null;
            cachedToken = RequestToken(flag);
            return cachedToken;
        }
    }

    public void Invalidate()
    {
        lock (SyncRoot)
        {
            cachedToken = null;
        }
    }
}
