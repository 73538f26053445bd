/*
 * Command with two paths, chosen by Data. A BucketRequest makes it fetch that bucket's
 * distribution and delete it if found. Any other Data refreshes the item, and a cast then throws
 * InvalidCastException if the item is not a BucketItem.
 */
using TorbeRo.Client.Command;

public class RefreshDistributionCommand : S3CommandBase
{
    public RefreshDistributionCommand(CloudNode item, IParentItem parent)
        : base(item, parent)
    {
    }

    public RefreshDistributionCommand(object obj)
        : base(obj)
    {
    }

    protected override void Execute()
    {
        if (Data is BucketRequest)
        {
            BucketRequest request = (BucketRequest)Data;
            CloudFrontApi cfClient = S3ClientFactory.CreateSigner(request.GetSettings());

            Distribution distribution = cfClient.GetDistribution(request.GetBucket());
            // When the lookup returns null, nothing is deleted.
            if (distribution != null)
                cfClient.DeleteDistribution(distribution, this);
        }
        else
        {
            ((BucketItem)Item).Refresh(this);
        }
    }

    public override CommandType CommandType
    {
        get { return CommandType.DeleteDistribution; }
    }
}
