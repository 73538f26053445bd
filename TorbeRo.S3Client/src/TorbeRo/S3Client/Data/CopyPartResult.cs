/*
 * XmlSerializer target for a part-copy response, holding the copied part's LastModified time and
 * ETag.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{  
  [XmlRoot]
  [Serializable]
  public class CopyPartResult
  {
    [XmlElement]
    public DateTime LastModified { get; set; }

    [XmlElement]
    public string ETag { get; set; }
  }
}
