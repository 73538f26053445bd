using System;

namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// The error document for this website.
  /// </summary>
  [Serializable]
  public class WebsiteErrorDocument : ICloneable {
    /// <summary>
    /// The object's key.
    /// </summary>
    public string Key;

    /// <summary>
    /// Returns a new instance with the same Key; the clone shares the string value.
    /// </summary>
    public object Clone() {
      return new WebsiteErrorDocument() {
        Key = Key
      };
    }
  }
}
