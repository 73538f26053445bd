/*
 * Endpoint that passes its name and value to the base and stores its url parsed as a Uri, so an
 * invalid url throws in the constructor.
 */
using System;

internal class UriStorageEndpoint : EndpointBase
{
    private Uri uri;

    public Uri GetUri()
    {
        return uri;
    }

    private void SetUri(Uri value)
    {
        uri = value;
    }

    private UriStorageEndpoint(string name, string value, string url)
        : base(name, value)
    {
        SetUri(new Uri(url));
    }
}
