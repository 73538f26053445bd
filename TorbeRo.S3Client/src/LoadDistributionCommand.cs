/*
 * Command whose Execute reads a BucketRequest from Data and looks up that bucket's streaming
 * distribution with a client built from the request's settings. It then deletes the distribution
 * through the client, passing itself.
 */
using TorbeRo.Client.Command;

public class LoadDistributionCommand : S3CommandBase
{
    public LoadDistributionCommand(CloudNode item, IParentItem parent)
        : base(item, parent)
    {
    }

    public LoadDistributionCommand(object obj)
        : base(obj)
    {
    }

    protected override void Execute()
    {
        BucketRequest request = (BucketRequest)Data;
        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(request.GetSettings());

        RuleResult distribution = cfClient.GetStreamingDistribution(request.GetBucket());
        // When no streaming distribution is found, nothing is done.
        if (distribution != null)
            cfClient.DeleteStreamingDistribution(distribution, this);
    }

    public override CommandType CommandType
    {
        get { return CommandType.DeleteStreamingDistribution; }
    }
}
