using System;
using System.IO;
using System.Net;

namespace TorbeRo.ShortUrl.Api
{
    /// <summary>
    /// Asks a public link-shortening service for a short form of a link, through the given proxy.
    /// </summary>
    public class ShortUrlHelper
    {
        public enum ShortenUrlSite
        {
            ThreeWordz,
            TinyURL,
            ChilpIt
        }

        private readonly WebProxy m_proxy;

        public ShortUrlHelper(WebProxy proxy)
        {
            m_proxy = proxy;
        }

        /// <summary>
        /// The request address of each service, {0} standing for the escaped link. The addresses of
        /// ThreeWordz and ChilpIt are not known here, so their entries are placeholders.
        /// </summary>
        private static string RequestFormat(ShortenUrlSite site)
        {
            switch (site)
            {
                case ShortenUrlSite.TinyURL:
                    return "http://tinyurl.com/api-create.php?url={0}";
                case ShortenUrlSite.ChilpIt:
                    return "ShortUrlHelper.ChilpIt";
                default:
                    return "ShortUrlHelper.ThreeWordz";
            }
        }

        /// <summary>
        /// The service's reply, the short link, without surrounding white space.
        /// </summary>
        public string GetShortUrl(string url, ShortenUrlSite site)
        {
            WebRequest request = WebRequest.Create(string.Format(RequestFormat(site), Uri.EscapeDataString(url)));
            if (m_proxy != null)
                request.Proxy = m_proxy;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd().Trim();
            }
        }
    }
}
