using System.IO;

/// <summary>
/// Path helpers for the module list of the diagnostic report and the files beside it.
/// </summary>
internal static class ModulePaths
{
    public static string GetDirectory(string path)
    {
        return Path.GetDirectoryName(path);
    }

    public static string GetDirectoryName(string path)
    {
        return Path.GetDirectoryName(path);
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    public static string GetFileNameWithoutExtension(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }

    public static string Combine(string first, string second)
    {
        return Path.Combine(first, second);
    }

    public static bool IsDirectorySeparator(char c)
    {
        return c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar;
    }
}

/// <summary>
/// A module is a file that starts with the executable header (MZ).
/// </summary>
internal static class ModuleFilter
{
    public static bool IsModule(string file)
    {
        try
        {
            using (FileStream stream = File.OpenRead(file))
            {
                return stream.ReadByte() == 'M' && stream.ReadByte() == 'Z';
            }
        }
        catch (IOException)
        {
            return false;
        }
    }
}

/// <summary>
/// The size of one module file as the report shows it.
/// </summary>
internal class ModuleAnalyzer
{
    private readonly string file;

    public ModuleAnalyzer(string file)
    {
        this.file = file;
    }

    public string GetSizeString()
    {
        return CollectionHelper.FormatByteSize(new FileInfo(this.file).Length);
    }
}
