/*
 * Key and optional version of one object in a batch delete.
 */
using System;


namespace TorbeRo.S3Client.Data
{
  [Serializable]
  public class MultiDeleteObject
  {
    public MultiDeleteObject() {
    }

    /// <summary>
    /// Passes false for deleteVersions, so the versionId given here is dropped and VersionId stays
    /// null.
    /// </summary>
    public MultiDeleteObject(string key, string versionId) : this(key, versionId, false) {
    }

    public MultiDeleteObject(string key, string versionId, bool deleteVersions) {
      if (key == null) {
        throw new ArgumentNullException("key");
      }
      Key = key;

      if (deleteVersions) {
        // With deleteVersions set, a null or empty versionId becomes the literal text null, so key
        // a with an empty version prints as a (null).
        if (string.IsNullOrEmpty(versionId)) {
           VersionId = "null";
        } else {
          VersionId = versionId;
        }
      }
      
    }

    public string Key { get; set; }

    public string VersionId { get; set; }

    public override string ToString()
    {
      return string.Format("{0} ({1})", Key, VersionId);
    }
  }

}
