/*
 * Owner ID and display name, as carried by entries such as Upload.
 */
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data {
  [System.Serializable]
  public class Owner {

    public string ID;
    public string DisplayName;
  }
}
