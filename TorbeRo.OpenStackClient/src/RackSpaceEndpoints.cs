/*
 * Cloud provider for RackSpace settings. It creates an OpenStackAuthBuilder from the endpoint,
 * user, tenant, tenant type, key and auth type in its settings. GetEndpoint maps six fixed names
 * to fixed endpoint strings and passes any other name to the base lookup.
 */
using App.Text;
using TorbeRo.Client.Options;
using AuthProvider = IItemResolver;

public class RackSpaceEndpoints : CloudProvider
{
    public RackSpaceEndpoints(RackSpaceSettings options)
        : base(options)
    {
    }

    protected override AuthProvider CreateAuthProvider()
    {
        // The cast needs the stored settings to be the RackSpaceSettings passed to the
        // constructor.
        var settings = (RackSpaceSettings)GetSettings();

        return new OpenStackAuthBuilder(settings.AuthEndpoint,
                                        settings.UserName,
                                        settings.Tenant, settings.TenantType,
                                        settings.ApiKey, settings.AuthType);
    }

    public override string GetEndpoint(string message)
    {
        // A null message skips the table and goes straight to the base. Each comparison is exact,
        // ordinal and case-sensitive, and the first match returns.
        if (message != null)
        {
            if (message == StringTable.GetString140())
                return StringTable.GetString146();
            if (message == StringTable.GetString141())
                return StringTable.GetString147();
            if (message == StringTable.GetString142())
                return StringTable.GetString148();
            if (message == StringTable.GetString143())
                return StringTable.GetString149();
            if (message == StringTable.GetString144())
                return StringTable.GetString150();
            if (message == StringTable.GetString145())
                return StringTable.GetString151();
        }

        return base.GetEndpoint(message);
    }
}
