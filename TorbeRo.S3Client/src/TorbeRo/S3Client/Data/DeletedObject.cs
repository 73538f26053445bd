/*
 * A successfully deleted entry, extending the key and version with delete-marker fields.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  public class DeletedObject : MultiDeleteObject
  {
    public string DeleteMarker { get; set; }
    public string DeleteMarkerVersionId { get; set; }
  }
}
