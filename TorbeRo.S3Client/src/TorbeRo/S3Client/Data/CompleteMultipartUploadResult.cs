/*
 * XmlSerializer target for the response that finishes a multipart upload.
 */
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  [System.Serializable]
  public class CompleteMultipartUploadResult {
    public string Location;
    public string Bucket;
    public string Key;
    public string ETag;
  }


}
