internal interface IUploader
{
    /// <summary>
    /// Despite the name, both methods return IDownloadOperation.
    /// </summary>
    IDownloadOperation OpenUploadSession(string path, string localPath);
    IDownloadOperation StartUpload(string path, IDocumentSource source);
}
