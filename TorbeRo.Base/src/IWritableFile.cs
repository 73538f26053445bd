/*
 * File abstraction with a name, offset and title, a write-only Resize, a content stream, Flush and
 * Copy.
 */
using System.IO;

public interface IWritableFile
{
    string Name { get; set; }

    int Offset { get; set; }

    string Title { get; set; }

    long Resize { set; }

    Stream Content();

    void Flush();

    bool IsOpen { get; }

    void Copy(string source, string destination);
}
