/*
 * XmlSerializer model of a streaming distribution. It exposes its config both under its own
 * element name and through the base class's Config property.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;

[Serializable]
[XmlRoot(ElementName = "StreamingDistribution", Namespace = "http://cloudfront.amazonaws.com/doc/2012-05-05/")]
public class StreamingDistribution : DistributionSummary2
{
    private S3DistributionConfig m_streamingDistributionConfig;

    [XmlElement("StreamingDistributionConfig")]
    public S3DistributionConfig StreamingDistributionConfig
    {
        get { return m_streamingDistributionConfig; }
        set { m_streamingDistributionConfig = value; }
    }

    [XmlIgnore]
    public override DistributionConfigBase Config
    {
        get { return StreamingDistributionConfig; }
        // Assigning any config that is not an S3DistributionConfig throws an InvalidCastException.
        set { StreamingDistributionConfig = (S3DistributionConfig)value; }
    }

    public static StreamingDistribution Deserialize(Stream xmlStream)
    {
        XmlSerializer ser = new XmlSerializer(typeof(StreamingDistribution), StringTable.GetString417());

        // DTDs are prohibited and no resolver is set, so a document with a DTD makes the reader
        // throw and no external resources are loaded. Disposing the reader leaves the stream open
        // for the caller.
        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        using (XmlReader reader = XmlReader.Create(xmlStream, readerSettings))
        {
            return (StreamingDistribution)ser.Deserialize(reader);
        }
    }
}
