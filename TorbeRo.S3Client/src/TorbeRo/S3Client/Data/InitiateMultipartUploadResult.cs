/*
 * Response fields from starting a multipart upload, including its UploadId.
 */
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  [System.Serializable]
  public class InitiateMultipartUploadResult {

    public string Bucket;
    public string Key;
    public string UploadId;
  }
}
