/*
 * Batch-delete shapes: MultiDeleteRequest serializes as a Delete element with one Object per
 * entry, and MultiDeleteResult collects the Deleted and Error entries of the response.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  [XmlType("Delete")]
  public class MultiDeleteRequest
  {
    public bool Quiet;

    [XmlElement("Object")]
    public List<MultiDeleteObject> ObjectList;
  }

  [Serializable]
  [XmlType("DeleteResult")]
  public class MultiDeleteResult
  {
    [XmlElement("Deleted")]
    public List<DeletedObject> DeletedObjects;

    [XmlElement("Error")]
    public List<DeletedObjectError> DeleteErrors;
  }
}
