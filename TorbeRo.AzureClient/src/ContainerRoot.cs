/*
 * Represents a storage container as a CloudItem of kind Bucket, named by path. It deletes the
 * container and reads or writes its public-access options. The options are cached after the first
 * read or after SetContainer.
 */
using TorbeRo.Client.IO;

using Settings = TorbeRo.Client.Options.Settings;
using CancellationToken = CancelToken;
using IOperationContext = ResumableRangeTracker;

public class ContainerRoot : CloudItem
{

    /// <summary>
    /// Access options cached by GetClient and SetContainer; null until one of them first runs.
    /// </summary>
    private ContainerAccessOptions mContainerBlob;

    private bool mIgnoreCase;

    public ContainerRoot(Settings settings): base(settings)
    {
    }

    public ContainerRoot(Settings settings, string container) : base(settings, container, null)
    {
        path = container;
        // Bucket is the kind that BlobItem.Load searches for when it walks the Parent chain.
        SetKind(ObjectType.Bucket);
    }

    public new bool Children
    {
        get { return this.mIgnoreCase; }
        set { this.mIgnoreCase = value; }
    }

    public override void RemoveWith(IOperationContext sync)
    {
        BlobStorageClient client = ClientFactory.CreateClientWithContext(this.Settings, sync);
        // Deletes the container whose name is path, using a client built with sync.
        client.DeleteContainer(this.path);
    }

    /// <summary>
    /// This property hides the base GetClient method. The first read queries the service with a
    /// null cancel token, and later reads return the cached value.
    /// </summary>
    public new ContainerAccessOptions GetClient
    {
        get
        {
            if (this.mContainerBlob == null)
            {
                BlobStorageClient azure = base.GetClient();
                this.mContainerBlob = azure.GetContainerAccess(this.path, (CancellationToken)null);
            }
            return this.mContainerBlob;

        }
    }


    public void SetContainer(ContainerAccessOptions options, CancellationToken token)
    {
        BlobStorageClient client = base.GetClient();
        client.SetContainerAccess(this.path, options, token);
        // The cache is updated only after SetContainerAccess returns, so a throwing call keeps the
        // previous value.
        this.mContainerBlob = options;
    }


    /// <summary>
    /// ListingPath is always null for a container root.
    /// </summary>
    protected override string ListingPath
    {
        get { return null; }
    }
}
