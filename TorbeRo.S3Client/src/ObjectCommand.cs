/*
 * Reads its ObjectRequest back from the command argument, builds a storage client from the
 * request's S3Storage, and passes the name, value and owner, in that order, to
 * AbortMultipartUpload.
 */
using TorbeRo.Client.Command;

/// <summary>
/// Aborts a multipart upload.
/// </summary>
public class ObjectCommand : S3CommandBase
{
	public ObjectCommand(ObjectRequest request)
		: base((object)request)
	{
	}

	protected override void Execute()
	{
		ObjectRequest request = (ObjectRequest)GetArgument();
		StorageClient client = S3ClientFactory.CreateClient(request.GetSettings());
		client.AbortMultipartUpload(request.GetName(), request.GetValue(), request.GetOwner(), this);
	}

	public override CommandType GetCommandType()
	{
		return CommandType.AbortMultipartUpload;
	}
}
