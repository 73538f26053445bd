/*
 * Maps XML responses of an import/export job service onto classes through XmlSerializer.
 * XmlSerilalizerFactory builds one serializer per type with a fixed default namespace and reuses
 * it, and ErrorResponse.Parse deserializes through it. ResponseMetadata implements
 * IXmlSerializable so its element is read and written as a flat dictionary of child element names
 * to text inside UpdateJobResponse.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace TorbeRo.S3Client.ImportExport.Data
{
internal static class XmlSerilalizerFactory
{
    static Dictionary<Type, XmlSerializer> s_HashTable = new Dictionary<Type, XmlSerializer>();

    static readonly object s_HashTableLock = new object();

    /// <summary>
    /// Building an XmlSerializer is costly, so one per type is cached; the lock covers both the
    /// check and the add because Dictionary is not safe for concurrent writes. Every cached
    /// serializer uses the same default namespace, so response elements must be in it to bind.
    /// </summary>
    public static XmlSerializer GetSerializer(Type type)
    {
        lock (s_HashTableLock)
        {
            if (!s_HashTable.ContainsKey(type))
            {
                s_HashTable.Add(type, new XmlSerializer(type, "http://importexport.amazonaws.com/doc/2010-06-01/"));
            }

            return s_HashTable[type];
        }
    }

}

public class ResponseMetadata : IXmlSerializable
{
    public Dictionary<string, string> MetaData;

    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Each child element becomes one entry keyed by its name, with null for an empty child;
    /// entries are added to any existing dictionary, and a repeated child name makes Add throw.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        if (MetaData == null)
        {
            MetaData = new Dictionary<string, string>();
        }

        string elementName = reader.Name;
        // A self-closing element has no end tag; it is consumed here before returning.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.MoveToContent();
        reader.ReadStartElement();
        reader.MoveToContent();
        while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == elementName))
        {
            reader.MoveToContent();
            string key = reader.Name;
            string value = null;
            if (!reader.IsEmptyElement)
            {
                value = reader.ReadElementContentAsString();
            }
            else
            {
                reader.Read();
            }

            MetaData.Add(key, value);
            reader.MoveToContent();
        }

        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        if (MetaData == null || MetaData.Count == 0)
        {
            return;
        }

        foreach (var key in MetaData.Keys)
        {
            // Keys pass through XmlConvert.EncodeName to form valid element names; ReadXml does
            // not decode them, so such keys come back in encoded form.
            writer.WriteElementString(XmlConvert.EncodeName(key), MetaData[key]);
        }
    }
}

[Serializable]
public class ErrorResponse
{
        private static XmlSerializer s_serializer = null;
        private static object s_serializerLock = new object();

        [XmlElement("Error")]
        public Error Error;

        public string RequestId;

        public static ErrorResponse Parse(XmlReader reader)
        {
            var xmlSerializer = XmlSerilalizerFactory.GetSerializer(typeof(ErrorResponse));
            // The as cast yields null rather than throwing if the deserialized object is not an
            // ErrorResponse.
            return xmlSerializer.Deserialize(reader) as ErrorResponse;

        }
}

[Serializable]
public class UpdateJobResponse
{
    [XmlElement("UpdateJobResult")]
    public UpdateJobResult UpdateJobResult;

    [XmlElement("ResponseMetadata")]
    public ResponseMetadata MetaData;
}


[Serializable]
public class UpdateJobResult
{
    [XmlElement("Success")]
    public bool Success;

    [XmlElement("WarningMessage")]
    public string WarningMessage;
}
}
