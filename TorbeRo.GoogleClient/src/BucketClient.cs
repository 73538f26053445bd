/*
 * Represents a bucket as a folder: the two-argument constructor stores the name and sets the
 * Bucket kind, and ApplyBucket opens a connection and calls IsBucketAccessible with that name.
 */
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

public class BucketClient : GoogleFolder
{
    public BucketClient(Settings settings)
        : base(settings)
    {
    }

    public BucketClient(Settings settings, string bucketName)
        : base(settings, bucketName, null)
    {
        this.bucketName = bucketName;
        base.SetKind(ObjectType.Bucket);
    }

    public override void ApplyBucket(CancelToken cancelToken)
    {
        GoogleConnection googleConnection = RequestFactory.CreateRequest(Settings, cancelToken);
        googleConnection.IsBucketAccessible(bucketName);
    }
}
