/*
 * XML-serializable distribution settings for an S3 origin, adding the S3 origin element and the
 * trusted signers element to the members inherited from DistributionConfigBase.
 */
using System.Xml.Serialization;

[System.Serializable]
public class S3DistributionConfig : DistributionConfigBase
{
  #region Field

  private S3Origin2 oOriginAccessIdentities;
  private TrustedSigners2 oTrustedSignerS3;

  #endregion

  #region Property

  [XmlElement("S3Origin")]
  public S3Origin2 OriginInfo
  {
    get { return oOriginAccessIdentities; }
    set { oOriginAccessIdentities = value; }
  }

  [XmlElement("TrustedSigners")]
  public TrustedSigners2 Signers
  {
    get { return oTrustedSignerS3; }
    set { oTrustedSignerS3 = value; }
  }

  #endregion
}
