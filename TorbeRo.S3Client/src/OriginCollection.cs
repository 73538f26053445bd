using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Origin list of a distribution
/// </summary>
[System.Serializable]
public class OriginCollection
{
  #region Field

  private List<Origin> oOriginList;

  #endregion

  #region Property

  [XmlElement("Quantity")]
  public int OriginCount
  {
    // The count is derived from the list, so the serialized Quantity always matches Items.
    get { return oOriginList == null ? 0 : oOriginList.Count; }
    // The setter ignores input so that deserialization can write Quantity without changing the
    // count.
    set { }
  }

  [XmlArray("Items")]
  [XmlArrayItem("Origin", typeof(Origin))]
  public List<Origin> Origins
  {
    get { return oOriginList; }
    set { oOriginList = value; }
  }

  /// <summary>The origins (the same list as Origins).</summary>
  [XmlIgnore]
  public List<Origin> Items
  {
    get { return oOriginList; }
  }

  #endregion
}
