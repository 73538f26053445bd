using System;
using System.Collections.Generic;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.SG.MBS;

/// <summary>
/// A signed-in OpenStack session: the token every request carries and the storage endpoints the
/// sign-in named. The header sign-in gives one storage URL and no expiry; a Keystone sign-in gives
/// the storage service's endpoints from the catalog, one a region, and the token's expiry.
/// </summary>
public class EndpointBase : AuthToken
{
    private readonly List<OpenStackMBSEndpointData> endpoints;

    public EndpointBase(string token, string storageUrl)
        : base(token)
    {
        endpoints = new List<OpenStackMBSEndpointData>();
        OpenStackMBSEndpointData endpoint = new OpenStackMBSEndpointData();
        endpoint.PublicURL = storageUrl;
        endpoints.Add(endpoint);
        Expiry = DateTime.MaxValue;
    }

    public EndpointBase(string token, DateTime expiresAt, List<OpenStackMBSEndpointData> endpoints)
        : base(token)
    {
        this.endpoints = endpoints ?? new List<OpenStackMBSEndpointData>();
        Expiry = expiresAt;
    }

    /// <summary>
    /// The endpoint of the named region; with no name, the first one the sign-in gave.
    /// </summary>
    public OpenStackMBSEndpointData Endpoints(string region)
    {
        foreach (OpenStackMBSEndpointData endpoint in endpoints)
        {
            if (string.IsNullOrEmpty(region) || string.Equals(endpoint.Region, region, StringComparison.OrdinalIgnoreCase))
            {
                return endpoint;
            }
        }
        throw new ClientLibException(ClientLibErrorInfo.GetUnableToFindEndpoint());
    }

    /// <summary>
    /// The regions the session has endpoints in, in the catalog's order (none for the header sign-in).
    /// </summary>
    public List<string> GetRegions()
    {
        List<string> regions = new List<string>();
        foreach (OpenStackMBSEndpointData endpoint in endpoints)
        {
            if (!string.IsNullOrEmpty(endpoint.Region) && !regions.Contains(endpoint.Region))
            {
                regions.Add(endpoint.Region);
            }
        }
        return regions;
    }
}
