/*
 * Carries the state needed to upload one chunk as part of a multipart upload: the upload id, local
 * path, object key, header map and part details, on top of the base chunk context. The constructor
 * fills every field except the connection, which stays null until SetOwnerInfo is called. The part
 * details can only be set during construction, while the other fields keep public setters.
 */
using Chunk = ChunkSegment;
using HeaderMap = CaseInsensitiveDictionary;
using Uploader = ChunkUploader;
using TorbeRo.Base.Exceptions;
using TorbeRo.GoogleClient.Data;
using TorbeRo.GoogleClient.Security;

public class UploadPartTask : ChunkUploadContext
{
    private string objectKey;
    private string uploadId;
    private string localPath;
    private GoogleConnection ownerInfo;
    private HeaderMap chunkInfo;
    private UploadPartDetailed partDetails;

    /// <summary>
    /// The chunk, chunk upload and uploader go to the base context. The remaining values are stored
    /// through the setters.
    /// </summary>
    public UploadPartTask(Chunk chunk, TorbeRo.Client.Chunks.IChunkUpload chunkUpload, Uploader uploader, string uploadId, string localPath, string objectKey, HeaderMap chunkInfo, UploadPartDetailed partDetails) : base(chunk, chunkUpload, uploader)
    {
        this.SetUploadId(uploadId);
        this.SetLocalPath(localPath);
        this.SetObjectKey(objectKey);
        this.SetChunkInfo(chunkInfo);
        SetPartDetails(partDetails);
    }

    public string GetObjectKey()
    {
        return this.objectKey;
    }

    public void SetObjectKey(string value)
    {
        this.objectKey = value;
    }

    public string GetUploadId()
    {
        return this.uploadId;
    }

    public void SetUploadId(string value)
    {
        this.uploadId = value;
    }

    public string GetLocalPath()
    {
        return this.localPath;
    }

    public void SetLocalPath(string value)
    {
        this.localPath = value;
    }

    public GoogleConnection GetOwnerInfo()
    {
        return this.ownerInfo;
    }

    public void SetOwnerInfo(GoogleConnection value)
    {
        this.ownerInfo = value;
    }

    public HeaderMap GetChunkInfo()
    {
        return this.chunkInfo;
    }

    public void SetChunkInfo(HeaderMap value)
    {
        this.chunkInfo = value;
    }

    public UploadPartDetailed GetPartDetails()
    {
        return this.partDetails;
    }

    /// <summary>
    /// Private, so the part details cannot change after construction.
    /// </summary>
    private void SetPartDetails(UploadPartDetailed value)
    {
        this.partDetails = value;
    }
}
