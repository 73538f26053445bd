/// <summary>
/// The Google part upload command: 005's ChunkUploadCommand with the part details of a multipart upload.
/// </summary>
public class GoogleChunkUploadCommand : ChunkUploadCommand
{
    public GoogleChunkUploadCommand(CloudNode source, StorageFolder destination, UploadPartTask details)
        : base(source, destination, details) { }

    /// <summary>
    /// Cast throws InvalidCastException if Status is not an UploadPartTask.
    /// </summary>
    public UploadPartTask GetChunkParams()
    {
        return (UploadPartTask)Status;
    }
}
