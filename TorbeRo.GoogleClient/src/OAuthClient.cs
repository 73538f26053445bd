using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Json;

/// <summary>
/// OAuth 2.0 token client of the storage client, written from its one caller
/// (StorageClient.ObtainToken): it posts the client id and secret to the token endpoint and hands
/// back the JSON reply (access_token, expires_in, token_type, refresh_token).
/// </summary>
internal class OAuthClient
{
    private readonly string clientId;
    private readonly string clientSecret;

    public OAuthClient(string clientId, string clientSecret)
    {
        this.clientId = clientId;
        this.clientSecret = clientSecret;
    }

    /// <summary>
    /// Requests a token from tokenUrl with the client-credentials grant; any status other than
    /// 200 throws UnauthorizedException with the status and the reply text.
    /// </summary>
    public JsonObject RequestToken(string tokenUrl)
    {
        CaseInsensitiveDictionary form = new CaseInsensitiveDictionary(true);
        form["grant_type"] = "client_credentials";
        form["client_id"] = clientId;
        form["client_secret"] = clientSecret;
        ApiResponse response = new RequestClient(tokenUrl).PostForm(string.Empty, "application/x-www-form-urlencoded", form, null);
        if (!response.Status.Equals(HttpStatusInfo.Ok))
        {
            throw new UnauthorizedException(response.Status + " " + response.GetText());
        }
        using (JsonReader reader = response.GetJsonReader())
        {
            reader.Read();
            return new JsonObject(reader);
        }
    }
}
