/*
 * Models one page of a distribution listing in the CloudFront namespace. It holds marker, next
 * marker, max items and a truncation flag, plus summaries read from DistributionSummary elements
 * as DistributionConfig2 objects. Quantity mirrors the Items count and is 0 when Items is null;
 * Deserialize reads the whole page from a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

[Serializable()]
[XmlRoot(ElementName = "DistributionList", Namespace = "http://cloudfront.amazonaws.com/doc/2012-05-05/")]
public class DistributionList
{
    [System.Xml.Serialization.XmlElement("Marker")]
    public string Marker { get; set; }

    [System.Xml.Serialization.XmlElement("NextMarker")]
    public string NextMarker { get; set; }

    [System.Xml.Serialization.XmlElement("MaxItems")]
    public int MaxItems { get; set; }

    [System.Xml.Serialization.XmlElement("IsTruncated")]
    public bool IsTruncated { get; set; }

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
        // Present only so XmlSerializer writes Quantity; incoming values are discarded.
        set
        {

        }
    }

    [System.Xml.Serialization.XmlArray("Items")]
    [System.Xml.Serialization.XmlArrayItem("DistributionSummary", typeof(DistributionConfig2))]
    public List<DistributionConfig2> Items { get; set; }


    public static DistributionList Deserialize(Stream stream)
    {
        var serializer = new XmlSerializer(typeof(DistributionList));
        return (DistributionList)serializer.Deserialize(stream);
    }
}
