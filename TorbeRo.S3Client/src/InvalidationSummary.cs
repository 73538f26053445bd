/*
 * Reads the id and status of one invalidation from XML. It stops at the summary's end element and
 * leaves the reader there for the list parser.
 */
using System;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;

[Serializable]
public class InvalidationSummary
{
    public string id;
    public string status;

    public static InvalidationSummary Parse(XmlReader reader)
    {
        // Either value stays null when its element is missing.
        string summaryId = null;
        string summaryStatus = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.GetString147())
                    summaryId = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString208())
                    summaryStatus = ByteFormatter.ReadString(reader);
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString399())
            {
                return new InvalidationSummary() { id = summaryId, status = summaryStatus };
            }
        }

        // Thrown when the input ends before the summary closes.
        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParsListBucketResult);
    }
}
