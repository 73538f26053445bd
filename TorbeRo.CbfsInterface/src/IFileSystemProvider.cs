using System.Collections.Generic;

public interface IFileSystemProvider
{
    char GetPathSeparator();

    /// <summary>
    /// desiredAccess, attributes and shareMode carry the raw uint bit masks defined by FileAccess,
    /// FileAttributes and FileShare.
    /// </summary>
    IFileOperations OpenFile(string path, uint desiredAccess, uint attributes, uint shareMode);

    IContentStream OpenStream(string path, uint desiredAccess, uint attributes, uint shareMode);

    IFileOperations OpenDirectory(string path, uint desiredAccess, uint shareMode);

    /// <summary>
    /// mask filters the entries by name; the enumerator yields the matching entries of
    /// directoryName.
    /// </summary>
    IEnumerator<IEntry> EnumerateEntries(string directoryName, string mask);

    // returns file or directory item
    IEntry GetEntry(string path);

    // checks if a file or directory exists  
    bool Exists(string path);

    bool IsReadOnly(string path);

    // returns true if `path` points to a directory
    bool IsDirectory(string path);

    // deletes an existing file
    void DeleteEntry(string path);

    void CreateDirectory(string path);

    void Close();

    // method renames or moves file
    void MoveEntry(string oldPath, string newPath);

    void CopyEntry(string sourcePath, string targetPath);

    /// <summary>
    /// Sets the character that separates path parts; the paths passed to the other methods must use
    /// it.
    /// </summary>
    void SetPathSeparator(char separator);
}
