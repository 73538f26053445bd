/*
 * One in-progress multipart upload from a listing; Initiated is exchanged with XML through
 * InitiatedString.
 */
using System.Xml.Serialization;
using TorbeRo.S3Client.S3;

namespace TorbeRo.S3Client.Data {

  [System.Serializable]
  [System.Reflection.Obfuscation]
  public class Upload {
    public string Key { get; set; }

    public string UploadId { get; set; }

    public Owner Owner { get; set; }
    [XmlIgnore]
    public System.DateTime Initiated { get; set; }

    [XmlElement("Initiated")]
    public string InitiatedString {
      // Writes UTC with milliseconds and a literal Z; the setter accepts only that exact format
      // and returns local time, since ToLocalTime treats the parsed value of unspecified kind as
      // UTC.
      get { return Initiated.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ"); }
      set { Initiated = System.DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();}
    }
    [XmlElement("StorageClass")]
    public StorageClass StorageClass {get;set;}
  }
}
