/// <summary>
/// The blob storage service as BlobStorageClient offers it. No caller goes through the interface
/// itself, so it names no member.
/// </summary>
public interface IBlobStorage
{
}
