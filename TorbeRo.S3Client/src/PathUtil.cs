/// <summary>
/// Object-key paths of this part ('/' between the parts): the forms of 005's PathHelper with the
/// key delimiter.
/// </summary>
internal static class PathUtil
{
    private const char Delimiter = '/';

    /// <summary>The last part of the key; a trailing delimiter is ignored ("a/b/" gives "b").</summary>
    public static string GetName(string path)
    {
        return PathHelper.B(path, Delimiter);
    }

    /// <summary>The key without its last part ("a/b/c" gives "a/b"; "c" gives "").</summary>
    public static string GetParentPath(string path)
    {
        return PathHelper.GetParentPath(path, Delimiter);
    }

    /// <summary>True when the name matches the wildcard pattern (* and ?), ignoring case.</summary>
    public static bool MatchesPattern(string name, string pattern)
    {
        return PathHelper.MatchesMask(name, pattern);
    }
}
