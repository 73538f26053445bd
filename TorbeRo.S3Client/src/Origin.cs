/*
 * XML-serializable distribution origin holding an id, a domain name and either an S3 or a custom
 * origin configuration. The domain name is stored without a string-table suffix, which is added
 * again on output only while the S3 configuration is set, so DomainName depends on which
 * configuration is active. ActiveConfig switches between the two by clearing both first.
 */
using System.Xml.Serialization;
using App.Strings;

[System.Serializable]
[XmlRootAttribute("Items")]
public class Origin
{
  #region  Field 
  private string sBucketAlias;
  private string oId;

  private S3OriginConfig oS3OriginConfig;
  private CustomOriginConfig oCustomOriginConfig;

  #endregion

  #region Property

  [XmlElement("Id")]
  public string Id
  {
    get { return oId; }
    set { oId = value; }
  }

  [XmlElement("DomainName")]
  public string DomainName
  {
    get
    {
      // A custom origin's domain is returned as stored, without the suffix.
      if (!IsS3Origin) 
        return sBucketAlias;

      return sBucketAlias + Messages.StringTable.GetString237();
    }
    set
    {
      // Everything from the last suffix occurrence on is removed; a value without it is kept
      // whole, and a null value throws.
      int pos = value.LastIndexOf(Messages.StringTable.GetString237());
      sBucketAlias = pos == -1 ? value : value.Substring(0, pos);
    }
  }

  [XmlElement("S3OriginConfig")]
  public S3OriginConfig S3Config
  {
    get { return this.oS3OriginConfig; }
    set { this.oS3OriginConfig = value; }
  }

  [XmlElement("CustomOriginConfig")]
  public CustomOriginConfig CustomConfig
  {
    get { return this.oCustomOriginConfig; }
    set { this.oCustomOriginConfig = value; }
  }

  [XmlIgnore]
  public OriginBase ActiveConfig
  {
    get
    {
      // S3 takes precedence if both were set separately through S3Config and CustomConfig.
      if(S3Config != null)
        return S3Config;

      if(CustomConfig != null)
        return CustomConfig;
		
      return null;
    }
    set
    {
      // Clearing both first keeps at most one set; null goes through the cast below and leaves
      // both cleared, while an OriginBase subtype that is neither config throws
      // InvalidCastException.
      S3Config = null;
      CustomConfig = null;
      
      if(value is S3OriginConfig)
      {
        this.S3Config = (S3OriginConfig)value;
      }
      else
      {
        this.CustomConfig = (CustomOriginConfig)value;
      }
    }	  
  }

  /// <summary>
  /// Just S3 bucket name without aws url
  /// </summary>
  [XmlIgnore]
  public string BaseDomainName
  {
    get { return sBucketAlias; }
    set { sBucketAlias = value; }
  }

  [XmlIgnore]
  public string FullDomainName
  {
    // Same value as DomainName, suffixed only for S3 origins.
    get { return DomainName; }
  }

  [XmlIgnore]
  public bool IsS3Origin
  {
    get { return null != this.S3Config; }
  }

  #endregion

  #region Constructor

  public Origin()
  {
  }

  #endregion
}
