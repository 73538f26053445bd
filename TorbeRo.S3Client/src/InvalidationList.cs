/*
 * Holds one page of invalidation summaries together with its paging values: the marker, the next
 * marker, the item limit and whether the result is truncated. Parse reads these from XML and hands
 * each summary element to InvalidationSummary.Parse on the same reader, until the list's end
 * element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;
using TorbeRo.Base.Exceptions;

[Serializable]
public class InvalidationList
{
    public string marker;
    public string nextMarker;
    public long maxItems;
    public bool isTruncated;
    [XmlElement("InvalidationSummary")]
    public List<InvalidationSummary> summaries;

    public static InvalidationList Parse(XmlReader reader)
    {
        InvalidationList result = new InvalidationList();
        // Created before reading, so a page with no summaries returns an empty list, not null.
        result.summaries = new List<InvalidationSummary>();

        string marker = null;
        string nextMarker = null;
        Int64 maxItems = 0;
        bool isTruncated = false;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.GetString290())
                    marker = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString397())
                    nextMarker = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString291())
                    maxItems = Int64.Parse(ByteFormatter.ReadString(reader));
                else if (reader.Name == StringTable.GetString398())
                    isTruncated = bool.Parse(ByteFormatter.ReadString(reader));
                else if (reader.Name == StringTable.GetString399())
                {
                    // Each time a summary element starts, the page fields take the values read up
                    // to that point.
                    result.marker = marker;
                    result.nextMarker = nextMarker;
                    result.maxItems = maxItems;
                    result.isTruncated = isTruncated;
                    result.summaries.Add(InvalidationSummary.Parse(reader));
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString400())
            {
                return result;
            }
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParsListBucketResult);
    }
}
