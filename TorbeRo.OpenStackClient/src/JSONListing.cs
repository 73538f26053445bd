/*
 * Reads an account's container listing from XML. AccountListing.Deserialize turns a stream into a
 * list of ContainerInfo entries, each with a name, a byte total and an object count taken from
 * child elements. Create builds an empty listing. The serializer ignores IsTruncated and marker.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using App.Text;

[Serializable]
public class ContainerInfo
{
    [XmlElement("name")]
    public string Name { get; set; }
    [XmlElement("bytes")]
    public long Bytes { get; set; }
    [XmlElement("count")]
    public long Count { get; set; }

    public override string ToString()
    {
        return Name;
    }
}

[Serializable]
public class AccountListing
{
    [XmlIgnore]
    public bool IsTruncated;

    [XmlIgnore]
    public string marker;

    private List<ContainerInfo> containers;

    [XmlElement("container")]
    public List<ContainerInfo> Containers
    {
        get { return containers; }
        set { containers = value; }
    }

    public AccountListing()
    {
    }

    public static AccountListing Deserialize(Stream s)
    {
        // The root element name comes from the string table and replaces the class name as the
        // expected root, so a document with any other root fails to deserialize.
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AccountListing), new System.Xml.Serialization.XmlRootAttribute(StringTable.GetString153()));
        AccountListing csrconstest = (AccountListing)serializer.Deserialize(s);

        return csrconstest;
    }

    public static AccountListing Create()
    {
        AccountListing listing = new AccountListing();
        // The parameterless constructor leaves Containers null, so Create assigns an empty list
        // that callers can add to at once.
        listing.Containers = new List<ContainerInfo>();
        return listing;
    }
}
