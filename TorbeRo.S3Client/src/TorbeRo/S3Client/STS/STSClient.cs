/*
 * Requests temporary federated-user credentials from the STS web service over HTTPS.
 * CreateFederatedUsersCredentials builds a GetFederationToken query for region us-east-1, signs it
 * with SigV4 into a Signature parameter, posts it through Do and parses the XML response.
 * AuthorizeRequest, an override of the base client, also signs the outgoing WebRequest over its
 * actual headers and sets the authorization header. Do turns STS error responses into typed
 * exceptions by HTTP status. The key pair given to the constructor is shared by both signing
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.S3Client.STS.XmlSyntax;

namespace TorbeRo.S3Client.STS
{
	/// <summary>
	/// client for Amazon STS web service
	/// </summary>
    [Obfuscation]
    public class STSClient : DefaultHttpClient
    {
        /// <summary>
        /// Sent as the AWSAccessKeyID parameter and used as the credential in the authorization
        /// header; the secret key below is only used to compute signatures.
        /// </summary>
        private string m_accessKey;
        private string m_secretKey;

        public STSClient(string accessKey, string secretKey)
        {
            m_accessKey = accessKey;
            m_secretKey = secretKey;
        }

        #region little helpers

        /// <summary>
        /// Sends the request and converts STS failures into status-specific exceptions; any other
        /// exception passes through unchanged.
        /// </summary>
        private HttpResponseWrapper Do(SignedRequestProperties webRequestProps)
        {
            // When no allowed-error-status set was provided, an empty one is installed so that
            // Send always receives a non-null set.
            if (webRequestProps.AllowErrorStatuses() == null)
            {
                webRequestProps.SetAllowedErrorStatuses(new CaseInsensitiveDictionary(false));
            }

            try
            {
                try
                {
                    var webResponse = Send(webRequestProps);
                    return webResponse;
                }
                catch (LightWebException lightWebException)
                {
                    // The wrapper parses the response body. When that body is not an STS error,
                    // the bare throw rethrows the original LightWebException with its stack, and
                    // the outer catch, which handles only STSWebException, lets it go.
                    var stsWebException = new STSWebException(lightWebException);
                    if (stsWebException.ErrorResponse == null)
                        throw;

                    throw stsWebException;
                }
            }
            catch (STSWebException stsWebException)
            {
                // ErrorResponse is non-null here, because the inner block wraps only errors whose
                // body parsed.
                LogFacade.Error3(string.Format("STS request {0} failed", stsWebException.ErrorResponse.RequestId));
                // For 400, 401 and 403 the STS exception is kept as the inner exception; for 404
                // and later statuses, its own inner exception, the original LightWebException, is
                // passed on instead.
                if (stsWebException.HttpStatusCode == HttpStatusCode.BadRequest)
                {
                    throw new BadRequestException(stsWebException.Message, stsWebException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new SignatureException(stsWebException.Message, stsWebException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.Forbidden)
                {
                    if (stsWebException.ErrorResponse.Error.Code == "SignatureDoesNotMatch")
                    {
                        // Logs the locally built string to sign, so it can be compared with what
                        // the service expected.
                        LogFacade.Error3(webRequestProps.RequestProperties().CreateStringToSign());
                        throw new SignatureDoesNotMatchException(stsWebException);
                    }
                    throw new Status403Exception(stsWebException.Message, stsWebException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.NotFound)
                {
                    throw new Status404Exception(stsWebException.Message, stsWebException.InnerException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    throw new Status407Exception(stsWebException.Message, stsWebException.InnerException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.Gone)
                {
                    throw new Status410Exception(stsWebException.Message, stsWebException.InnerException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.PreconditionFailed)
                {
                    throw new Status412Exception(stsWebException.Message, stsWebException.InnerException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.InternalServerError)
                {
                    throw new Status500Exception(stsWebException.Message, stsWebException.InnerException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.BadGateway)
                {
                    throw new Status502Exception(stsWebException.Message, stsWebException.InnerException);
                }
                if (stsWebException.HttpStatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    throw new Status503Exception(stsWebException.Message, stsWebException.InnerException);
                }

                // Statuses not listed above rethrow the STSWebException itself.
                throw;
            }
        }
        protected override string UriStart
        {
            get { return @"https://"; }
        }
        /// <summary>
        /// Signs the query parameters collected in Folders with an empty header set, the
        /// empty-payload hash, region us-east-1 and service sts; the result becomes the Signature
        /// parameter.
        /// </summary>
        private string CreateSignature(SignedRequestProperties props)
        {
            CaseInsensitiveDictionary headersToSign = new CaseInsensitiveDictionary(false);
            string canonicalRequest;
            canonicalRequest = SigV4Signer.BuildCanonicalRequest(headersToSign, props.Folders,
                                                                       props.RequestProperties().Resource(),
                                                                       props.RequestProperties().Method(), props.RequestProperties().GetDomain(),
                                                                       EMPTY_PAYLOAD_SHA256Base16Hash, false);
            string stringToSign = SigV4Signer.BuildStringToSignPrefix(props.RequestProperties().DateTime(), "us-east-1", canonicalRequest, "sts");
            string signatureForCanonicalStrUsingSha256 = SigV4Signer.ComputeSignature(m_secretKey, stringToSign, props.RequestProperties().DateTime(), "us-east-1", "sts");

            return signatureForCanonicalStrUsingSha256;
        }
        /// <summary>
        /// Copies every request header, adds the host value under HeaderKey24, then re-adds the
        /// keys in ordinal order, e.g. "Content-Type" before "accept", since uppercase letters have
        /// lower code points.
        /// </summary>
        private static CaseInsensitiveDictionary GetRequestHeadersToSign(WebRequest request, string host)
        {
            Comparison<string> byOrdinalCompare = (lhs, rhs) => string.Compare(lhs, rhs, StringComparison.Ordinal);

            var requestHeadersToSign = new CaseInsensitiveDictionary(false);
            foreach (var headerKey in request.Headers.Keys)
            {
                var headerValue = request.Headers[headerKey as string];
                requestHeadersToSign.Add(headerKey as string, headerValue);
            }
            requestHeadersToSign.Add(HeaderNames.HeaderKey24, host);
            var headersToSign = new CaseInsensitiveDictionary(false);
            foreach (var headerName in ByteFormatter.Sort(requestHeadersToSign.Keys, byOrdinalCompare))
                headersToSign.Add(headerName, requestHeadersToSign[headerName]);
            return headersToSign;
        }

        #endregion

        /// <summary>
        /// Region comes from props rather than a constant; CreateFederatedUsersCredentials sets it
        /// to us-east-1. All four signing pieces are stored on props before the header is written
        /// to the request.
        /// </summary>
        protected override void AuthorizeRequest(WebRequest request, RequestBase webRequestProps)
        {
            SignedRequestProperties props = (SignedRequestProperties)webRequestProps;
            CaseInsensitiveDictionary headersToSign = GetRequestHeadersToSign(request, webRequestProps.GetDomain());

            string canonicalRequest;
            string emptyPayload = EMPTY_PAYLOAD_SHA256Base16Hash;
            canonicalRequest = SigV4Signer.BuildCanonicalRequest(headersToSign,
                                                                       props.Folders, props.RequestProperties().Resource(), webRequestProps.Method(),
                                                                       webRequestProps.GetDomain(), emptyPayload, false);

            string stringToSign = SigV4Signer.BuildStringToSignPrefix(props.RequestProperties().DateTime(), props.Region(), canonicalRequest, "sts");
            string signature = SigV4Signer.ComputeSignature(m_secretKey, stringToSign, props.RequestProperties().DateTime(), props.Region(), "sts");
            string authorizationHeader = SigV4Signer.BuildAuthorizationHeader(headersToSign, signature, m_accessKey, props.RequestProperties().DateTime(), props.Region(), "sts");
            props.SetRequestSigningInfo(new AuthorizationParts(canonicalRequest, stringToSign, signature, authorizationHeader));

            request.Headers[HeaderNames.HeaderKey08] = authorizationHeader;
        }


        /// <summary>
        /// userName must be non-empty, or ArgumentNullException is thrown; durationSeconds must be
        /// zero or more, so zero is accepted. Policy is optional.
        /// </summary>
        public GetFederationTokenResult CreateFederatedUsersCredentials(
            string userName, string policy, int durationSeconds, CancelToken cancelable)
        {
            LogFacade.InfoFormat2("Creating federated user credentials. UserName: {0}, duration: {1}, policy: {2}, current AccessKeyID: {3}",
                new object[] { userName, durationSeconds, policy, m_accessKey });

            if (string.IsNullOrEmpty(userName))
                throw new ArgumentNullException("userName");
            if (durationSeconds < 0)
                throw new ArgumentException("duration");

            // One timestamp is taken so that the TimeStamp parameter and both signing steps use
            // the same instant.
            DateTime dateTime = DateTime.UtcNow;
            var webRequestProps = new SignedRequestProperties();
            // Each AddAuthorizedHeader call receives both the query builder and this list, and
            // CreateSignature and AuthorizeRequest sign over the list.
            webRequestProps.Folders = new List<string>();
            webRequestProps.SetRegion("us-east-1");

            webRequestProps.RequestProperties().SetDateTime(dateTime);
            webRequestProps.RequestProperties().SetService(FormatValidator.AllowedVerb1);
            webRequestProps.RequestProperties().SetResource("/");
            webRequestProps.RequestProperties().SetCancelable(cancelable);
            var parameters = new QueryBuilder(true);
            parameters.SetEscapeTwice(ByteFormatter.IdentityText);
            
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "Version", "2011-06-15");
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "Action", "GetFederationToken");
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "Name", userName);
            // A null or empty policy leaves the Policy parameter out entirely, rather than sending
            // an empty value.
            if (!string.IsNullOrEmpty(policy))
            {
                SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "Policy", policy);
            }
            // For example, 3600 becomes "3600".
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "DurationSeconds", Convert.ToString(durationSeconds));
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "AWSAccessKeyID", m_accessKey);
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "SignatureVersion", "4");
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "TimeStamp", ByteFormatter.ToAwsDateTime(dateTime));

            // The signature is computed from the parameters added so far and appended last, so it
            // is never part of the data it signs.
            SigV4Signer.AddAuthorizedHeader(parameters, webRequestProps.Folders, "Signature", CreateSignature(webRequestProps));
            // The list is sorted by ordinal comparison only after the signature is added, so the
            // later signing in AuthorizeRequest sees the parameters in that order.
            webRequestProps.Folders.Sort((lhs, rhs) => string.CompareOrdinal(lhs, rhs));
            // The parameters are sent as the POST body, not in the URL.
            webRequestProps.SetPostData(parameters.Content);

            // The response and its stream are disposed once parsing finishes; only the parsed
            // result leaves the method.
            using (var response = Do(webRequestProps))
            using (var stream = response.Data())
            {
                var getFederationTokenResult = GetFederationTokenResponse.Load(stream).GetFederationTokenResult;
                return getFederationTokenResult;
            }
        }

        /// <summary>
        /// Hex form of the SHA-256 of zero bytes, computed once and used as the payload hash in
        /// both signing paths.
        /// </summary>
        private static readonly string EMPTY_PAYLOAD_SHA256Base16Hash = ByteFormatter.ComputeHashInBase16(CryptoHelper.CreateSha256().ComputeHash(new byte[] { }));
    }
}
