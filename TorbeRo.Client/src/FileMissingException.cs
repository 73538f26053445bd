using System.IO;

/// <summary>
/// A file that a transfer was to read is gone.
/// </summary>
public class FileMissingException : FileNotFoundException
{
    public FileMissingException(string message)
        : base(message)
    {
    }
}
