/*
 * Holds a bucket's versioning state and MFA-delete flag and converts them to and from
 * VersioningConfiguration XML. FromXmlReader fills an instance from a response, and ToXmlStream
 * writes a request body. Only Enabled and Suspended are written to XML, because NA marks that no
 * information was read.
 */
using System;
using System.IO;
using System.Xml;

namespace TorbeRo.S3Client.Data
{
  public class BucketVersioningInfo
  {
    [System.Reflection.Obfuscation]
    public enum BucketVersioningInfoStatus {
      NA = 0, //used by code only -no xml info
      Enabled = 1,
      /// <summary>
      /// Once you version-enable a bucket, it can never return to an
      ///  unversioned state. You can, however, suspend versioning on that bucket
      /// 
      /// http://docs.amazonwebservices.com/AmazonS3/latest/gsg/SuspendVersioning.html
      /// </summary>
      Suspended = 2
    }

    public BucketVersioningInfo() {
        Status = BucketVersioningInfoStatus.NA;
        MfaEnabled = false;
    }

    /// <summary>
    /// Maps true to Enabled and false to Suspended, so this constructor never gives NA.
    /// </summary>
    public BucketVersioningInfo(bool status, bool mfaEnabled) {
        Status = status ? BucketVersioningInfoStatus.Enabled : BucketVersioningInfoStatus.Suspended;
        MfaEnabled = mfaEnabled;
    }

    public BucketVersioningInfoStatus Status { get; private set; }
    public bool MfaEnabled {get; private set; }

    /// <summary>
    /// Reads until the closing VersioningConfiguration tag or the end of input; missing elements
    /// keep the defaults NA and false.
    /// </summary>
    public static BucketVersioningInfo FromXmlReader(XmlReader reader) {
      var result = new BucketVersioningInfo();
      while (reader.Read()) {       
        if (reader.NodeType == XmlNodeType.Element) {

          switch (reader.Name) {
            case "Status":
              // Enum.Parse is case-sensitive here and throws ArgumentException on text that names
              // no member, e.g. enabled in lower case.
              result.Status = (BucketVersioningInfoStatus) Enum.Parse(typeof (BucketVersioningInfoStatus), ByteFormatter.ReadElementText(reader));
              break;

            case "MfaDelete":
              var sMfaEnabled = ByteFormatter.ReadElementText(reader);
              switch (sMfaEnabled) {
                case "Disabled":
                  result.MfaEnabled = false;
                  break;
                case "Enabled":
                  result.MfaEnabled = true;
                  break;
                // Any other text is logged and treated as false instead of failing the parse.
                default:
                  LogFacade.WarnFormat5("Failed to parse MfaEnabled parameter: {0}", sMfaEnabled);
                  result.MfaEnabled = false;
                  break;
              }
              break;
          }
        }
          
        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "VersioningConfiguration") {
          return result;
        }
      }
      return result;
    }

    public Stream ToXmlStream() {
      // NA and Suspended both write Suspended; MfaDelete is Enabled or Disabled according to the
      // flag.
      var xml = string.Format("<VersioningConfiguration xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\">" +
                      "<Status>{0}</Status><MfaDelete>{1}</MfaDelete>" +
                      "</VersioningConfiguration>", 
                      Status == BucketVersioningInfoStatus.Enabled ? "Enabled" : "Suspended", 
                      MfaEnabled ? "Enabled" : "Disabled");
      return ByteFormatter.CreateStreamFromString(xml);
    }
  }
}
