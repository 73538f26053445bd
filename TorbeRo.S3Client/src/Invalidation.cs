/*
 * Holds one cache invalidation of a distribution and can refresh itself from the CloudFront API.
 * Instances come from a summary through FromSummary, which also records the owning distribution,
 * or from XML through Parse. Reload uses the recorded distribution's id to fetch a fresh copy,
 * copies its batch, time and status, and then raises InvalidationChanged.
 */
using System;
using System.Globalization;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;

[Serializable]
public class Invalidation
{
    public string Id { get; set; }
    public string Status { get; set; }
    public DateTime CreateTime { get; set; }
    public InvalidationBatch2 Batch { get; set; }

    /// <summary>
    /// Raised after each Reload, once the new values are in place.
    /// </summary>
    public event EventHandler InvalidationChanged;
    private RuleResult m_distribution;

    /// <summary>
    /// Only Id, Status and the owning distribution are set here. Batch stays null and CreateTime
    /// keeps its default until Reload.
    /// </summary>
    public static Invalidation FromSummary(InvalidationSummary summary, RuleResult distribution)
    {
        Invalidation invalidation = new Invalidation();
        invalidation.Id = summary.id;
        invalidation.Status = summary.status;
        invalidation.m_distribution = distribution;
        return invalidation;
    }

    public void Reload(S3Settings settings)
    {
        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(settings);
        Invalidation invalidation = cfClient.GetInvalidationForDistribution(m_distribution.GetId(), Id);

        // Id is left unchanged; only these three fetched fields are overwritten before listeners
        // are told.
        Batch = invalidation.Batch;
        CreateTime = invalidation.CreateTime;
        Status = invalidation.Status;

        fireInvalidationChanged();
    }

    private void fireInvalidationChanged()
    {
        if (InvalidationChanged != null)
        {
            InvalidationChanged(this, new EventArgs());
        }
    }

    public static Invalidation Parse(XmlReader reader)
    {
        string id = null;
        string status = null;
        // Stays DateTime.MinValue when the document has no creation-time element.
        DateTime createTime = DateTime.MinValue;
        InvalidationBatch2 batch = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.GetString147())
                    id = ByteFormatter.ReadString(reader);

                else if (reader.Name == StringTable.GetString208())
                    status = ByteFormatter.ReadString(reader);

                else if (reader.Name == StringTable.GetString390())
                {
                    string s = ByteFormatter.ReadString(reader);

                    // Parsed with the invariant culture and converted to UTC. Text that does not
                    // parse makes DateTime.Parse throw a FormatException.
                    createTime = DateTime.Parse(s, CultureInfo.InvariantCulture).ToUniversalTime();
                }

                else if (reader.Name == StringTable.GetString391())
                    batch = InvalidationBatch2.Parse(reader);
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString392())
            {
                var invalidation = new Invalidation();
                invalidation.Id = id;
                invalidation.Status = status;
                invalidation.CreateTime = createTime;
                invalidation.Batch = batch;

                return invalidation;
            }
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParsListBucketResult);
    }
}
