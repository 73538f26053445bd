using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;

/// <summary>
/// One streaming distribution of a CloudFront distribution list (the summary element), read like
/// DistributionSummary.
/// </summary>
public class ListEntry : DistributionBase
{
    /// <summary>The summary element's name (CloudFront's streaming distribution list).</summary>
    internal const string SummaryElement = "StreamingDistributionSummary";

    /// <summary>The list element's name.</summary>
    internal const string ListElement = "StreamingDistributionList";

    protected ListEntry()
    {
    }

    /// <summary>The distribution's id.</summary>
    public string A()
    {
        return GetId();
    }

    /// <summary>The origin the distribution serves (its S3 or custom origin element).</summary>
    public ElementBase GetOrigin()
    {
        return GetConfig();
    }

    /// <summary>
    /// Reads until the summary's end element; reaching end of input without it throws a parse
    /// failure.
    /// </summary>
    public static ListEntry ReadEntry(XmlReader reader)
    {
        ListEntry entry = new ListEntry();
        while (reader.Read())
        {
            entry.ReadXml(reader);
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == SummaryElement)
            {
                return entry;
            }
        }
        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistribution);
    }

    /// <summary>
    /// Keyed by distribution id; a repeated id keeps the first entry read.
    /// </summary>
    public static Dictionary<string, ListEntry> ParseDictionary(XmlReader reader)
    {
        var result = new Dictionary<string, ListEntry>();
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == SummaryElement)
            {
                using (XmlReader subtree = reader.ReadSubtree())
                {
                    ListEntry entry = ReadEntry(subtree);
                    if (!result.ContainsKey(entry.GetId()))
                    {
                        result.Add(entry.GetId(), entry);
                    }
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ListElement)
            {
                return result;
            }
        }
        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistributionList);
    }
}

/// <summary>
/// A streaming distribution with its settings (CachePolicyResult), the streaming form of
/// Distribution.
/// </summary>
public class RuleResult : DistributionEntity
{
    /// <summary>The distribution element's name.</summary>
    internal const string DistributionElement = "StreamingDistribution";

    /// <summary>The settings element's name.</summary>
    internal const string ConfigElement = "StreamingDistributionConfig";

    protected RuleResult()
    {
    }

    public RuleResult(ListEntry summary)
        : base(summary)
    {
    }

    protected override StorageObject BuildResource(DistributionBase summary)
    {
        return new CachePolicyResult((ListEntry)summary, this);
    }

    protected override DistributionEntity BuildFromSettings(Settings settings)
    {
        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(settings);
        return cfClient.GetStreamingDistribution(GetId());
    }

    public static RuleResult Parse(XmlReader reader)
    {
        var result = new RuleResult();
        // Marked loaded because the XML carries the full record.
        result.isLoaded = true;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                result.ReadXmlElement(reader);
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == DistributionElement)
            {
                return result;
            }
        }
        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistribution);
    }

    protected override void ReadXmlElement(XmlReader reader)
    {
        if (reader.Name == ConfigElement)
        {
            using (XmlReader subtree = reader.ReadSubtree())
            {
                SetSettings(CachePolicyResult.ReadFrom(subtree));
            }
        }
        else
        {
            base.ReadXmlElement(reader);
        }
    }

    public override string ToString()
    {
        StringBuilder result = new StringBuilder();
        result.AppendFormat(StringTable.GetString415(), StringTable.GetString385());
        result.Append(ToDisplayString());
        result.Append(StringTable.GetString416());
        return result.ToString();
    }
}
