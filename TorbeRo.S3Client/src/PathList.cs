using System.Collections.Generic;

public class PathList
{
    /// <summary>
    /// Paths
    /// </summary>
    public PathList()
    {
        // Items starts as an empty list, so Quantity can read Items.Count without a null check
        // unless a caller assigns null.
        Items = new List<string>();
    }


    /// <summary>
    /// number of paths
    /// </summary>
    [System.Xml.Serialization.XmlElement("Quantity")]
    public int Quantity
    {
        get { return Items.Count; }
        // Ignored on purpose: Quantity is derived from Items, and XML deserialization still needs
        // a setter.
        set { }
    }


    /// <summary>
    /// List of paths
    /// </summary>
    [System.Xml.Serialization.XmlArrayItem("Path", typeof(string))]
    [System.Xml.Serialization.XmlArray("Items")]
    public List<string> Items
    {
        get;
        set;
    }
}
