/*
 * Maps an XML error reply whose root element is Error onto Code, Message, RequestId and
 * BucketName, and Parse turns a raw reply string into that object. ErrorCode and ErrorMessage are
 * read-only, XML-ignored views of the same fields, so the values are not written twice when
 * serialized. Callers get null both for an empty reply and for one that cannot be deserialized.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;

[XmlRoot(ElementName = "Error")]
public class ErrorResponse2
{
  private string code;
  private string message;
  private string requestId;
  private string bucketName;

  [XmlElement("Code")]
  public string Code
  {
    get
    {
      return this.code;
    }
    set
    {
        this.code = value;
    }
  }

  [XmlElement("Message")]
  public string Message
  {
    get
    {
      return this.message;
    }
    set
    {
        this.message = value;
    }
  }

  /// <summary>The service error code (the Code element).</summary>
  [XmlIgnore]
  public string ErrorCode
  {
    get { return this.code; }
  }

  /// <summary>The service error text (the Message element).</summary>
  [XmlIgnore]
  public string ErrorMessage
  {
    get { return this.message; }
  }

  [XmlElement("RequestId")]
  public string RequestId
  {
    get
    {
      return this.requestId;
    }
    set
    {
        this.requestId = value;
    }
  }

  [XmlElement("BucketName")]
  public string BucketName
  {
    get
    {
      return this.bucketName;
    }
    set
    {
        this.bucketName = value;
    }
  }

  public static ErrorResponse2 Parse(string response)
  {
    if (string.IsNullOrEmpty(response))
      return (ErrorResponse2) null;
    try
    {
      using (StringReader stringReader = new StringReader(response))
      {
        using (XmlTextReader xmlTextReader = new XmlTextReader((TextReader) stringReader))
        {
          // With no resolver, external references in the reply, such as a DTD, are not fetched
          // during reading.
          xmlTextReader.XmlResolver = null;
          return (ErrorResponse2) new XmlSerializer(typeof (ErrorResponse2)).Deserialize((XmlReader) xmlTextReader);
        }
      }
    }
    catch
    {
      // Any failure is swallowed, such as malformed XML or a different root element. The raw reply
      // is logged at debug level and null is returned, the same result as for empty input.
      LogFacade.DebugFormat5(StringTable.GetString910(), (object) response);
      return (ErrorResponse2) null;
    }
  }
}
