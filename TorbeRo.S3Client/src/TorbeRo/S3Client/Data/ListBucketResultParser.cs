/*
 * Forwards parsing to InternalListBucketResult.Parse; the method is virtual so that a subclass can
 * parse differently.
 */
using System.Xml;

namespace TorbeRo.S3Client.Data {
  class ListBucketResultParser {
    public virtual InternalListBucketResult Parse(XmlTextReader reader) {
      return InternalListBucketResult.Parse(reader);
    }
  }
}
