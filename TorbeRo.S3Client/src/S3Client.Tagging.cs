/*
 * Maps an S3 tag set to XML with XmlSerializer. Tagging is the root element in the S3 namespace
 * and holds a TagSet of Tag elements, each with Key and Value. Deserialize reads one from a
 * stream, and Serialize writes one to a writer the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class KeyValueTag
{
    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create tags while reading.
    /// </summary>
    public KeyValueTag() {}
    public KeyValueTag(string key, string value)
    {
        Key = key;
        Value = value;
    }

    private string _key;
    [XmlElement("Key")]
    public string Key
    {
        get { return _key; }
        set { _key = value; }
    }

    private string _value;
    [XmlElement("Value")]
    public string Value
    {
        get { return _value; }
        set { _value = value; }
    }
}

[Serializable]
[XmlRoot("Tagging", Namespace = "http://s3.amazonaws.com/doc/2006-03-01/")]
public class Tagging
{
    public Tagging()
    {
        // A new instance starts with an empty list rather than null, so tags can be added straight
        // away.
        Tags = new List<KeyValueTag>();
    }

    private List<KeyValueTag> _tagSets;
    [XmlArrayItem("Tag", typeof(KeyValueTag))]
    [XmlArray("TagSet")]
    public List<KeyValueTag> Tags
    {
        get { return _tagSets; }
        set { _tagSets = value; }
    }


    public static Tagging Deserialize(Stream stream)
    {
        var serializer = new XmlSerializer(typeof(Tagging));
        return (Tagging)serializer.Deserialize(stream);
    }

    internal void Serialize(XmlWriter writer)
    {
        var serializer = new XmlSerializer(typeof(Tagging));
        // The writer stays open after this call; the caller owns it.
        serializer.Serialize(writer, this);
    }
}
