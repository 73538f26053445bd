/*
 * Abstract base for XML-backed elements that carry a name string: subclasses override ReadElement
 * to handle their own element names and fall back to it for the name element, and override
 * FormatElement, adding their output after the name fragment it builds.
 */
using System.Text;
using App.Strings;

public abstract class ElementBase
{
  #region Field

  private string _dnsName;

  #endregion

  #region Property

  /// <summary>
  /// Bucket URL - s3.amazonaws.com
  /// </summary>
  public string GetName()
  {
    return _dnsName;
  }

  public void SetName(string value)
  {
    _dnsName = value;
  }

  #endregion

  #region Protected Method

  protected virtual void ReadElement(System.Xml.XmlReader oXmlReader)
  {
    // Only the reader's current node name is checked, so a subclass calls this once per node while
    // it walks the reader; other names are ignored.
    if (oXmlReader.Name == Messages.StringTable.GetString254())
      SetName(ByteFormatter.Read(oXmlReader));
  }

  protected virtual string FormatElement()
  {
    var builder = new StringBuilder();

    // A null name still formats, as empty text, so the fragment is always emitted.
    builder.AppendFormat(Messages.StringTable.GetString255(), GetName());

    return builder.ToString();
  }

  #endregion

  #region Constructor

  protected ElementBase()
  {
  }

  #endregion
}
