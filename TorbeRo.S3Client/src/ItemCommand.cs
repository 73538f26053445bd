/// <summary>
/// GetItem runs the chunk upload and returns the Run result cast to ChunkUploadPart.
/// </summary>
public class ItemCommand : ChunkUploadCommand
{
	public ItemCommand(CloudNode item, StorageFolder parent, ChunkUploadPart part)
		: base(item, parent, part)
	{
	}

	public ChunkUploadPart GetItem()
	{
		return (ChunkUploadPart)Run();
	}
}
