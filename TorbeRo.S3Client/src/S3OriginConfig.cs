/*
 * XML-serializable S3 origin configuration that keeps the access identity without a string-table
 * prefix and puts the prefix back only in the serialized form; AccessIdentityRaw reads and writes
 * the stored form directly.
 */
using System;
using System.Xml.Serialization;
using App.Strings;

/// <summary>
/// S3 origin class - S3 bucket is used as origin server for CloudFront
/// </summary>
[Serializable]
public class S3OriginConfig : OriginBase
{
  #region Field
  private const string OriginAccessIdentityPrefix = "origin-access-identity/cloudfront/";

  private string _originAccessIdentity;
  #endregion

  #region Property  

  [XmlElement("OriginAccessIdentity")]
  public string AccessIdentity
  {
    get
    {
      // A null or empty identity serializes as an empty string, never as the bare prefix.
      if (string.IsNullOrEmpty(_originAccessIdentity)) return string.Empty;
      return Messages.StringTable.GetString253() + _originAccessIdentity;
    }
    set
    {
      // The prefix is stripped once when present; a null value throws here.
      if (value.StartsWith(Messages.StringTable.GetString253()))
        _originAccessIdentity = value.Substring(Messages.StringTable.GetString253().Length);
      else
        _originAccessIdentity = value;
    }
  }

  [XmlIgnore]
  public string AccessIdentityRaw
  {
    get { return _originAccessIdentity; }
    set { _originAccessIdentity = value; }
  }  

  #endregion

  #region Contructors  

  public S3OriginConfig()
  {
    // Starts empty so AccessIdentity returns an empty string until a value is set.
    AccessIdentityRaw = String.Empty;
  }    

  #endregion
}
