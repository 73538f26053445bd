/// <summary>
/// The kinds of drive operation that DependencyTracker orders against each other; each names what
/// the operation does to its ItemPath.
/// </summary>
internal interface FileItem : IDriveItem
{
    // Deletes the file at ItemPath.
}

internal interface FolderItem : IDriveItem
{
    // Works on the folder at ItemPath itself.
}

internal interface IDeleteRequest : IDriveItem
{
    // Deletes the folder at ItemPath with everything under it.
}

internal interface IUploadOperation : IDriveItem
{
    // Stores the cached content of the file at ItemPath.
}

internal interface IDownloadOperation : IDriveItem
{
    // Fetches the content of the file at ItemPath into the cache.
}
