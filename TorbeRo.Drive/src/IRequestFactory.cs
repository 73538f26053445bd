/// <summary>
/// Submits an upload of a file entry to a path, returning the operation.
/// </summary>
internal interface IRequestFactory
{
    IUploadOperation SubmitUpload(string path, IFileEntry entry);
}
