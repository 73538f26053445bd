using System;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.Client.Options;

/// <summary>
/// Summary of a distribution
/// </summary>
[SerializableAttribute]
public abstract class DistributionSummary2
{

    /// <summary>
    /// Configuration of the distribution
    /// </summary>
    [XmlIgnore]
    public abstract DistributionConfigBase Config { get; set; }


    /// <summary>
    /// The distribution's id.
    /// </summary>
    [XmlElement("Id")]
    public string Id { get; set; }


    /// <summary>
    /// The current status of the distribution.
    /// </summary>
    [XmlElement("Status", typeof(DistributionStatus))]
    public DistributionStatus Status
    {
        get
        {
            return _status;
        }
        set
        {
            // Same rule as DistributionInfo2.Status: an Undefined status is rejected with an
            // exception.
            if (value == DistributionStatus.NotExists)
            {
                throw new Exception(StringTable.GetString207());
            }

            _status = value;
        }
    }
    /// <summary>
    /// Only written through Status, so it holds either the enum default or a value that passed the
    /// check.
    /// </summary>
    private DistributionStatus _status;


    /// <summary>
    /// The date and time the distribution was last modified.
    /// </summary>
    [XmlElement("LastModifiedTime")]
    public DateTime LastModifiedTime { get; set; }


    /// <summary>
    /// The domain name corresponding to the distribution.
    /// </summary>
    [XmlElement("DomainName")]
    public string DomainName { get; set; }


    /// <summary>
    /// Trusted signers that are active for the distribution.
    /// </summary>
    [XmlElement("ActiveTrustedSigners")]
    public TrustedSigners ActiveTrustedSigners { get; set; }
}
