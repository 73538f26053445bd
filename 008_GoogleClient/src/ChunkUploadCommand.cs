public class ChunkUploadCommand : CommandBase
{
    public ChunkUploadCommand(CloudNode source, StorageFolder destination, UploadPartTask details)
        : base(source, destination, details) { }

    /// <summary>
    /// Cast throws InvalidCastException if Details is not an UploadPartTask.
    /// </summary>
    public UploadPartTask GetChunkParams()
    {
        return (UploadPartTask)Details;
    }
}
