/*
 * Represents a distribution that is read from XML or fetched again from the CloudFront API. Parse
 * walks the reader element by element and hands each start element to ReadXmlElement. That method
 * loads the nested settings block through DistributionInfo.FromXml and passes every other element
 * to the base class. Parsing ends at the distribution's end element.
 */
using System;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;

public class Distribution : DistributionEntity
{
    protected Distribution()
    {
    }

    public Distribution(DistributionSummary summary)
        : base(summary)
    {
    }

    protected override StorageObject BuildResource(DistributionBase summary)
    {
        return new DistributionInfo((DistributionSummary)summary, this);
    }

    /// <summary>
    /// Returns a new object, fetched by this distribution's id with a client built from the given
    /// settings; this instance is not updated.
    /// </summary>
    protected override DistributionEntity BuildFromSettings(Settings settings)
    {
        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(settings);
        Distribution distribution = cfClient.GetDistribution(GetId());
        return distribution;
    }

    public static Distribution Parse(XmlReader reader)
    {
        var result = new Distribution();
        result.isLoaded = true;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                result.ReadXmlElement(reader);
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString413())
                return result;
        }

        // Reached only when the reader runs out before the closing element appears.
        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseDistribution);
    }

    protected override void ReadXmlElement(XmlReader reader)
    {
        if (reader.Name == StringTable.GetString414())
        {
            // Disposing the subtree reader leaves the outer reader on the settings block's end
            // element, so the Parse loop resumes after the block instead of reading its children
            // again.
            var subtree = reader.ReadSubtree();
            try
            {
                SetSettings(DistributionInfo.FromXml(subtree));
            }
            finally
            {
                if (subtree != null)
                {
                    ((IDisposable)subtree).Dispose();
                }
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
