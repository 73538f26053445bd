/*
 * Hands out GoogleConnection instances and builds public links to stored objects.
 * BuildPresignedUrl gets a connection and has it sign a URL in virtual-host or path style, trims
 * the query when no expiry is given, and then GetPublicUrl rewrites the scheme and host for the
 * requested URL type.
 */
using System;

using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.GoogleClient.Google;
using Strings;

#region RequestFactory

public class RequestFactory
{
    public static GoogleConnection CreateRequest(Settings settings, CancelToken cancelToken)
    {
        return GoogleConnection.GetInstance(settings, cancelToken);
    }


    public static GoogleConnection CreateRequest(Settings settings)
    {
        return CreateRequest(settings, null);
    }

    #region Generate Url

    public static string BuildPresignedUrl(Settings settings, string bucket, string key, string localName, UrlType urlType, DateTime? expires)
	{
		string url = String.Empty;
		// Lifetime is the gap from now to the expiry: for example, 3600 seconds for a time one
		// hour ahead. A past time gives a negative span, and no expiry gives zero.
		TimeSpan timeSpan = (expires.HasValue) ? TimeSpan.FromSeconds((Convert.ToDateTime(expires) - DateTime.Now).TotalSeconds) : TimeSpan.Zero;
		GoogleConnection googleRequest = RequestFactory.CreateRequest(settings);

        // Virtual-host style is used only when the name passes the DNS naming check and lacks the
        // table-defined ending; any other bucket falls back to path style.
        if (googleRequest.IsBucketNameValid(bucket, BucketNaming.ValidDNS) &&
            !bucket.EndsWith(StringTable.DecodedText110()))
        {
            url = googleRequest.CreatePresignedUrl(RequestStyle.VHost, FormatValidator.AllowedVerb1, bucket, key, timeSpan);
        }
        else
        {
            url = googleRequest.CreatePresignedUrl(RequestStyle.Path, FormatValidator.AllowedVerb1, bucket, key, timeSpan);
        }

		// Without an expiry date the query string is trimmed from the url.
		if (!expires.HasValue && url.IndexOf('?') >= 0)
		{
			url = url.Substring(0, url.IndexOf('?'));
		}

		return GetPublicUrl(url, urlType, localName);
	}

    private static string GetPublicUrl(string url, UrlType urlType, string optionsCName)
	{
		Uri uri = new Uri(url);

		string scheme = String.Empty;

		switch (urlType)
		{
			case UrlType.Normal:
				scheme = Uri.UriSchemeHttp;
				break;
			case UrlType.Security:
				scheme = Uri.UriSchemeHttps;
				break;
			case UrlType.Rtmp:
				scheme = StringTable.DecodedText111();
				break;
			default:
				scheme = Uri.UriSchemeHttp;
				break;
		}

		// With no custom host name, the host of the signed URL is kept.
		if (String.IsNullOrEmpty(optionsCName))
		{
			optionsCName = uri.Host;
		}

		// The port is written out only when it differs from the default. In that form the
		// scheme and host are lowercased; the path and query are kept.
		if (uri.IsDefaultPort)
		{
			return String.Format(StringTable.DecodedText112(), scheme, optionsCName, uri.PathAndQuery);
		}

		return String.Format(StringTable.DecodedText113(), scheme.ToLower(), optionsCName.ToLower(), uri.PathAndQuery, uri.Port);
	}

    #endregion
}
#endregion
