/*
 * Holds CNAME strings for XML serialization; Quantity is always derived from Items, and is 0 when
 * Items is null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class AliasList
{
    [XmlElement("Quantity")]
    public int Quantity
    {
        get
        {
            if (Items == null)
            {
                return 0;
            }
            return Items.Count;
        }
        // XmlSerializer writes only properties that have a public setter, so this empty setter
        // lets Quantity be written; any value read back is dropped.
        set
        {

        }
    }


    [XmlArrayItem("CNAME", typeof(string))]
    [XmlArray("Items")]
    public List<string> Items { get; set; }
}
