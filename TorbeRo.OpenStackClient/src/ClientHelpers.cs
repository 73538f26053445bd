using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Path text helpers of the storage client.
/// </summary>
internal static class TextUtils
{
    /// <summary>
    /// The path with one trailing '/', so that it names what is under it as a listing prefix.
    /// </summary>
    public static string TailPath(string path)
    {
        if (string.IsNullOrEmpty(path) || path.EndsWith("/"))
        {
            return path;
        }
        return path + "/";
    }
}

/// <summary>
/// Writes the raw text of an answer the client could not use into the log.
/// </summary>
internal static class CrashReportHelper
{
    public static void WriteLogJson(string json)
    {
        Logger.Error((object)json);
    }
}

/// <summary>
/// Hidden texts of the client's error messages. No text of it is known here: each accessor returns
/// its own name as a placeholder.
/// </summary>
internal static class ClientLibErrorInfo
{
    public static string GetUnableToFindEndpoint() { return "ClientLibErrorInfo.GetUnableToFindEndpoint"; }
}

/// <summary>
/// Builds a request's query "name=value&amp;name=value" in the order the parameters are added, each
/// value URL-encoded.
/// </summary>
internal class RequestBuilder
{
    private readonly bool skipEmpty;
    private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// With skipEmpty, a parameter whose value is null or empty is left out.
    /// </summary>
    public RequestBuilder(bool skipEmpty)
    {
        this.skipEmpty = skipEmpty;
    }

    public void Add(string name, string value)
    {
        if (skipEmpty && string.IsNullOrEmpty(value))
        {
            return;
        }
        parameters.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
    }

    /// <summary>
    /// A negative number (the "not set" value of a limit) is left out unless addNegative.
    /// </summary>
    public void Add(string name, long value, bool addNegative)
    {
        if (value < 0 && !addNegative)
        {
            return;
        }
        Add(name, value.ToString(CultureInfo.InvariantCulture));
    }

    public string Build()
    {
        StringBuilder query = new StringBuilder();
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            if (query.Length > 0)
            {
                query.Append('&');
            }
            query.Append(parameter.Key).Append('=').Append(CollectionHelper.EscapePath(parameter.Value));
        }
        return query.ToString();
    }
}
