/*
 * Command that saves a distribution described by a DistributionConfig in Data, either by creating
 * one or by copying the config onto an existing one. Creation picks one of two client calls based
 * on config.Enabled. For an existing distribution, the settings are overwritten field by field,
 * with the fields held only on CachePolicyResult reached through casts. The distribution is then
 * handed to GetStreamingDistributionConfig. The reported command type comes from the constructor.
 */
using TorbeRo.Client.Command;

public class SaveS3DistributionCommand : S3CommandBase
{
    readonly CommandType m_commandType;

    public SaveS3DistributionCommand(CloudNode item, IParentItem parent, CommandType commandType)
        : base(item, parent)
    {
        m_commandType = commandType;
    }

    public SaveS3DistributionCommand(object obj, CommandType commandType)
        : base(obj)
    {
        m_commandType = commandType;
    }

    protected override void Execute()
    {
        DistributionConfig config = (DistributionConfig)Data;
        RuleResult distribution = (RuleResult)config.GetBucket();
        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(((BucketRequest)config).GetSettings());

        if (distribution == null)
        {
            // When Enabled is set, the creation call also gets MaxAge, DefaultTtl and
            // OriginProtocol; the other path leaves out those three values.
            if (config.Enabled)
            {
                cfClient.CreateStreamingDistributionWithOptions(config.OriginDomain, config.Aliases, config.DefaultRootObject,
                    config.CompressObjects, config.EnableLogging, config.PriceClass, config.TtlSeconds, config.OriginPath,
                    config.OriginId, config.CallerReference, config.AllowedMethods, config.HttpsOnly, config.MaxAge,
                    config.DefaultTtl, config.OriginProtocol);
                return;
            }

            cfClient.CreateStreamingDistributionWithComment(config.OriginDomain, config.Aliases, config.DefaultRootObject,
                config.CompressObjects, config.EnableLogging, config.PriceClass, config.TtlSeconds, config.OriginPath,
                config.OriginId, config.CallerReference, config.AllowedMethods, config.HttpsOnly);
            return;
        }

        // The list is cleared first, so the aliases are replaced, not appended. The casts below
        // throw InvalidCastException when the settings object is not a CachePolicyResult.
        distribution.GetSettings().GetTags().Clear();
        distribution.GetSettings().GetTags().AddRange(config.Aliases);
        distribution.GetSettings().SetPrefix(config.DefaultRootObject);
        distribution.GetSettings().SetActive(config.CompressObjects);
        ((CachePolicyResult)distribution.GetSettings()).SetLogging(config.EnableLogging);
        ((CachePolicyResult)distribution.GetSettings()).SetPriceClass(config.PriceClass);
        ((CachePolicyResult)distribution.GetSettings()).SetTtlSeconds(config.TtlSeconds);
        distribution.GetSettings().SetCredentials(config.OriginPath, config.OriginId);
        distribution.GetSettings().ApplyPolicy(config.CallerReference, config.AllowedMethods, config.HttpsOnly);

        // The custom origin values are written only when Enabled is set and the settings already
        // have a custom origin; otherwise they stay as they were.
        if (config.Enabled && ((CachePolicyResult)distribution.GetSettings()).GetCustomOrigin() != null)
        {
            ((CachePolicyResult)distribution.GetSettings()).GetCustomOrigin().SetMaxAge(config.MaxAge);
            ((CachePolicyResult)distribution.GetSettings()).GetCustomOrigin().SetDefaultTtl(config.DefaultTtl);
            ((CachePolicyResult)distribution.GetSettings()).GetCustomOrigin().SetOriginProtocol(config.OriginProtocol);
        }

        cfClient.GetStreamingDistributionConfig(distribution);
    }

    public override CommandType CommandType
    {
        get { return m_commandType; }
    }
}
