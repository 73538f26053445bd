/*
 * Collects the settings for a bucket's logging configuration plus an object key, then applies them
 * through a storage client. Create copies the bucket name, session and signing values from a
 * folder and a config. Callers may then change UsePolicy, KeyPairId, PrivateKey and ObjectKey
 * through the properties. Submit rebuilds a LoggingConfig from the current fields and passes it to
 * SetLoggingCore.
 */
using System;

public class ObjectLinkRequest {

  S3Storage mStorage;
  String mBucketName;
  bool mUsePolicy;
  String mKeyPairId;
  String mPrivateKey;
  String mObjectKey;

  internal static ObjectLinkRequest Create(CloudFolder theFolder, LoggingConfig theConfig) {
    return new ObjectLinkRequest() {
      mBucketName = theFolder.GetBucketName(),
      mStorage = theFolder.GetSession(),
      mUsePolicy = theConfig.IsEnabled(),
      mPrivateKey = theConfig.GetPrivateKey(),
      mKeyPairId = theConfig.GetKeyPairId()
    };
  }

  static LoggingConfig BuildConfig(ObjectLinkRequest theRequest) {
    // When UsePolicy is false, the key pair id and private key are ignored and
    // LoggingConfig.Disabled is sent instead.
    LoggingConfig config = theRequest.mUsePolicy ? LoggingConfig.Create(theRequest.mKeyPairId, theRequest.mPrivateKey) : LoggingConfig.Disabled;
    return config;
  }

  protected ObjectLinkRequest() { }

  public bool UsePolicy {
    get { return mUsePolicy; }
    set { mUsePolicy = value; }
  }

  public String KeyPairId {
    get { return mKeyPairId; }
    set { mKeyPairId = value; }
  }

  public String PrivateKey {
    get { return mPrivateKey; }
    set { mPrivateKey = value; }
  }

  public String BucketName {
    get { return mBucketName; }
  }

  public String ObjectKey {
    get { return mObjectKey; }
    set { mObjectKey = value; }
  }

  /// <summary>
  /// Create does not set ObjectKey, so it stays null unless assigned before this call.
  /// </summary>
  public void Submit() {
    StorageClient lib = S3ClientFactory.CreateClient(mStorage);
    lib.SetLoggingCore(mBucketName, BuildConfig(this), ObjectKey);
  }
}
