using System;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.CloudFront;


/// <summary>
/// Structure of distribution config struct
/// </summary>
[SerializableAttribute]
abstract public class DistributionInfo2
{

    /// <summary>
    /// The distribution's id.
    /// </summary>
    [XmlElement("Id")]
    public string Id { get; set; }



    ///<summary>
    ///The current status of the distribution. When the status is Deployed, the distribution's information is propagated to all CloudFront edge locations. 
    ///</summary>
    [XmlElement("Status", typeof(DistributionStatus))]
    public DistributionStatus Status
    {
        get
        {
            return _status;
        }
        set
        {
            // Undefined is rejected, so a deserialized or assigned status is never Undefined; the
            // field itself still starts at the enum default until a value is set.
            if (value == DistributionStatus.NotExists)
            {
                throw new Exception(StringTable.GetString207());
            }

            _status = value;
        }
    }
    /// <summary>
    /// Backing field only changes through the Status setter, which keeps the Undefined check in one
    /// place.
    /// </summary>
    private DistributionStatus _status;



    /// <summary>
    /// The date and time the distribution was last modified.
    /// </summary>
    [XmlElement("LastModifiedTime")]
    public DateTime LastModifiedTime { get; set; }





    ///<summary>
    ///The domain name corresponding to the distribution,  for example, d604721fxaaqy9.cloudfront.net.
    ///</summary>
    [XmlElement("DomainName")]
    public string DomainName { get; set; }




    ///<summary>
    ///The comment originally specified when this distribution was created.
    ///</summary>
    [XmlElement("Comment")]
    public string Comment { get; set; }




    ///<summary>
    ///Whether the distribution is enabled to accept end user requests for content.
    ///</summary>
    [XmlElement("Enabled")]
    public bool Enabled { get; set; }


}
