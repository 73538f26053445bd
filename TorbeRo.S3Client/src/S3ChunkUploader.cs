/*
 * Builds the object uploader for a chunked upload to S3 storage. CreateChunkUpload reads the
 * container name, bucket path, extra headers and storage client from the current item and passes
 * them to ObjectUploader. ApplyStorageClass fills in a storage-class header from the container
 * settings only when no such header was supplied, so an explicit header always wins over settings.
 */
using ProtocolBase = ChunkedUploadCommand;
using System;
using System.Web;
using App.Strings;
using TorbeRo.Client;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Chunks;
using TorbeRo.Base;
using  Resources = TorbeRo.S3Client.Properties.Resources;
using TorbeRo.Client.Options;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using TorbeRo.S3Client.S3;

public class S3ChunkUploader : ProtocolBase {
  /// <summary>
  /// Initializes a new instance of the S3ChunkUploader class.
  /// </summary>
  public S3ChunkUploader(CloudNode item, StorageFolder parent, EncryptionOptions encryptionOptions) 
    : base(item, parent, encryptionOptions) {
  }

  /// <summary>
  /// Create a chunk upload object to be used to facilitate uploads.
  /// </summary>
  /// <returns>a chunk uploader to write data to</returns>
  protected override IChunkUpload CreateChunkUpload() {
    // The item must be a CloudFolder; any other type makes this cast throw InvalidCastException.
    var folder = (CloudFolder)GetItem();
    var prefix = ((CloudNode)folder.GetPermission()).GetContainerName();
    var bucket = ((CloudNode)GetItem().FindItem(StringTable.GetBucketItemKey())).GetPath();
    // Each header is copied by Name and Value into a new dictionary, so the storage-class step
    // below adds to this copy and not to the collection GetHeaders returns.
    var savedHeaders = new CaseInsensitiveDictionary(false);
    if (GetHeaders() != null) {
      foreach (var keyValuePair in GetHeaders()) {
        savedHeaders.Add(keyValuePair.Value.Name, keyValuePair.Value.Value);
      }
    }

    // Runs before the uploader is built so that the storage-class header is sent along with the
    // other saved headers.
    ApplyStorageClass(((StorageProviderBase)folder.GetSession()).GetSettings(), prefix, ref savedHeaders);

    var client = S3ClientFactory.CreateClient((S3Storage)((CloudNode)GetItem()).GetStorage());
    return new ObjectUploader(prefix, bucket, CopyPermissionHelper.GetTargetAcl(this), -1L, client, savedHeaders, null, this);
  }

  protected void ApplyStorageClass(Settings serviceSetting, string prefix, ref CaseInsensitiveDictionary headers) {
    //if we do not have headers for amazon- storage class - let's use value from settings
    if (serviceSetting == null) {
      return;
    }
    // Skips when the key is already present, for example a header copied from GetHeaders;
    // container settings of any other type also leave headers unchanged.
    if ((headers == null || !headers.ContainsKey(S3Constants.SignatureHeaders.SigningHeader14))) {
      var amazonSettings = serviceSetting.GetContainerSettings(prefix) as S3ContainerSettings;
      if (amazonSettings != null) {
        switch (amazonSettings.StorageClass) {
          case StorageClassType.Standart:
            // A new dictionary is made only for null input, and the ref parameter hands it back to
            // the caller.
            headers = headers ?? new CaseInsensitiveDictionary(false);
            headers[S3Constants.SignatureHeaders.SigningHeader14] = StorageClass.STANDARD.ToString();
            break;
          case StorageClassType.RRS:
            headers = headers ?? new CaseInsensitiveDictionary(false);
           headers[S3Constants.SignatureHeaders.SigningHeader14] = StorageClass.REDUCED_REDUNDANCY.ToString();
            break;
          case StorageClassType.Glacier:
            headers = headers ?? new CaseInsensitiveDictionary(false);
            headers[S3Constants.SignatureHeaders.SigningHeader14] = StorageClass.GLACIER.ToString();
            break;
          default:
            // Any other StorageClassType value stops the upload setup instead of sending no
            // header.
            throw new Exception(string.Format(StringTable.GetUnknownStorageClassFormat(), amazonSettings.StorageClass));
        }
      }
    }
  }
}
