/*
 * XML-serializable classes that mirror a verified-address listing reply. The root holds a result
 * element and a metadata element, the result holds a VerifiedEmailAddresses array of member
 * elements, and each member's text becomes one EmailAddress. Parse hands an IXmlResponse to the
 * generic XmlResponseParser, which deserializes the body into this root type.
 * GetVerifiedEmailAddresses then flattens the nested objects into a plain list of strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TorbeRo.S3Client.SES;

[Serializable]
[XmlType(AnonymousType = true, Namespace = "http://ses.amazonaws.com/doc/2010-12-01/")]
[XmlRoot(Namespace = "http://ses.amazonaws.com/doc/2010-12-01/", IsNullable = false)]
public class ListVerifiedEmailAddressesResponse
{
    private VerifiedEmailAddressesResult listVerifiedEmailAddressesResultField;

    private ResponseMetadata2 responseMetadataField;

    /// <remarks/>
    [XmlElement("ListVerifiedEmailAddressesResult", typeof(VerifiedEmailAddressesResult))]
    public VerifiedEmailAddressesResult ListVerifiedEmailAddressesResult
    {
        get
        {
            return this.listVerifiedEmailAddressesResultField;
        }
        set
        {
            this.listVerifiedEmailAddressesResultField = value;
        }
    }

    /// <remarks/>
    [XmlElement("ResponseMetadata", typeof(ResponseMetadata2))]
    public ResponseMetadata2 ResponseMetadata
    {
        get
        {
            return this.responseMetadataField;
        }
        set
        {
            this.responseMetadataField = value;
        }
    }

    /// <summary>
    /// The serializer is built with the response's Name as its default namespace, so the body's
    /// elements must sit in that namespace to bind.
    /// </summary>
    public static ListVerifiedEmailAddressesResponse Parse(IXmlResponse response) {
        return XmlResponseParser<ListVerifiedEmailAddressesResponse>.Parse(response);
    }
    /// <summary>
    /// Copies each Address in document order into a new list, so edits to the returned list don't
    /// touch the parsed result; for example, two member elements with texts "one" and "two" give
    /// ["one", "two"]. If the result element or its array was absent, one of the two properties is
    /// null and this throws NullReferenceException.
    /// </summary>
    public IList<string> GetVerifiedEmailAddresses() {
        List<string> result = new List<string>();
        this.ListVerifiedEmailAddressesResult.EmailAddresses.ForEach(delegate(EmailAddress item) {
            result.Add(item.Address);
            });
        return result;
        }
}

[Serializable]
[XmlType(AnonymousType = true, Namespace = "http://ses.amazonaws.com/doc/2010-12-01/")]

public class VerifiedEmailAddressesResult
{
    /// <summary>
    /// An empty VerifiedEmailAddresses element deserializes to an empty list, while a missing one
    /// leaves this null.
    /// </summary>
    private List<EmailAddress> verifiedEmailAddressesField;

    /// <remarks/>
    [XmlArray("VerifiedEmailAddresses")]
    [XmlArrayItem("member", typeof(EmailAddress))]
    public List<EmailAddress> EmailAddresses
    {
        get
        {
            return this.verifiedEmailAddressesField;
        }
        set
        {
            this.verifiedEmailAddressesField = value;
        }
    }
}

[Serializable]
[XmlType(AnonymousType = true, Namespace = "http://ses.amazonaws.com/doc/2010-12-01/")]
public class EmailAddress
{
    /// <summary>
    /// Filled from the member element's inner text through the [XmlText] Address property, not from
    /// a child element.
    /// </summary>
    private string valueField;

    /// <remarks/>
    [XmlText]
    public string Address
    {
        get
        {
            return this.valueField;
        }
        set
        {
            this.valueField = value;
        }
    }
}

[Serializable]
[XmlType(AnonymousType = true, Namespace = "http://ses.amazonaws.com/doc/2010-12-01/")]
public class ResponseMetadata2
{
    /// <summary>
    /// RequestId is read as a Guid, so RequestId text that isn't in GUID form makes Deserialize
    /// throw.
    /// </summary>
    private Guid requestIdField;

    /// <remarks/>
    public Guid RequestId
    {
        get
        {
            return this.requestIdField;
        }
        set
        {
            this.requestIdField = value;
        }
    }
}
