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

/// <summary>
/// Process-wide set of settings keys, created lazily under a lock.
/// </summary>
internal class ProviderKeys : SettingsKeysBase
{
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

    private ProviderKeys()
    {
    }

    public override string GetAuthKey()
    {
        return ClientConstants.HeaderKeys.ClientInfoHeader;
    }

    public override string GetUserKey()
    {
        return ClientConstants.HeaderKeys.ServerInfoHeader;
    }

    public override string GetTenantKey()
    {
        return ClientConstants.HeaderKeys.SignatureHeader;
    }

    public override string GetRegionKey()
    {
        return ClientConstants.HeaderKeys.ExpiresHeader;
    }

    /// <summary>
    /// This provider has no optional key.
    /// </summary>
    public override string GetOptionalKey()
    {
        return null;
    }
}
