/*
 * Command that saves a distribution from a DistributionConfig held in Data. With no existing
 * distribution it creates one from the config. Otherwise it copies the config onto the existing
 * distribution's settings and sends an update. The command type it reports is the one given to its
 * constructor.
 */
using TorbeRo.Client.Command;

public class SaveCustomOriginDistributionCommand : S3CommandBase
{
    readonly CommandType m_commandType;

    public SaveCustomOriginDistributionCommand(CloudNode item, IParentItem parent, CommandType commandType)
        : base(item, parent)
    {
        m_commandType = commandType;
    }

    public SaveCustomOriginDistributionCommand(object obj, CommandType commandType)
        : base(obj)
    {
        m_commandType = commandType;
    }

    protected override void Execute()
    {
        DistributionConfig config = (DistributionConfig)Data;
        Distribution distribution = (Distribution)config.GetBucket();
        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(((BucketRequest)config).GetSettings());

        // A null result from GetBucket is what selects creation over update.
        if (distribution == null)
        {
            cfClient.CreateDistribution(config.OriginDomain, config.Aliases, config.DefaultRootObject,
                config.CompressObjects, config.OriginPath, config.OriginId, config.CallerReference,
                config.AllowedMethods, config.HttpsOnly);
            return;
        }

        // The list is cleared before AddRange, so the aliases are replaced rather than appended.
        distribution.GetSettings().GetTags().Clear();
        distribution.GetSettings().GetTags().AddRange(config.Aliases);
        distribution.GetSettings().SetPrefix(config.DefaultRootObject);
        distribution.GetSettings().SetActive(config.CompressObjects);
        distribution.GetSettings().SetCredentials(config.OriginPath, config.OriginId);
        distribution.GetSettings().ApplyPolicy(config.CallerReference, config.AllowedMethods, config.HttpsOnly);

        // Runs after all the settings changes, so the update carries them.
        cfClient.UpdateDistribution(distribution);
    }

    public override CommandType CommandType
    {
        get { return m_commandType; }
    }
}
