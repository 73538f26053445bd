/*
 * Command that fills the link request of a bucket from a VersioningRequest and then grants or
 * removes a principal in the bucket's ACL to match. It builds a fresh BucketItem from the item's
 * storage, fills in and submits the link request, and only then edits the ACL. The ACL is saved
 * only when a principal was actually added or removed.
 */
using TorbeRo.Client.Command;
using TorbeRo.S3Client.Properties;

public class SetUserPrincipalCommand : S3CommandBase
{
    public SetUserPrincipalCommand(CloudNode item, object obj)
        : base(item, (IParentItem)null)
    {
        Data = obj;
    }

    protected override void Execute()
    {
        VersioningRequest request = (VersioningRequest)Data;
        BucketItem bucket = new BucketItem((S3Storage)Item.GetStorage(), request.GetLifecycle());

        ObjectLinkRequest linkRequest = bucket.GetLinkRequest();
        // GetSettings() == true treats anything other than true as off. The same test picks the
        // ObjectKey value and the ACL branch below.
        linkRequest.UsePolicy = request.GetSettings() == true;
        bucket.GetLinkRequest().PrivateKey = request.GetBucket();
        bucket.GetLinkRequest().KeyPairId = request.GetMfaStatus();
        ObjectLinkRequest keyRequest = bucket.GetLinkRequest();
        keyRequest.ObjectKey = request.GetSettings() == true ? Resources.strS3StatUserMail : string.Empty;
        bucket.GetLinkRequest().Submit();

        if (request.GetSettings() == true)
        {
            if (!bucket.GetAcl().Exists(Resources.strS3StatUserMail) && !bucket.GetAcl().Exists(Resources.strS3StatUserName))
            {
                bucket.GetAcl().AddPrincipal(PrincipalResolver.Resolve(Resources.strS3StatUserMail, false), false, true, true, false, false);
                bucket.GetAcl().Save();
            }
        }
        else
        {
            bool removePrincipal = true;
            // The principal stays when KeyPairId equals the bucket's own name and PrivateKey
            // equals StatsDefaults.StatLogPrefix.
            if (bucket.GetLinkRequest().KeyPairId == bucket.GetBucketName() && string.Equals(bucket.GetLinkRequest().PrivateKey, StatsDefaults.StatLogPrefix))
                removePrincipal = false;

            if (removePrincipal)
            {
                // At most one principal is removed, the mail one first. With neither present, the
                // method returns without saving.
                if (bucket.GetAcl().Exists(Resources.strS3StatUserMail))
                    bucket.GetAcl().RemovePrincipal(Resources.strS3StatUserMail);
                else if (bucket.GetAcl().Exists(Resources.strS3StatUserName))
                    bucket.GetAcl().RemovePrincipal(Resources.strS3StatUserName);
                else
                    return;

                bucket.GetAcl().Save();
            }
        }
    }

    public override CommandType CommandType
    {
        get { return CommandType.ChangeLogging; }
    }
}
