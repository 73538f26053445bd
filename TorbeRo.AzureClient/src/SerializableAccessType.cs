/*
 * Lets XmlSerializer read and write an AccessType as the text content of an element, using
 * AccessTypeConverter's string forms.
 */
using TorbeRo.AzureClient.Security;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

public class SerializableAccessType : IXmlSerializable
{
    private AccessType accessType;

    public SerializableAccessType()
    {
        this.accessType = AccessType.None;
    }

    public SerializableAccessType(AccessType accessType)
    {
        this.accessType = accessType;
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // Read before ReadStartElement moves the reader on; an empty element has no content or end
        // tag, so the current value is kept, which is None after the default constructor.
        bool isEmptyElement = reader.IsEmptyElement;
        reader.ReadStartElement();
        if (!isEmptyElement)
        {
            this.accessType = AccessTypeConverter.ParseAccessPermissions(reader.ReadContentAsString());
            reader.ReadEndElement();
        }
    }

    public void WriteXml(XmlWriter writer)
    {
        // Only the text is written; the serializer writes the surrounding element.
        writer.WriteString(AccessTypeConverter.ToPermissionString(this.accessType));
    }

    public override string ToString()
    {
        return AccessTypeConverter.ToPermissionString(this.accessType);
    }
}
