/*
 * Holds the paths of an invalidation batch and its caller reference. Parse reads them from XML,
 * XmlSerializer writes each path as its own Path element, and ToString turns the batch into text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;
using TorbeRo.Base.Exceptions;

[Serializable]
public class InvalidationBatch2
{
    [XmlElement("Path")]
    public List<string> paths;
    public string callerReference;

    public override string ToString()
    {
        StringBuilder result = new StringBuilder();

        result.AppendFormat(StringTable.GetString393());

        // A null path list, possible on objects not made by Parse, simply writes no path entries.
        if (paths != null)
        {
            foreach (var item in paths)
            {
                result.AppendFormat(StringTable.GetString394(), ByteFormatter.IdentityText(item));
            }
        }

        result.AppendFormat(StringTable.GetString228(), callerReference);
        result.Append(StringTable.GetString395());

        return result.ToString();
    }

    public static InvalidationBatch2 Parse(XmlReader reader)
    {
        // Parse always returns a list, empty when the batch has no path elements, so paths is
        // never null on parsed batches.
        var items = new List<string>();

        string reference = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.GetString396())
                    items.Add(ByteFormatter.ReadString(reader));
                else if (reader.Name == StringTable.GetString220())
                    reference = ByteFormatter.ReadString(reader);
            }

            // Stops on the batch's own end element and leaves the shared reader there for the
            // caller's loop.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString391())
            {
                return new InvalidationBatch2
                {
                    paths = items,
                    callerReference = reference
                };
            }
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParsListBucketResult);
    }
}
