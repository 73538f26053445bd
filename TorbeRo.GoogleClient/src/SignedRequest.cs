/*
 * Holds the values needed to sign one request, all set once by the constructor behind private
 * setters. ComposeRequest prefixes BaseUrl to the string that StorageClient.BuildResourcePath
 * builds from the method, content type, date and style, passing false as its last argument.
 * ResourcePath is kept for callers but does not enter that string.
 */
using TorbeRo.Base.HttpUtil;

internal class SignedRequest
{
    private string _resourcePath;
    private string _baseUrl;
    private string _method;
    private string _contentType;
    private string _date;

    private RequestStyle _style;

    public SignedRequest(RequestStyle style, string baseUrl, string resourcePath, string method, string contentType, string date)
    {
        Style = style;
        BaseUrl = baseUrl;
        Method = method;
        ContentType = contentType;
        ResourcePath = resourcePath;
        Date = date;
    }

    public string ResourcePath
    {
        get { return _resourcePath; }
        private set { _resourcePath = value; }
    }

    public string BaseUrl
    {
        get { return _baseUrl; }
        private set { _baseUrl = value; }
    }

    public string Method
    {
        get { return _method; }
        private set { _method = value; }
    }

    public string ContentType
    {
        get { return _contentType; }
        private set { _contentType = value; }
    }

    public string Date
    {
        get { return _date; }
        private set { _date = value; }
    }

    public RequestStyle Style
    {
        get { return _style; }
        private set { _style = value; }
    }

    public string ComposeRequest()
    {
        // String concatenation treats a null BaseUrl as empty, so the result is then just the
        // built path.
        string canonicalString = BaseUrl + StorageClient.BuildResourcePath(Method, ContentType, Date, Style, false);
        return canonicalString;
    }
}
