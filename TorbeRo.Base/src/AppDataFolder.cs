/*
 * Takes the local application data folder path, trims trailing backslashes and spaces, and returns
 * its last two segments with their leading backslash; with fewer segments it calls Logger2.b and
 * returns an empty string.
 */
using System;

public static class AppDataFolder
{
    public static string GetAppDataRelativePath()
    {
        var name = String.Empty;
        var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        var path = appData.TrimEnd('\\', ' ');
        var fromIndex = 0;
        var lastindexOf = path.LastIndexOf('\\', path.Length - 1);
        if (lastindexOf > 0)
        {
            fromIndex = path.LastIndexOf('\\', lastindexOf - 1);
        }
        if (fromIndex > 0)
        {
            name = path.Substring(fromIndex);
        }
        else
        {
            Logger2.b(Strings.Messages.Ut(), path);
        }
        return name;
    }
}
