/*
 * Request body for finishing a multipart upload; each PartList entry becomes a Part element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  [System.Serializable]
  public class CompleteMultipartUpload
  {
    [XmlElement("Part")]
    public List<UploadPart> PartList;
  }
}
