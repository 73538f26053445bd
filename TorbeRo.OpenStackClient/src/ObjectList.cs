/*
 * Models a container's object listing read from XML. ContainerListing keeps object entries and
 * subdirectory entries in two NamedItemList collections that point back to it. Each ObjectInfo
 * carries a name, hash, size, content type and modification time, and a SubdirInfo carries only a
 * name. Assigning Objects or Subdirs sets that list's Parent to this listing, which
 * NamedItemList.Add needs in order to record lastItemHash. Create returns a listing whose two
 * lists are both empty and parented.
 */
using System;
using System.Xml.Serialization;
using App.Text;
using TorbeRo.OpenStackClient.Data;

[Serializable]
public class ObjectInfo : StorageNodeBase
{
    private string name;
    private DateTime last_modified;
    private string hash;
    private long bytes;
    private string content_type;

    [XmlElement("name")]
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    [XmlElement("hash")]
    public string Hash
    {
        get { return hash; }
        set { hash = value; }
    }

    [XmlElement("bytes")]
    public long Bytes
    {
        get { return bytes; }
        set { bytes = value; }
    }

    [XmlElement("content_type")]
    public string ContentType
    {
        get { return content_type; }
        set { content_type = value; }
    }

    [XmlElement("last_modified")]
    public DateTime LastModified
    {
        get { return last_modified; }
        // SpecifyKind relabels the parsed time as UTC without shifting its clock value, so 10:00
        // of any kind stays 10:00 but is marked Utc.
        set { last_modified = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
    }

    public override string ToString()
    {
        return Name;
    }
}

[Serializable]
public class SubdirInfo : StorageNodeBase
{
    //<subdir name="dir" />
    private string name;

    /// <summary>
    /// This value is read from the name attribute of a subdir element, not from a child element
    /// like the ObjectInfo fields.
    /// </summary>
    [XmlAttribute("name")]
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public override string ToString()
    {
        return Name;
    }
}

[Serializable]
public class ContainerListing
{
    private NamedItemList<ObjectInfo> objects;
    private NamedItemList<SubdirInfo> subdirs;

    [XmlAttribute("name")]
    public string Name;

    [XmlIgnore]
    public bool IsLoaded;

    /// <summary>
    /// NamedItemList.Add sets this to the full path of the last item added to either list, and the
    /// serializer ignores it.
    /// </summary>
    [XmlIgnore]
    public string lastItemHash;

    [XmlElement("object")]
    public NamedItemList<ObjectInfo> Objects
    {
        get { return objects; }
        set 
        { 
            objects = value;
            // The new list is linked back here at once, so items added to it later can update
            // lastItemHash; a null value fails on this line.
            objects.Parent = this;
        }
    }

    [XmlElement("subdir")]
    public NamedItemList<SubdirInfo> Subdirs
    {
        get { return subdirs; }
        set
        {
            subdirs = value;
            subdirs.Parent = this;
        }
    }

    public static ContainerListing Deserialize(System.IO.Stream s)
    {
        // As in AccountListing, the expected root element name comes from the string table instead
        // of the class name.
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ContainerListing), new System.Xml.Serialization.XmlRootAttribute(StringTable.GetString62()));
        ContainerListing csrconstest = (ContainerListing)serializer.Deserialize(s);

        return csrconstest;
    }

    public static ContainerListing Create()
    {
        ContainerListing memento = new ContainerListing();
        memento.Objects = new NamedItemList<ObjectInfo>();
        memento.Subdirs = new NamedItemList<SubdirInfo>();
        return memento;
    }
}
