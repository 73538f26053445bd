/*
 * Per-object state: source and destination customer keys, and an optional storage class and
 * enabled flag.
 */
using TorbeRo.S3Client.S3;

public class ObjectInfoBase : OperationState
{
	public SseCustomerKey source;
	public SseCustomerKey destination;
	public StorageClass? storageClass;
	public bool? enabled;

	public ObjectInfoBase()
	{
	}
}
