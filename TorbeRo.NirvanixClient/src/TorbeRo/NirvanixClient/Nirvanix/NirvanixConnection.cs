using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;

namespace TorbeRo.NirvanixClient.Nirvanix
{
    /// <summary>
    /// The account's connection to the storage service: it logs in once with the application key,
    /// user name and password, keeps the session token and sends the service's REST requests, each
    /// with its own retry policy from the factory it was given.
    /// </summary>
    public class NirvanixConnection
    {
        /// <summary>
        /// The service's own address; the account's ServiceUrl setting replaces it.
        /// </summary>
        private const string ServiceHost = "services.nirvanix.com";

        private readonly string m_applicationKey;
        private readonly string m_userName;
        private readonly string m_password;
        private readonly bool m_useSsl;
        private readonly Fn<RetryPolicy> m_retryPolicyFactory;
        private string m_serviceUrl;
        private string m_sessionToken;

        /// <summary>
        /// The factory passes false for the fourth argument; nothing in the part tells what it
        /// switches, so it is not kept.
        /// </summary>
        public NirvanixConnection(string applicationKey, string userName, string password, bool flag, bool useSsl, Fn<RetryPolicy> retryPolicyFactory)
        {
            m_applicationKey = applicationKey;
            m_userName = userName;
            m_password = password;
            m_useSsl = useSsl;
            m_retryPolicyFactory = retryPolicyFactory;
        }

        /// <summary>
        /// Base address of the service, such as http://127.0.0.1:8080; empty means the service's own
        /// host, over https when the account uses SSL.
        /// </summary>
        public string ServiceUrl
        {
            get { return string.IsNullOrEmpty(m_serviceUrl) ? (m_useSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + "://" + ServiceHost : m_serviceUrl.TrimEnd('/'); }
            set { m_serviceUrl = value; }
        }

        public string UserName
        {
            get { return m_userName; }
        }

        /// <summary>
        /// The session token, from a login on first use.
        /// </summary>
        public string SessionToken
        {
            get
            {
                if (m_sessionToken == null)
                {
                    Dictionary<string, string> query = new Dictionary<string, string>();
                    query["appKey"] = m_applicationKey;
                    query["username"] = m_userName;
                    query["password"] = m_password;
                    using (HttpWebResponse response = Send("GET", "/ws/Authentication/Login.ashx", query, null, null, -1, null, null, false))
                    {
                        StatusResponse status = ReadStatus(response);
                        m_sessionToken = status.Token;
                    }
                }
                return m_sessionToken;
            }
        }

        /// <summary>
        /// The address of a request, with the session token and the given query values.
        /// </summary>
        public string BuildUrl(string path, IDictionary<string, string> query, bool withSession)
        {
            StringBuilder url = new StringBuilder(ServiceUrl).Append(path);
            char separator = '?';
            if (withSession)
            {
                url.Append(separator).Append("sessionToken=").Append(Uri.EscapeDataString(SessionToken));
                separator = '&';
            }
            if (query != null)
            {
                foreach (KeyValuePair<string, string> pair in query)
                {
                    url.Append(separator).Append(pair.Key).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
                    separator = '&';
                }
            }
            return url.ToString();
        }

        /// <summary>
        /// Sends a request of the session; a reply other than success is thrown as the service's error.
        /// </summary>
        public HttpWebResponse Request(string method, string path, IDictionary<string, string> query, IDictionary<string, string> headers, Stream body, long length, Action<long> progress, CancelToken token)
        {
            return Send(method, path, query, headers, body, length, progress, token, true);
        }

        private HttpWebResponse Send(string method, string path, IDictionary<string, string> query, IDictionary<string, string> headers, Stream body, long length, Action<long> progress, CancelToken token, bool withSession)
        {
            RetryPolicy retry = m_retryPolicyFactory == null ? null : m_retryPolicyFactory();
            long start = body != null && body.CanSeek ? body.Position : 0;
            while (true)
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BuildUrl(path, query, withSession));
                    request.Method = method;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            // A byte range "bytes=first-last" goes through AddRange, as the
                            // request refuses the Range header itself.
                            if (string.Equals(header.Key, "Range", StringComparison.OrdinalIgnoreCase))
                            {
                                string[] range = header.Value.Substring("bytes=".Length).Split('-');
                                request.AddRange(long.Parse(range[0], CultureInfo.InvariantCulture), long.Parse(range[1], CultureInfo.InvariantCulture));
                            }
                            else
                                request.Headers[header.Key] = header.Value;
                        }
                    }
                    if (body != null)
                        WriteBody(request, body, length, progress, token);
                    HttpWebResponse response;
                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException e)
                    {
                        if (e.Response == null)
                            throw;
                        throw ToError((HttpWebResponse)e.Response);
                    }
                    return response;
                }
                catch (Exception e)
                {
                    // A body that can't be read again is sent once.
                    if (retry == null || (body != null && !body.CanSeek) || (token != null && token.IsCancelled()) || !retry.ShouldRetry(e))
                        throw;
                    if (body != null)
                        body.Position = start;
                }
            }
        }

        /// <summary>
        /// Sends length bytes of the body (all of it when length is negative), reporting the count
        /// sent after each block.
        /// </summary>
        private static void WriteBody(HttpWebRequest request, Stream body, long length, Action<long> progress, CancelToken token)
        {
            if (length >= 0)
                request.ContentLength = length;
            else if (body.CanSeek)
                request.ContentLength = body.Length - body.Position;
            else
                request.SendChunked = true;
            request.AllowWriteStreamBuffering = false;
            byte[] buffer = new byte[64 * 1024];
            long sent = 0;
            using (Stream output = request.GetRequestStream())
            {
                int count;
                while ((count = body.Read(buffer, 0, length < 0 ? buffer.Length : (int)Math.Min(buffer.Length, length - sent))) > 0)
                {
                    if (token != null && token.IsCancelled())
                    {
                        request.Abort();
                        throw new OperationCanceledException();
                    }
                    output.Write(buffer, 0, count);
                    sent += count;
                    if (progress != null)
                        progress(sent);
                }
            }
        }

        /// <summary>
        /// The service's error reply as an exception: 401 and 403 deny access, 404 names a missing
        /// item, anything else is the service's message.
        /// </summary>
        private static Exception ToError(HttpWebResponse response)
        {
            using (response)
            {
                string message = response.StatusDescription;
                try
                {
                    message = StatusResponse.Parse(XmlReader.Create(response.GetResponseStream())).ErrorMessage ?? message;
                }
                catch (XmlException)
                {
                }
                catch (ClientLibException)
                {
                }
                switch ((int)response.StatusCode)
                {
                    case 401:
                    case 403:
                        return new AccessDeniedException(message);
                    case 404:
                        return new Status404Exception(message);
                    default:
                        return new ClientLibException(message);
                }
            }
        }

        /// <summary>
        /// Reads a status reply; one that is not OK is thrown with its message.
        /// </summary>
        internal static StatusResponse ReadStatus(HttpWebResponse response)
        {
            using (response)
            {
                StatusResponse status = StatusResponse.Parse(XmlReader.Create(response.GetResponseStream()));
                if (!status.IsOk)
                    throw new ClientLibException(status.ErrorMessage);
                return status;
            }
        }
    }
}
