/*
 * Command that applies a policy name, a principal list and a flag to a distribution's settings and
 * saves them, using a client built from the bucket item's settings. Its inputs come by position
 * from an ArrayList in Data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Client.Command;

public class SaveDistributionCommand : S3CommandBase
{
    public SaveDistributionCommand(CloudNode item, object obj)
        : base(item, (IParentItem)null)
    {
        Data = obj;
    }

    protected override void Execute()
    {
        // Expected layout: [0] DistributionEntity, [1] policy name string, [2] principal list, [3]
        // boxed bool. Entries 1 and 2 become null when they are of another type, and entry 3
        // throws when it is null or not a bool.
        ArrayList arrayData = (ArrayList)Data;

        DistributionEntity distribution = arrayData[0] as DistributionEntity;
        if (distribution == null)
            throw new ArgumentNullException(StringTable.GetString422());

        string policyName = arrayData[1] as string;
        List<string> principals = arrayData[2] as List<string>;
        bool enabled = (bool)arrayData[3];
        BucketItem bucket = (BucketItem)Item;

        distribution.GetSettings().ApplyPolicy(policyName, principals, enabled);

        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(bucket.GetSettings());
        StorageObject savedSettings = null;

        // The call is chosen by runtime type, and the returned settings replace the distribution's
        // own through SetSettings. Any other DistributionEntity subtype raises a
        // NotSupportedException.
        if (distribution is RuleResult)
            savedSettings = cfClient.GetStreamingDistributionConfig((RuleResult)distribution);
        else if (distribution is Distribution)
            savedSettings = cfClient.UpdateDistribution((Distribution)distribution);
        else
            throw new NotSupportedException(string.Format(StringTable.GetString423(), distribution.GetType()));

        distribution.SetSettings(savedSettings);
    }

    public override CommandType CommandType
    {
        get { return CommandType.ChangePrivateContentDistribution; }
    }
}
