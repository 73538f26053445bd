using System;
using System.Collections.Generic;

/// <summary>
/// The HTTP header names (003's HeaderNames lists): a stored item's header of one of these names is
/// a system header, any other is the item's own metadata.
/// </summary>
public class HttpHeaderRegistry
{
    private readonly HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public HttpHeaderRegistry()
    {
        names.UnionWith(HeaderNames.RequiredHeaders);
        names.UnionWith(HeaderNames.OptionalHeaders);
    }

    public bool IsSystemHeader(string name)
    {
        return name != null && names.Contains(name);
    }
}
