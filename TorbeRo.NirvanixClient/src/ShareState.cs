/*
 * Holds a bucket's logging configuration in editable form and writes it back to the server.
 * CreateFrom copies the bucket name, the settings, and the enabled flag, target bucket and target
 * prefix of an existing BucketLoggingConfig. Callers then change the properties and call Apply,
 * which rebuilds a config and sends it, together with TargetPath, through a fresh StorageClient.
 */
using TorbeRo.Base.Data;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.NirvanixClient.Nirvanix;

public class ShareState
{
    private Settings settings;
    private string dirPath;
    private bool enabled;
    private string principalId;
    private string emailAddress;
    private string serverPermission;

    /// <summary>
    /// TargetPath is not filled here, so it stays null unless it is set before Apply.
    /// </summary>
    internal static ShareState CreateFrom(CloudFolder bucket, BucketLoggingConfig principal)
    {
        ShareState aclSettings = new ShareState();
        aclSettings.dirPath = bucket.GetBucketName();
        aclSettings.settings = bucket.Settings;
        aclSettings.enabled = principal.GetEnabled();
        aclSettings.principalId = principal.GetTargetBucket();
        aclSettings.emailAddress = principal.GetTargetPrefix();
        return aclSettings;
    }

    /// <summary>
    /// The enabled state yields a config built from principalId and emailAddress; the disabled
    /// state yields BucketLoggingConfig.Disabled and ignores both.
    /// </summary>
    private static BucketLoggingConfig BuildConfig(ShareState aclSettings)
    {
        if (aclSettings.enabled)
        {
            BucketLoggingConfig result;
            result = BucketLoggingConfig.CreateEnabled(aclSettings.principalId, aclSettings.emailAddress);
            return result;
        }

        return BucketLoggingConfig.Disabled;
    }

    /// <summary>
    /// Instances not made by CreateFrom start with null settings and dirPath.
    /// </summary>
    protected ShareState()
    {
    }

    /// <summary>
    /// UseEncryption, EncryptionKey and EncryptionIv read and write the enabled flag, target bucket
    /// and target prefix taken in CreateFrom.
    /// </summary>
    public bool UseEncryption
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public string EncryptionKey
    {
        get { return principalId; }
        set { principalId = value; }
    }

    public string EncryptionIv
    {
        get { return emailAddress; }
        set { emailAddress = value; }
    }

    public string TargetPath
    {
        get { return serverPermission; }
        set { serverPermission = value; }
    }

    public void Apply()
    {
        StorageClient client = ClientFactory.CreateClient(settings);
        client.SetBucketLogging(dirPath, BuildConfig(this), TargetPath);
    }
}
