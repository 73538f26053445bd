/*
 * Reads distribution summaries from XML, one at a time or as a whole list. ParseDictionary and
 * ParseList look for each summary element, read it through an isolated subtree reader with
 * ReadXml, and stop at the list's end element. ReadXml feeds every node to the base class's
 * ReadXml until the summary's end element.
 */
using System.Collections.Generic;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;

public class DistributionSummary : DistributionBase
{
    protected DistributionSummary()
    {
    }

    /// <summary>
    /// Hides the base class's static ReadXml. A self-closing summary element produces no end
    /// element, so the loop runs out and the parse error is thrown.
    /// </summary>
    public new static DistributionSummary ReadXml(XmlReader reader)
    {
        DistributionSummary summary = new DistributionSummary();

        while (reader.Read())
        {
            ((DistributionBase)summary).ReadXml(reader);

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString420())
                return summary;
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistribution);
    }

    public static Dictionary<string, DistributionSummary> ParseDictionary(XmlReader reader)
    {
        var result = new Dictionary<string, DistributionSummary>();

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == StringTable.GetString420())
            {
                // Disposing the subtree reader moves the outer reader to the summary's end
                // element, ready for the list-end check below.
                using (XmlReader subtree = reader.ReadSubtree())
                {
                    DistributionSummary summary = ReadXml(subtree);
                    // Keyed by id. When two summaries share an id, the first one read is kept and
                    // the later one is dropped.
                    if (!result.ContainsKey(summary.GetId()))
                        result.Add(summary.GetId(), summary);
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString421())
                return result;
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistributionList);
    }

    public static List<DistributionSummary> ParseList(XmlReader reader)
    {
        var result = new List<DistributionSummary>();

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == StringTable.GetString420())
            {
                using (XmlReader subtree = reader.ReadSubtree())
                {
                    DistributionSummary summary = ReadXml(subtree);
                    // Unlike ParseDictionary, this keeps duplicates in document order.
                    result.Add(summary);
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString421())
                return result;
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistributionList);
    }
}
