internal interface IUploader
{
    /// <summary>
    /// Despite the name, this fetches the file at the path into the source: it returns an
    /// IDownloadOperation.
    /// </summary>
    IDownloadOperation StartUpload(string path, IDocumentSource source);
}
