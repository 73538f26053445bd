/*
 * Holds the fields of an XML error body whose root element is Error, filled in by XmlSerializer.
 * Parse turns a response string into an instance and returns null for empty input or for any
 * deserialization failure, logging the failure when info logging is on. Callers must therefore
 * handle a null result and not expect an exception.
 */
using System;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Azure XML Error
/// </summary>
[XmlRoot(ElementName = "Error")]
public class ErrorResponse
{
    private String code;
    /// <summary>
    /// Error Code
    /// </summary>
    [XmlElement("Code")]
    public String Code
    {
        get
        {
            return code;
        }
        set
        {
            this.code = value;
        }
    }

    private String message;
    /// <summary>
    /// Error Message
    /// </summary>
    [XmlElement("Message")]
    public String Message
    {
        get
        {
            return message;
        }
        set
        {
            this.message = value;
        }
    }

    private String sourceAccountName;
    /// <summary>
    /// Name of source Azure account
    /// </summary>
    [XmlElement("SourceAccountName")]
    public String SourceAccountName
    {
        get
        {
            return sourceAccountName;
        }
        set
        {
            this.sourceAccountName = value;
        }
    }

    private String destinationAccountName;
    /// <summary>
    /// Name of destination Azure account
    /// </summary>
    [XmlElement("DestinationAccountName")]
    public String DestinationAccountName
    {
        get
        {
            return destinationAccountName;
        }
        set
        {
            destinationAccountName = value;
        }
    }

    private String authenticationErrorDetail;

    /// <summary>
    /// Authentication error detail
    /// </summary>
    [XmlElement("AuthenticationErrorDetail")]
    public String AuthenticationErrorDetail
    {
        get
        {
            return authenticationErrorDetail;
        }
        set
        {
            authenticationErrorDetail = value;
        }
    }

    /// <summary>
    /// .ctor
    /// </summary>
    public ErrorResponse()
    { }

    /// <summary>
    /// Deserializes a string into an <see cref="ErrorResponse"/> object
    /// </summary>
    /// <param name="xmlString"></param>
    /// <returns><em>Null</em> if XML deserializer is failed</returns>
    public static ErrorResponse Parse(String xmlString)
    {
        // Null or empty bodies return null without creating a serializer.
        if (string.IsNullOrEmpty(xmlString )) 
            return null;

        using (StringReader strReader = new StringReader(xmlString))
        using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(strReader))
        {
            // Input that contains a DTD raises an exception on read, which the catch below turns
            // into a null result. With no resolver, no external resources are fetched.
            reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            reader.XmlResolver = null;
            System.Xml.Serialization.XmlSerializer xser = new System.Xml.Serialization.XmlSerializer(typeof(ErrorResponse));
            try
            {
                // Throws if the root element is not Error or the text is not well-formed XML; both
                // cases end in the catch.
                return (ErrorResponse)xser.Deserialize(reader);
            }
            catch (Exception e)
            {
                // The whole raw body is written into the message, and only when info logging is
                // enabled.
                if (Logger.InfoEnabled)
                {
                    Logger.Info(String.Format(Localization.ServiceNames.ErrorXmlDeserializeFailed, xmlString), e);
                }
                return null;
            }
        }
    }
}
