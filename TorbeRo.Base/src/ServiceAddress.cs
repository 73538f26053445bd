/*
 * Splits an address string into scheme, host, optional port, path and query by index arithmetic,
 * throwing ServiceAddressFormatException at the first rule broken. Every part is computed once in
 * the constructor and read back through getters; GetAuthority and GetPathAndQuery rejoin them.
 */
using System;

public class ServiceAddress
{
    private readonly string originalUri;
    private readonly string originalHost;
    private readonly int originalPort;
    private readonly bool isPortless;

    private readonly string path;
    private readonly string queryUri;
    private readonly string scheme;

    /// <summary>
    /// Parses a service address.
    /// </summary>
    /// <param name="uri">Source uri.</param>
    /// <exception cref="ServiceAddressFormatException">Thrown if the address format is invalid.</exception>
    public ServiceAddress(string uri)
    {
        if (uri == null)
        {
            throw new ServiceAddressFormatException(Strings.Messages.QS(), uri);
        }

        originalUri = uri;

        var schemaIndex = originalUri.IndexOf(schemaDelimiter);
        // The scheme delimiter must occur and not at index zero, so the scheme is never empty;
        // schemaDelimiter, declared below, is a static field already set before any constructor
        // runs.
        if (schemaIndex == -1 || schemaIndex == 0)
        {
            throw new ServiceAddressFormatException(Strings.Messages.Qs(), uri);
        }

        scheme = originalUri.Substring(0, schemaIndex);

        var queryIndex = originalUri.IndexOf('?');
        string withoutQuery;
        if (queryIndex == -1)
        {
            withoutQuery = originalUri;
            queryUri = string.Empty;
        }
        else
        {
            // A '?' before the scheme delimiter means the first '?' is not a query separator, so
            // the address is refused.
            if (queryIndex < schemaIndex)
            {
                throw new ServiceAddressFormatException(Strings.Messages.QT(), uri);
            }

            withoutQuery = originalUri.Substring(0, queryIndex);
            queryUri = originalUri.Substring(queryIndex + 1);
        }

        // Host search begins one character past the delimiter's end: a delimiter of length 3 at
        // index 4 gives a start of 4 + 3 + 1 = 8.
        var finalPartStartPos = schemaIndex + schemaDelimiter.Length + 1;

        var nextSlashIndex = withoutQuery.IndexOf('/', finalPartStartPos);
        string urlPart;
        if (nextSlashIndex == -1)
        {
            // With no slash after the host, the path falls back to a fixed default string.
            urlPart = withoutQuery.Substring(finalPartStartPos);
            path = Strings.Messages.ar();
        }
        else
        {
            urlPart = withoutQuery.Substring(finalPartStartPos, nextSlashIndex - finalPartStartPos);
            path = withoutQuery.Substring(nextSlashIndex);
        }

        // The authority must be non-empty and must not begin or end with either of two separator
        // strings, so a dangling separator is refused before any port is read.
        if (urlPart == string.Empty || urlPart.EndsWith(Strings.Messages.Qt()) || urlPart.StartsWith(Strings.Messages.Qt()) || urlPart.EndsWith(Strings.Messages.QU()) || urlPart.StartsWith(Strings.Messages.QU()))
        {
            throw new ServiceAddressFormatException(Strings.Messages.Qu(), uri);
        }

        // The first ':' splits host from port; int.TryParse rejects non-numeric text or a second
        // ':', but accepts any int, negatives included.
        var hostAndPortDelimiterIndex = urlPart.IndexOf(':');
        if (hostAndPortDelimiterIndex == -1)
        {
            isPortless = true;
            originalHost = urlPart;
        }
        else
        {
            isPortless = false;
            var portPart = urlPart.Substring(hostAndPortDelimiterIndex + 1);
            if (!int.TryParse(portPart, out originalPort))
            {
                throw new ServiceAddressFormatException(Strings.Messages.QV(), uri);
            }

            originalHost = urlPart.Substring(0, hostAndPortDelimiterIndex);
        }
    }

    private static readonly string schemaDelimiter = Strings.Messages.Qv();

    /// <summary>
    /// Host part of the address.
    /// </summary>
    public string GetHost()
    {
        return originalHost;
    }

    /// <summary>
    /// Host with port (host:port) if port defined.
    /// </summary>
    public string GetAuthority()
    {
        if (IsPortless())
        {
            return GetHost();
        }

        return GetHost() + Strings.Messages.Qt() + GetPort();
    }

    /// <summary>
    /// Port given in the address.
    /// </summary>
    public int GetPort()
    {
        return originalPort;
    }

    /// <summary>
    /// True if the address has no port.
    /// </summary>
    public bool IsPortless()
    {
        return isPortless;
    }

    /// <summary>
    /// Path of the HTTP resource, without the query string.
    /// </summary>
    public string GetPath()
    {
        return path;
    }

    /// <summary>
    /// Full unescaped path to HTTP resources, with query string if defined.
    /// </summary>
    public string GetPathAndQuery()
    {
        // An empty query, including a trailing '?' with nothing after it, gives the path with no
        // separator.
        if (string.IsNullOrEmpty(queryUri))
        {
            return path;
        }

        return path + Strings.Messages.Qd() + queryUri;
    }
}
