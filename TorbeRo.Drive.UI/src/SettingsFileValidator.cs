using System.IO;
using System.Xml;

/// <summary>
/// File access of the settings import and the issue report.
/// </summary>
public static class SettingsFileValidator
{
    /// <summary>
    /// True when the file exists and holds an XML document.
    /// </summary>
    public static bool IsValid(string path)
    {
        if (!File.Exists(path))
        {
            return false;
        }
        try
        {
            using (var reader = XmlReader.Create(path))
            {
                reader.MoveToContent();
                return true;
            }
        }
        catch (XmlException)
        {
            return false;
        }
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(path);
    }

    public static void DeleteFile(string path)
    {
        File.Delete(path);
    }
}

/// <summary>
/// A settings file opened for the import.
/// </summary>
public class SettingsFileStream : FileStream
{
    public SettingsFileStream(string path, FileMode mode, FileAccess access)
        : base(path, mode, access, FileShare.Read)
    {
    }
}
