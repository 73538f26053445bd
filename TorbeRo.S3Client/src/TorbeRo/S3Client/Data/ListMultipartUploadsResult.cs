/*
 * One page of in-progress multipart uploads; when IsTruncated is true, NextKeyMarker and
 * NextUploadIdMarker mark where the next page starts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  [System.Serializable]
  public class ListMultipartUploadsResult {

    public string Bucket;
    public string KeyMarker;
    public string UploadIdMarker;
    public string NextKeyMarker;
    public string NextUploadIdMarker;
    public long MaxUploads;
    public bool IsTruncated;
    [XmlElement("Upload")]
    public List<Upload> UploadList;    
  }
}
