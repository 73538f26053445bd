/*
 * Holds the configuration fields shared by distribution configs. Every new instance gets a fresh
 * GUID as caller reference, plus empty alias and logging objects. WriteXml serializes with the
 * runtime type, so a subclass's root and extra elements are written. Version is excluded from XML
 * and changes only through SetVersion.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public abstract class DistributionConfigBase
{
    protected DistributionConfigBase()
    {
        // Deserialization overwrites this GUID with the document's value after construction.
        this.CallerReference = Guid.NewGuid().ToString();
        this.Aliases = new AliasList();
        this.Logging = new LoggingConfig2();
    }


    [XmlElement("CallerReference")]
    public string CallerReference { get; set; }

    [XmlElement("Aliases")]
    public AliasList Aliases { get; set; }

    [XmlElement("Comment")]
    public string Comment { get; set; }

    [XmlElement("Logging")]
    public LoggingConfig2 Logging { get; set; }

    [XmlElement("Enabled")]
    public bool Enabled { get; set; }

    [XmlIgnore]
    internal string Version { get; private set; }


    internal void WriteXml(System.Xml.XmlWriter writer)
    {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
        serializer.Serialize(writer, this);
    }

    internal void SetVersion(string version)
    {
        this.Version = version;
    }
}
