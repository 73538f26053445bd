using System;


namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// The index document for this website.
  /// </summary>
  [Serializable]
  public class WebsiteIndexDocument : ICloneable {
    /// <summary>
    /// The file suffix of the index page. Will be added to bucket URLs.
    /// </summary>
    public string Suffix;

    /// <summary>
    /// Returns a new instance with the same Suffix; changing the clone's Suffix leaves the original
    /// unchanged.
    /// </summary>
    public object Clone() {
      return new WebsiteIndexDocument() {
        Suffix = Suffix
      };
    }
  }
}
