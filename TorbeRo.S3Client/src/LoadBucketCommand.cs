/*
 * Command that loads a bucket item through BucketItem.Load and passes itself along. The
 * constructor rejects any item that is not a BucketItem, and the command reports
 * CommandType.GetPolicy.
 */
using System;
using App.Strings;
using TorbeRo.Client.Command;

public class LoadBucketCommand : S3CommandBase
{
    public LoadBucketCommand(CloudNode item)
        : base(item, (IParentItem)null)
    {
        if (!(item is BucketItem))
            throw new ArgumentException(StringTable.GetString426());
    }

    protected override void Execute()
    {
        ((BucketItem)Item).Load(this);
    }

    public override CommandType CommandType
    {
        get { return CommandType.GetPolicy; }
    }
}
