using System;
using System.IO;
using System.Net;

/// <summary>
/// Turns a long link into a short one through a URL shortening service. When the service cannot
/// be reached the link is returned as it is.
/// </summary>
public class UrlShortener
{
    /// <summary>The shortening service.</summary>
    public enum ShortenerKind
    {
        TinyUrl
    }

    /// <summary>The same choice under the name S3FileItem's link code uses.</summary>
    public enum UrlMode
    {
        Proxy
    }

    /// <summary>TinyUrl's link-creation address; the long link follows, escaped.</summary>
    private const string TinyUrlApi = "https://tinyurl.com/api-create.php?url=";

    private readonly IWebProxy proxy;

    public UrlShortener(WebProxy proxy)
    {
        this.proxy = proxy;
    }

    public string Shorten(string url, ShortenerKind kind)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(TinyUrlApi + Uri.EscapeDataString(url));
            if (proxy != null)
                request.Proxy = proxy;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string shortUrl = reader.ReadToEnd().Trim();
                return string.IsNullOrEmpty(shortUrl) ? url : shortUrl;
            }
        }
        catch (Exception ex)
        {
            LogFacade.Error2(ex.Message, ex);
            return url;
        }
    }

    /// <summary>The short link (Shorten).</summary>
    public string Resolve(string url, UrlMode mode)
    {
        return Shorten(url, ShortenerKind.TinyUrl);
    }
}
