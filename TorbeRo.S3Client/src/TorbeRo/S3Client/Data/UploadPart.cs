using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  /// <summary>
  /// A part number with its ETag, as sent in the completion request.
  /// </summary>
  [Serializable]
  public class UploadPart {
    public uint PartNumber { get; set; }

    public string ETag { get; set; }

    /// <summary>
    /// Required for XML deserialization.
    /// </summary>
    public UploadPart() {}

    public UploadPart(uint partNumber, string etag) {
      PartNumber = partNumber;
      ETag = etag;
    }

    #region Overrides of Object

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    /// <filterpriority>2</filterpriority>
    public override string ToString() {
      return string.Format("Number: {0}, ETag: {1}", PartNumber, ETag);
    }
    #endregion
  }

}
