/*
 * A bucket-level folder: the path constructor marks it as a virtual root, so GetBucketFolder stops
 * its upward walk there, and removing it deletes the bucket named by its path.
 */
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.NirvanixClient.Nirvanix;
using ProgressSink = ResumableRangeTracker;

public class ShareRootFolder : CloudFolder
{
    public ShareRootFolder(Settings settings) : base(settings)
    {
    }

    public ShareRootFolder(Settings settings, string path)
        : base(settings, path, null)
    {
        this.path = path;

        SetKind(ObjectType.VirtualRoot);
    }

    public override void RemoveWith(ProgressSink callback)
    {
        // The callback is not used; removal is a single DeleteBucket call.
        StorageClient nirvanixClient = ClientFactory.CreateClient(Settings);
        nirvanixClient.DeleteBucket(path);
    }
}
