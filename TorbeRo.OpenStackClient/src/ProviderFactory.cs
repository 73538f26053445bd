/*
 * Gives the provider factory its settings-key object: GetProviderInstance returns the shared
 * ProviderKeys, a lazily created singleton that uses double-checked locking. ProviderKeys answers
 * ContentType, ContentEncoding, CacheControl and ETag with the client constants ClientInfoHeader,
 * ServerInfoHeader, SignatureHeader and ExpiresHeader, in that order, and answers LastModified
 * with null.
 */
using ProviderInstance = NameMatcher;
using SettingsKeysBase = NameMatcher;

public class ProviderFactory : ProviderFactoryBase
{
    protected override ProviderInstance GetProviderInstance()
    {
        return ProviderKeys.GetInstance();
    }

    public ProviderFactory()
    {
    }
}

internal class ProviderKeys : SettingsKeysBase
{
    /// <summary>
    /// The field is volatile so that the unlocked first read in GetInstance sees a fully built
    /// instance. The second check inside the lock stops concurrent first calls from creating two.
    /// </summary>
    private static volatile SettingsKeysBase instance;
    private static object syncRoot = new object();

    public static SettingsKeysBase GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new ProviderKeys();
                }
            }
        }
        return instance;
    }

    /// <summary>
    /// The constructor is private, so GetInstance is the only way to get an instance.
    /// </summary>
    private ProviderKeys()
    {
    }

    public override string ContentType()
    {
        return ClientConstants.HeaderKeys.ClientInfoHeader;
    }

    public override string ContentEncoding()
    {
        return ClientConstants.HeaderKeys.ServerInfoHeader;
    }

    public override string CacheControl()
    {
        return ClientConstants.HeaderKeys.SignatureHeader;
    }

    public override string ETag()
    {
        return ClientConstants.HeaderKeys.ExpiresHeader;
    }

    public override string LastModified()
    {
        return null;
    }
}
