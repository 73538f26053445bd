/// <summary>
/// Settable hidden flag and size of a file.
/// </summary>
internal interface IFileAttributes
{
    bool IsHidden { get; set; }
    long Size { get; set; }
}
