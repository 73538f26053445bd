/*
 * Wraps the path-pattern cache behaviors, written as CacheBehavior elements under Items. Quantity
 * mirrors the list count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class CacheBehaviorList
{
    public CacheBehaviorList()
    {

    }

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
        // Exists only so XmlSerializer writes Quantity; values read in are ignored.
        set
        {

        }
    }

    [XmlArrayItem("CacheBehavior", typeof(PathCacheBehavior))]
    [XmlArray("Items")]
    public List<PathCacheBehavior> Items { get; set; }
}
