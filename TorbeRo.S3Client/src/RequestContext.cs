/// <summary>
/// Bundles the values a request needs: request style, host, bucket, region, access key, object key,
/// content type and temporary credentials. All are set once in the constructor and have private
/// setters, so an instance cannot be changed from outside after it is built. No argument is
/// checked, so any of them may be null.
/// </summary>
public class RequestContext
{
    public RequestContext(TorbeRo.Base.HttpUtil.RequestStyle style, string host, string bucket, string region, string accessKey, string objectKey, string contentType, TemporaryCredentials credentials)
    {
        Style = style;
        Host = host;
        Region = region;
        AccessKey = accessKey;
        Bucket = bucket;
        ObjectKey = objectKey;
        ContentType = contentType;
        Credentials = credentials;
    }

    public string Bucket
    {
        get;
        private set;
    }

    public string Host
    {
        get;
        private set;
    }

    public string Region
    {
        get;
        private set;
    }

    public string AccessKey
    {
        get;
        private set;
    }

    public string ObjectKey
    {
        get;
        private set;
    }

    public TorbeRo.Base.HttpUtil.RequestStyle Style
    {
        get;
        private set;
    }

    public string ContentType
    {
        get;
        private set;
    }

    public TemporaryCredentials Credentials
    {
        get;
        private set;
    }
}
