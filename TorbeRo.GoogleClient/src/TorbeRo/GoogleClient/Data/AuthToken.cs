/*
 * Holds an OAuth access token parsed from a JSON token response and renders it as an authorization
 * header value.
 */
using TokenResponse = JsonObject;
using System;

namespace TorbeRo.GoogleClient.Data
{
    internal class AuthToken
    {
        public string Auth { get; private set; }
        public AuthType GAuthType { get; private set; }
        public string TokenType { get; private set; }
        public DateTime Expires { get; private set; }
        public string RefreshToken { get; private set; }

        internal static AuthToken Parse(AuthType authType, TokenResponse jsonObject)
        {
            var authToken = new AuthToken();
            authToken.GAuthType = authType;
            authToken.Auth = jsonObject.Get<string>("access_token");
            var expiresIn = jsonObject.Get<int>("expires_in");
            // The expiry is local time at parse plus expires_in seconds, so 3600 expires one hour
            // after parsing.
            authToken.Expires = DateTime.Now.AddSeconds(expiresIn);
            authToken.TokenType = jsonObject.Get<string>("token_type");
            authToken.RefreshToken = jsonObject.Get<string>("refresh_token");
            return authToken;
        }

        /// <summary>
        /// Only OAuth20 tokens can be rendered, as "OAuth " followed by the token. Any other type
        /// throws ArgumentException.
        /// </summary>
        public string ToHttpHeader()
        {
            if (GAuthType == TorbeRo.GoogleClient.Data.AuthType.OAuth20)
            {
                return String.Format("OAuth {0}", Auth);
            }
            throw new ArgumentException("Incorrect Authentication type");
        }
    }
}
