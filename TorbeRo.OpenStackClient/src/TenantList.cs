using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TorbeRo.Base.Json;
using TorbeRo.Client.SG.MBS;

/// <summary>
/// The Keystone (v2.0) sign-in answer: the token and the service catalog, read from the JSON body
/// {"access": {"token": {"id", "expires"}, "serviceCatalog": [{"type", "endpoints": [{"region",
/// "publicURL", "internalURL"}]}]}}.
/// </summary>
internal class TenantList
{
    public TokenInfo Token { get; private set; }

    public List<CatalogEntry> Catalog { get; private set; }

    public static TenantList Parse(Stream stream)
    {
        JsonObject root;
        using (StreamReader reader = new StreamReader(stream))
        {
            // Disposing the reader here also closes the caller's stream, so the stream cannot be
            // read again after parsing.
            root = new JsonObject(new JsonReader(reader));
        }

        JsonObject access = root.Get<JsonObject>("access");
        JsonObject token = access.Get<JsonObject>("token");

        TenantList result = new TenantList();
        result.Token = new TokenInfo();
        result.Token.Id = token.Get<string>("id");
        // A timestamp with an offset is converted to UTC, and one without is taken as UTC. A token
        // with no "expires" gets DateTime.MaxValue, so it is treated as never expiring.
        result.Token.ExpiresAt = token.Contains("expires")
            ? DateTime.Parse(token.Get<string>("expires"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal)
            : DateTime.MaxValue;

        // Catalog is always set, and a body without "serviceCatalog" gives an empty list rather
        // than null.
        result.Catalog = new List<CatalogEntry>();
        if (access.Contains("serviceCatalog"))
        {
            foreach (object item in access.Get<JsonArray>("serviceCatalog"))
            {
                // Every catalog item must be a JSON object, or the cast throws
                // InvalidCastException.
                JsonObject service = (JsonObject)item;
                CatalogEntry entry = new CatalogEntry();
                entry.Type = service.Contains("type") ? service.Get<string>("type") : null;
                // Endpoints stays null when a service has no "endpoints" key, so callers must
                // check it. Missing type, region or URL keys likewise become null.
                if (service.Contains("endpoints"))
                {
                    entry.Endpoints = new List<OpenStackMBSEndpointData>();
                    foreach (object e in service.Get<JsonArray>("endpoints"))
                    {
                        JsonObject endpoint = (JsonObject)e;
                        OpenStackMBSEndpointData data = new OpenStackMBSEndpointData();
                        data.Region = endpoint.Contains("region") ? endpoint.Get<string>("region") : null;
                        data.PublicURL = endpoint.Contains("publicURL") ? endpoint.Get<string>("publicURL") : null;
                        data.InternalURL = endpoint.Contains("internalURL") ? endpoint.Get<string>("internalURL") : null;
                        entry.Endpoints.Add(data);
                    }
                }
                result.Catalog.Add(entry);
            }
        }
        return result;
    }

    internal class TokenInfo
    {
        public string Id { get; set; }

        public DateTime ExpiresAt { get; set; }
    }

    internal class CatalogEntry
    {
        public string Type { get; set; }

        public List<OpenStackMBSEndpointData> Endpoints { get; set; }
    }
}
