/// <summary>
/// For a path, reads a file item or its share info.
/// </summary>
internal interface IMetadataReader
{
    FileItem OpenReader(string path);
    IDeleteRequest ReadShareInfo(string path);
}
