/// <summary>
/// Passes its three constructor arguments unchanged to the base constructor.
/// </summary>
public class StorageKey : ArchiveUploadResult
{
	public StorageKey(string accessKeyID, string secretAccessKey, string bucket) : base(accessKeyID, secretAccessKey, bucket)
	{
	}
}
