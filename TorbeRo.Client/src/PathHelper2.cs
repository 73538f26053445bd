using System;
using TorbeRo.Base.Extension;
using Resources2;

public class PathHelper2
{
    #region Methods
    /// <summary>
    /// Combines two paths.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="otherPath">The other path.</param>
    public static string CombinePaths(string path, string otherPath)
    {
        if (path == null)
        {
            path = string.Empty;
        }

        // A null second part returns the first part unchanged.
        if (otherPath == null)
        {
            otherPath = string.Empty;
            return path;
        }

        // With an empty first part the second is returned as is, with no slash trimming.
        if(path == string.Empty)
        {
            return otherPath;
        }
        // Trimming both sides stops a doubled separator when the parts are joined, for example
        // "a/" and "/b" give one slash between them.
        path = path.TrimEnd('/');
        otherPath = otherPath.TrimStart('/');
        return String.Format(StringTable.GetString281(), path, otherPath);

    }

    /// <summary>
    /// Checks the rootable path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool IsAbsolutePath(string path)
    {
        if (path.StartsWith(StringTable.GetString15()))
        {
            return true;
        }

        return false;
    }
    #endregion
}
