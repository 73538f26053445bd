using System.IO;

/// <summary>
/// Path helpers of the issue report.
/// </summary>
public static class PathUtils
{
    public static string Combine(string folder, string name)
    {
        return Path.Combine(folder, name);
    }

    public static string GetTempFolder()
    {
        return Path.GetTempPath();
    }
}
