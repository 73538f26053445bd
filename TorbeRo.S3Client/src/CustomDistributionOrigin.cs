using System.Text;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;
using TorbeRo.S3Client.CloudFront;

/// <summary>
/// cf:DistributionConfig cf:DistributionSummary cf:Config => cf:Origin
/// http://docs.amazonwebservices.com/AmazonCloudFront/2012-05-05/APIReference/index.html?CustomOrigin.html
/// </summary>
public class CustomDistributionOrigin : ElementBase
{
  #region Field

  private int _httpPort;
  private int _httpsPort;
  private OriginProtocolPolicy _policy;

  #endregion

  #region Property

  /// <summary>
  /// HTTP port of the origin server
  /// </summary>
  public new int GetName()
  {
    return _httpPort;
  }

  public void SetHttpPort(int value)
  {
    _httpPort = value;
  }

  /// <summary>
  /// HTTPS port of the origin server
  /// </summary>
  public int GetHttpsPort()
  {
    return _httpsPort;
  }

  public void SetHttpsPort(int value)
  {
    _httpsPort = value;
  }

  /// <summary>
  /// specifies the protocol that CloudFront uses when fetching objects from the origin server
  /// http-only means we only use http to request objects. 
  /// match-viewer, CloudFront communicates with your customer origin using HTTP or HTTPS, 
  /// depending on the protocol of the viewer request. 
  /// </summary>
  public OriginProtocolPolicy GetProtocolPolicy()
  {
    return _policy;
  }

  public void SetProtocolPolicy(OriginProtocolPolicy value)
  {
    _policy = value;
  }

  #endregion

  #region Public Method

  /// <summary>
  /// Parse custom origin configuration
  /// </summary> 
  public static CustomDistributionOrigin Parse(System.Xml.XmlReader oXmlReader)
  {
    var returnConfig = new CustomDistributionOrigin();
    while (oXmlReader.Read())
    {
      returnConfig.ReadElement(oXmlReader);

      // Each node is offered to ReadElement before the end check, so every child element is
      // consumed before the closing tag ends the loop.
      if (oXmlReader.NodeType == System.Xml.XmlNodeType.EndElement && oXmlReader.Name == Messages.StringTable.GetString219())
        return returnConfig;
    }
    // Running out of input before the closing element counts as a parse failure rather than
    // returning a partial object.
    throw ClientLibException.Create(Resources.strErrParserCustomDistributionOrigin);
  }

  #endregion

  #region Protected Method

  protected override void ReadElement(System.Xml.XmlReader oXmlReader)
  {
    var name = oXmlReader.Name;
    if (name == Messages.StringTable.GetString256())
    {
      SetHttpPort(ByteFormatter.ReadString<int>(oXmlReader, Messages.StringTable.GetString256()));
      return;
    }
    if (name == Messages.StringTable.GetString257())
    {
      SetHttpsPort(ByteFormatter.ReadString<int>(oXmlReader, Messages.StringTable.GetString257()));
      return;
    }
    if (name == Messages.StringTable.GetString258())
    {
      // Any text other than the two known values, including an empty string, maps to NA instead of
      // throwing.
      var s = ByteFormatter.Read(oXmlReader);
      if (s == Messages.StringTable.GetString259())
        this.SetProtocolPolicy(OriginProtocolPolicy.HttpOnly);
      else if (s == Messages.StringTable.GetString260())
        this.SetProtocolPolicy(OriginProtocolPolicy.MatchViewer);
      else
        this.SetProtocolPolicy(OriginProtocolPolicy.NA);
      return;
    }
    base.ReadElement(oXmlReader);
  }

  public override string ToString()
  {
    var builder = new StringBuilder();
    builder.Append(Messages.StringTable.GetString261());
    builder.Append(FormatElement());
    builder.Append(Messages.StringTable.GetString262());
    return builder.ToString();
  }

  protected override string FormatElement()
  {
    var builder = new StringBuilder();
    // The base element's fields are written first, ahead of the ports and policy.
    builder.Append(base.FormatElement());

    // Ports of zero or less are treated as unset and are left out of the output.
    if (0 < this.GetName())
      builder.AppendFormat(Messages.StringTable.GetString263(), this.GetName());

    if (0 < this.GetHttpsPort())
      builder.AppendFormat(Messages.StringTable.GetString264(), this.GetHttpsPort());

    // The policy is always written; NA falls through to the second value, so it is written the
    // same as MatchViewer.
    builder.AppendFormat(Messages.StringTable.GetString265(),
                         GetProtocolPolicy() == OriginProtocolPolicy.HttpOnly ? Messages.StringTable.GetString259() : Messages.StringTable.GetString260());
    return builder.ToString();
  }

  #endregion
}
