/*
 * Builds the JSON body of the authentication request for the inherited token provider, passing
 * every constructor argument unchanged to the base. The body is an outer object with one named
 * member. That member holds an inner object with two properties taken from tenantName and
 * username, followed by an optional tenant property.
 */
using App.Text;
using TorbeRo.Client.Options;
using JsonWriter = JsonBuilder;

internal class OpenStackAuthBuilder : OpenStackTokenProvider
{
    public OpenStackAuthBuilder(string authUri, string userName, string tenant, OpenStackSettings.TenantTypes tenantType, string apiKey, OpenStackSettings.AuthTypes authType)
        : base(authUri, userName, tenant, tenantType, apiKey, authType)
    {
    }

    protected override string BuildRequestBody()
    {
        JsonWriter json = new JsonWriter();
        // Each using scope closes the object it opened when it is disposed, so the nesting of the
        // scopes gives the nesting of the JSON.
        using (json.BeginObject())
        {
            json.WriteName(StringTable.GetString36());
            using (json.BeginObject())
            {
                json.WriteName(StringTable.GetString139());
                using (json.BeginObject())
                {
                    json.WriteProperty(StringTable.GetString28(), tenantName);
                    json.WriteProperty(StringTable.GetString29(), username);
                }
                // A null or empty Tenant leaves the property out. Its key is one string when
                // tenantType is ID and another string for any other type.
                if (!string.IsNullOrEmpty(Tenant))
                {
                    json.WriteProperty(tenantType == OpenStackSettings.TenantTypes.ID ? StringTable.GetString40() : StringTable.GetString39(), Tenant);
                }
            }
        }

        return json.ToString();
    }
}
