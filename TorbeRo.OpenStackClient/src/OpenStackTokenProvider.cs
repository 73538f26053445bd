/*
 * Obtains and caches an authentication token for an OpenStack-style service, using one of two
 * flows chosen by the auth type. The constructor checks the credentials and builds the base URI.
 * Resolve and ResolveOrDefault share one cached token and guard it with a single lock. V3Auth
 * picks the flow: the Standard type sends the credentials as request headers and reads the token
 * from the response headers (RequestAuthResponse, then V2Auth). Any other type posts a JSON body
 * and reads the token and endpoints from the parsed catalog (GetV3SessionForCachedKeystone).
 */
using System;
using App.Text;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client.Options;
using AuthProvider = IItemResolver;
using AuthRequest = ClientRequest;
using AuthResponse = ApiResponse;
using ClientBase = RequestClient;
using ClientOptions = RequestOptions;
using DateHeader = CaseInsensitiveDictionary;
using JsonWriter = JsonBuilder;
using ListingOptions = CancelToken;

internal class OpenStackTokenProvider : ClientBase, AuthProvider
{
    private bool _isUsingTlsPrefix;
    private string _openstackUrl;
    private Uri _currentUri;
    protected string tenantName;
    protected string username;
    protected string Tenant;
    protected OpenStackSettings.TenantTypes tenantType;
    private OpenStackSettings.AuthTypes _authType;
    private AuthToken _cachedSession;
    private readonly object _authLocker = new object();

    /// <summary>
    /// Each call to the returned delegate reads the global retry count and retry delay again, so
    /// every request gets a fresh backoff object that reflects the current settings.
    /// </summary>
    protected static Fn<ClientOptions> GetClientOptionsFactory()
    {
        return () => new ExponentialBackoff(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
    }

    public OpenStackTokenProvider(string client, string userName, string tenant, OpenStackSettings.TenantTypes tenantType, string apiKey, OpenStackSettings.AuthTypes authType)
        : base((Uri)null)
    {
        // A null or empty user name or API key is rejected before any field is set. The user name
        // is stored in tenantName and the API key in username.
        if (string.IsNullOrEmpty(userName))
            throw new ArgumentException(StringTable.GetString27(), StringTable.GetString28());
        tenantName = userName;
        if (string.IsNullOrEmpty(apiKey))
            throw new ArgumentException(StringTable.GetString27(), StringTable.GetString29());
        username = apiKey;
        _openstackUrl = client;
        _isUsingTlsPrefix = true;
        _authType = authType;
        Tenant = tenant;
        this.tenantType = tenantType;
        // A client value that already starts with either prefix is kept unchanged. Otherwise a
        // prefix is chosen by _isUsingTlsPrefix, which was set to true just above, so the first
        // prefix is the one added.
        string formattedUrl;
        if (client.StartsWith(StringTable.GetString30(), StringComparison.InvariantCultureIgnoreCase) || client.StartsWith(StringTable.GetString31(), StringComparison.InvariantCultureIgnoreCase))
        {
            formattedUrl = client;
        }
        else
        {
            formattedUrl = (_isUsingTlsPrefix ? StringTable.GetString30() : StringTable.GetString31()) + client;
        }
        // For KeyStone only, a path suffix is appended, and the suffix depends on how the URL
        // ends. A URL that matches neither ending is left as it is.
        if (authType == OpenStackSettings.AuthTypes.KeyStone)
        {
            if (formattedUrl.EndsWith(StringTable.GetString32()))
                formattedUrl = formattedUrl + StringTable.GetString33();
            else if (formattedUrl.EndsWith(StringTable.GetString34()))
                formattedUrl = formattedUrl + StringTable.GetString35();
        }

        BaseUri = new Uri(formattedUrl);
    }

    public AuthToken Resolve(ListingOptions cancelable)
    {
        // The lock makes concurrent callers wait for a single authentication, and later callers
        // then reuse the cached token.
        lock (_authLocker)
        {
            if (_cachedSession == null)
                _cachedSession = V3Auth(cancelable);
            return _cachedSession;
        }
    }

    public AuthToken ResolveOrDefault(ListingOptions cancelable)
    {
        lock (_authLocker)
        {
            // Unlike Resolve, this always authenticates again and overwrites the cached token,
            // even when one already exists.
            _cachedSession = V3Auth(cancelable);
            return _cachedSession;
        }
    }

    private AuthToken V3Auth(ListingOptions cancelable)
    {
        if (_authType == OpenStackSettings.AuthTypes.Standard)
            return V2Auth(RequestAuthResponse(cancelable));
        else
            return GetV3SessionForCachedKeystone(cancelable);
    }

    /// <summary>
    /// Builds three nested objects: an outer name, an inner name, and an innermost object holding
    /// tenantName and username. The tenant property is added to the inner object only when Tenant
    /// is non-empty, and its name depends on whether tenantType is ID.
    /// </summary>
    protected virtual string BuildRequestBody()
    {
        var jssb = new JsonWriter();
        using (jssb.BeginObject())
        {
            jssb.WriteName(StringTable.GetString36());
            using (jssb.BeginObject())
            {
                jssb.WriteName(StringTable.GetString37());
                using (jssb.BeginObject())
                {
                    jssb.WriteProperty(StringTable.GetString28(), tenantName);
                    jssb.WriteProperty(StringTable.GetString38(), username);
                }
                if (!string.IsNullOrEmpty(Tenant))
                {
                    jssb.WriteProperty(tenantType == OpenStackSettings.TenantTypes.ID ? StringTable.GetString40() : StringTable.GetString39(), Tenant);
                }
            }
        }
        return jssb.ToString();
    }

    private AuthToken GetV3SessionForCachedKeystone(ListingOptions cancelable)
    {
        var headers = new DateHeader(false);
        headers[HeaderNames.HeaderKey18] = StringTable.GetString41();
        headers[HeaderNames.HeaderKey01] = StringTable.GetString42();
        string v3AuthString = BuildRequestBody();
        AuthResponse res;
        using (var dataToSend = CollectionHelper.ToStream(v3AuthString))
        {
            var sendRequest = AuthRequest.Create(FormatValidator.AllowedVerb5, null, headers, dataToSend, cancelable, GetClientOptionsFactory().Invoke());
            res = base.Execute(sendRequest, BaseUri, null);
        }
        AuthToken ses;
        // Only the statuses Ok, Created and NonAuthoritativeInformation count as success. Any
        // other status becomes an exception built from the response.
        if (res.Status == HttpStatusInfo.Ok || res.Status == HttpStatusInfo.Created || res.Status == HttpStatusInfo.NonAuthoritativeInformation)
        {
            using (var dataStream = res.GetStream())
            {
                var tokenResult = TenantList.Parse(dataStream);
                // The first catalog entry whose Type matches the table string is used. If there is
                // no match, or the match has no endpoints, the raw response text is logged before
                // the exception is thrown.
                var openstackEp = tokenResult.Catalog.Find(e => e.Type == StringTable.GetString46());
                if (openstackEp == null || openstackEp.Endpoints == null)
                {
                    CrashReportHelper.WriteLogJson(res.GetText());
                    throw new ClientLibException(ClientLibErrorInfo.GetUnableToFindEndpoint());
                }
                // The session carries the token, its expiry time and the endpoints of the matched catalog
                // entry.
                ses = new EndpointBase(tokenResult.Token.Id, tokenResult.Token.ExpiresAt, openstackEp.Endpoints);
            }
        }
        else
        {
            throw CloudStorageClient.CreateErrorFromResponse(res);
        }

        return ses;
    }

    private AuthToken V2Auth(AuthResponse res)
    {
        if (res == null)
            throw new ArgumentNullException(StringTable.GetString43());

        if (res.Status != HttpStatusInfo.Ok && res.Status != HttpStatusInfo.Created && res.Status != HttpStatusInfo.NonAuthoritativeInformation)
            throw CloudStorageClient.CreateErrorFromResponse(res);
        // Both the token header and the second header must be present, otherwise a
        // ClientLibException is thrown. Their values become the session.
        if (!res.Headers.ContainsKey(ClientConstants.HeaderKeys.AuthorizationHeader))
            throw new ClientLibException(StringTable.GetString44());
        if (!res.Headers.ContainsKey(ClientConstants.HeaderKeys.RangeHeader))
            throw new ClientLibException(StringTable.GetString45());

        AuthToken session = new EndpointBase(res.Headers[ClientConstants.HeaderKeys.AuthorizationHeader], res.Headers[ClientConstants.HeaderKeys.RangeHeader]);
        return session;
    }

    /// <summary>
    /// The credentials travel only as headers and the request has no body. The response is returned
    /// without a status check, which V2Auth performs afterwards.
    /// </summary>
    protected AuthResponse RequestAuthResponse(ListingOptions cancelable)
    {
        var headers = new DateHeader(false);
        headers[ClientConstants.HeaderKeys.AccessKeyHeader] = tenantName;
        headers[ClientConstants.HeaderKeys.ChunkSizeHeader] = username;
        var directRequest = AuthRequest.Create(FormatValidator.AllowedVerb1, null, headers, null, cancelable, GetClientOptionsFactory().Invoke());
        var directResponse = base.Execute(directRequest, BaseUri, null);
        return directResponse;
    }
}
