/*
 * One page of an upload's parts; when IsTruncated is true, NextPartNumberMarker marks where the
 * next page starts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  [System.Serializable]
  public class ListPartsResult {

    public string Bucket;
    public string Key;
    public string UploadId;
    public long PartNumberMarker;
    public long NextPartNumberMarker;
    public long MaxParts;
    public bool IsTruncated;
    [XmlElement("Part")]
    public List<UploadPartDetailed> PartList;
  }
}
