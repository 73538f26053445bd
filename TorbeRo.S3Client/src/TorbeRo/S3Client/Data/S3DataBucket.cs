/*
 * Reads S3 bucket XML. Bucket entries are parsed through BucketInfo.Parse, with name and creation
 * time copied into an S3DataBucket. Request-payment documents yield true only when the first Payer
 * element's value is exactly Requester.
 */
using System;
using System.Xml;

namespace TorbeRo.S3Client.Data {
  public class S3DataBucket : BucketInfo {
    public S3DataBucket(string name, DateTime creationDate) : base(name, creationDate) {
    }

    public static S3DataBucket Parse(XmlReader reader) {
      BucketInfo asp = BucketInfo.Parse(reader);
      return new S3DataBucket(asp.GetBucketName(), asp.GetCreatedUtc());
    }

    public static bool ParseRequestPay(XmlReader reader) {
      bool ret = false;
      // Stops at the first Payer element; if the reader ends without one, the result stays false.
      while (reader.Read()) {
        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Payer") {
          ret = ByteFormatter.ReadElementValue(reader).Equals("Requester", StringComparison.InvariantCulture);
          break;
        }
      }

      return ret;
    }
  }
}
