/*
 * A part as listed by the service, adding last-modified time and size to the part number and ETag.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  [Serializable]
  public class UploadPartDetailed : UploadPart{
    [XmlIgnore]
    public DateTime LastModified;

    public long Size;

    public UploadPartDetailed() {}

    public UploadPartDetailed(uint partNumber, string etag) : base(partNumber, etag) { }


    [XmlElement("LastModified")]
    public string LastModifiedString {
      // Uses the same fixed UTC millisecond format as Upload.InitiatedString; text in any other
      // format makes ParseExact throw FormatException.
      get { return LastModified.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"); }
      set { LastModified = System.DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();}
    }

    /// <summary>
    /// Drops LastModified and Size, leaving the number and ETag pair that
    /// CompleteMultipartUpload.PartList holds.
    /// </summary>
    public UploadPart ToUploadPart() {
      var up = new UploadPart(PartNumber, ETag);
      return up;
    }
  }

}
