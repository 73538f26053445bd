/*
 * Reads, builds and writes origin access identity data. ParseList walks a list element and parses
 * each identity from its own subtree into an OriginAccessIdentity2 record keyed by id.
 * CreateIdentity turns a record into an OriginAccessIdentity whose config carries only the
 * record's comment. OriginAccessIdentity and OriginAccessIdentityConfig each parse from a reader
 * positioned before their element. They write themselves as XML text assembled from string-table
 * formats, which ToUTF8 and GetStream encode. LongValueElement wraps a single long in the same
 * write-and-parse pattern.
 */
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;

/// <summary>
/// Mutable record of id, canonical user id and comment, filled by Parse and converted by
/// CreateIdentity.
/// </summary>
public class OriginAccessIdentity2
{
    private String _id;

    private String _s3CanonicalUserId;

    private String _comment;

    public String GetId()
    {
        return this._id;
    }

    public void SetId(String id)
    {
        this._id = id;
    }

    public String GetS3CanonicalUserId()
    {
        return this._s3CanonicalUserId;
    }

    public void SetS3CanonicalUserId(String s3CanonicalUserId)
    {
        this._s3CanonicalUserId = s3CanonicalUserId;
    }

    public String GetComment()
    {
        return this._comment;
    }

    public void SetComment(String comment)
    {
        this._comment = comment;
    }


    public OriginAccessIdentity CreateIdentity()
    {
        OriginAccessIdentity result = OriginAccessIdentity.FromRecord(this);
        return result;
    }



    /// <summary>
    /// Reads forward until the end tag of the enclosing identity element and returns the record. If
    /// the input ends first, it throws. The field branches match on name only, not node type.
    /// </summary>
    public static OriginAccessIdentity2 Parse(XmlReader xmlReader)
    {
        OriginAccessIdentity2 result = new OriginAccessIdentity2();

        while (xmlReader.Read())
        {
            string name = xmlReader.Name;
            if (name == null)
            {
                continue;
            }

            if (name == StringTable.GetString147())
            {
                result._id = ByteFormatter.String(xmlReader);
            }
            else if (name == StringTable.GetString244())
            {
                result._s3CanonicalUserId = ByteFormatter.String(xmlReader);
            }
            else if (name == StringTable.GetString222())
            {
                result._comment = ByteFormatter.String(xmlReader);
            }
            else if (name == StringTable.GetString245())
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    return result;
                }
            }
        }

        throw ClientLibException.Create(Resources.strFailedParseOriginAccessIdentity, new object[0]);
    }

    /// <summary>
    /// Each identity start tag is parsed through its own subtree reader. Disposing that reader
    /// leaves the outer reader on the identity's end tag, ready for the next sibling.
    /// Dictionary.Add throws ArgumentException on a duplicate id and ArgumentNullException on a
    /// null id. The method returns at the list's end tag; running out of input throws.
    /// </summary>
    public static Dictionary<String, OriginAccessIdentity2> ParseList(XmlReader xmlReader)
    {
        Dictionary<String, OriginAccessIdentity2> result = new Dictionary<string, OriginAccessIdentity2>();

        while (xmlReader.Read())
        {

            if ((xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.Name == StringTable.GetString245()))
            {
                using (XmlReader inner = xmlReader.ReadSubtree())
                {
                    OriginAccessIdentity2 originAccess = OriginAccessIdentity2.Parse(inner);
                    result.Add(originAccess._id, originAccess);
                }
            }
            if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == StringTable.GetString246()))
            {
                return result;
            }

        }
        throw ClientLibException.Create(Resources.strFailedParseOriginAccessIdentityList, new object[0]);
    }

}

/// <summary>
/// Wraps one long value. ToString places the value between two fixed string-table pieces, and
/// ToBytes and ToStream encode that text as UTF-8.
/// </summary>
public class LongValueElement
{
    private long _value;

    public long GetValue()
    {
        return this._value;
    }

    public void SetValue(long value)
    {
        this._value = value;
    }

    public byte[] ToBytes()
    {
        var encodingObj = System.Text.Encoding.UTF8;
        return encodingObj.GetBytes(ToString());
    }

    public System.IO.Stream ToStream()
    {
        System.IO.MemoryStream resultStream = new System.IO.MemoryStream(ToBytes());
        return resultStream;
    }

    public override string ToString()
    {
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        str.Append(StringTable.GetString247());
        // The format receives the stored value as its argument.
        str.AppendFormat(StringTable.GetString248(), new object[] { this._value });
        str.Append(StringTable.GetString249());
        return str.ToString();
    }

    /// <summary>
    /// Scans the reader to its end. Inside a matching element's subtree it takes the value from the
    /// first inner node with the target name. If no such node exists the value stays 0, and
    /// long.Parse throws FormatException on non-numeric text.
    /// </summary>
    public static LongValueElement Parse(XmlReader xmlReader)
    {
        LongValueElement result = new LongValueElement();

        while (xmlReader.Read())
        {
            if (xmlReader.Name == StringTable.GetString250())
            {
                using (XmlReader inner = xmlReader.ReadSubtree())
                {
                    while (inner.Read())
                    {
                        if (inner.Name == StringTable.GetString251())
                        {
                            result.SetValue(long.Parse(ByteFormatter.String(inner)));
                            break;
                        }
                    }
                }
            }
        }

        return result;
    }
}

/// <summary>
/// The constructor is protected, so instances come from Parse or FromRecord. Both fill the private
/// fields directly, since the public properties are read-only.
/// </summary>
public class OriginAccessIdentity
{
    private string m_id;
    private string m_s3CanonicalUserId;
    private
        OriginAccessIdentityConfig m_config;


    protected OriginAccessIdentity()
    {
    }

    public
        OriginAccessIdentityConfig Config
    {
        get { return m_config; }
    }

    public string Id
    {
        get { return m_id; }
    }

    public string S3CanonicalUserId
    {
        get { return m_s3CanonicalUserId; }
    }

    public static OriginAccessIdentity Parse(XmlReader reader)
    {
        OriginAccessIdentity result = new OriginAccessIdentity();

        while (reader.Read())
        {
            // Field names are matched only on start tags here, unlike the record parser.
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.GetString147())
                    result.m_id = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString244())
                    result.m_s3CanonicalUserId = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString401())
                {
                    // The finally block disposes the subtree even when config parsing throws. On
                    // success the outer reader resumes after the config element.
                    XmlReader subTree = reader.ReadSubtree();
                    try
                    {
                        result.m_config = OriginAccessIdentityConfig.Parse(subTree);
                    }
                    finally
                    {
                        if (subTree != null)
                            ((IDisposable)subTree).Dispose();
                    }
                }
            }

            // Returns at this identity's own end tag. If no such end tag is found, the loop ends
            // and the method throws.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString402())
            {
                return result;
            }
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseOriginAccessIdentity);
    }

    /// <summary>
    /// Serializes into to UTF8.
    /// </summary>
    /// <returns></returns>
    public byte[] ToUTF8()
    {
        return Encoding.UTF8.GetBytes(ToString());
    }

    /// <summary>
    /// Serialized the .ToUTF8 to stream.
    /// </summary>
    /// <returns></returns>
    public Stream GetStream()
    {
        return new MemoryStream(ToUTF8());
    }

    /// <summary>
    /// Returns the xml serialized form of .
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Writes a header formatted with one string-table value, then id, canonical user id, the
        // config's XML when present, and a closing piece. A null Id or S3CanonicalUserId formats
        // as empty text.
        StringBuilder sb = new StringBuilder();

        sb.AppendFormat(StringTable.GetString403(), StringTable.GetString385());
        sb.AppendFormat(StringTable.GetString213(), Id);
        sb.AppendFormat(StringTable.GetString404(), S3CanonicalUserId);

        if (Config != null)
            sb.Append(Config.ToString());

        sb.Append(StringTable.GetString405());

        return sb.ToString();
    }

    /// <summary>
    /// Creates instance of OAI from given record.
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    public static OriginAccessIdentity FromRecord(OriginAccessIdentity2 record)
    {
        // Copies id and canonical user id from the record. A null record throws
        // NullReferenceException.
        OriginAccessIdentity result = new OriginAccessIdentity
        {
            m_id = record.GetId(),
            m_s3CanonicalUserId = record.GetS3CanonicalUserId(),
            m_config = OriginAccessIdentityConfig.FromRecord(record)
        };

        return result;
    }
}

/// <summary>
/// Holds caller reference and comment for an identity config. The canonical user id and ETag are
/// set only through their setters and are not part of the XML text.
/// </summary>
public class OriginAccessIdentityConfig
{
    private string m_callerReference;
    private string m_comment;
    private string m_s3CanonicalUserId;


    public OriginAccessIdentityConfig()
        : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OriginAccessIdentityConfig"/> class.
    /// </summary>
    /// <param name="comment">The comment.</param>
    public OriginAccessIdentityConfig(string comment)
    {
        // Each new instance, including one created by Parse or FromRecord, gets a caller reference
        // made from the current UTC time in a string-table format.
        m_callerReference = DateTime.UtcNow.ToString(StringTable.GetString217());
        m_comment = comment;
    }

    public string CallerReference
    {
        get { return m_callerReference; }
    }

    public string Comment
    {
        get { return m_comment; }
    }

    internal void SetS3CanonicalUserId(string value)
    {
        m_s3CanonicalUserId = value;
    }

    public string S3CanonicalUserId
    {
        get { return m_s3CanonicalUserId; }
    }

    /// <summary>
    /// Parses the specified OAI config.
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    public static OriginAccessIdentityConfig Parse(XmlReader reader)
    {
        // Starts from a fresh instance, so the time-based caller reference survives when the
        // document has no caller-reference element. Branches match on name only. It returns at the
        // config's end tag and throws if input ends first.
        var result = new OriginAccessIdentityConfig();

        while (reader.Read())
        {
            string name = reader.Name;

            if (name == StringTable.GetString220())
                result.m_callerReference = ByteFormatter.ReadString(reader);
            else if (name == StringTable.GetString222())
                result.m_comment = ByteFormatter.ReadString(reader);
            else if (name == StringTable.GetString401())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    return result;
            }
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strFailedParseOriginAccessIdentityConfig);
    }

    /// <summary>
    /// Serializes into to UTF8.
    /// </summary>
    /// <returns></returns>
    public byte[] ToUTF8()
    {
        return Encoding.UTF8.GetBytes(ToString());
    }


    /// <summary>
    /// Serializess .ToUTF8 to stream.
    /// </summary>
    /// <returns></returns>
    public Stream GetStream()
    {
        return new MemoryStream(ToUTF8());
    }

    /// <summary>
    /// Serializes itself to xml.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Writes header, caller reference, comment and closing piece; S3CanonicalUserId and ETag
        // are left out.
        StringBuilder xmlBuilder = new StringBuilder();

        xmlBuilder.AppendFormat(StringTable.GetString406(), StringTable.GetString385());
        xmlBuilder.AppendFormat(StringTable.GetString228(), m_callerReference);
        xmlBuilder.AppendFormat(StringTable.GetString230(), m_comment);
        xmlBuilder.Append(StringTable.GetString407());

        return xmlBuilder.ToString();
    }

    /// <summary>
    /// Creates OAI config from given record.
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    // The ETag of the configuration as the service returned it (sent back with an update).
    private string m_etag;

    public string ETag
    {
        get { return m_etag; }
    }

    public void SetETag(string etag)
    {
        m_etag = etag;
    }

    /// <summary>
    /// Writes the same field as SetETag, so whichever of the two runs last decides ETag.
    /// </summary>
    public void SetExpectedETag(string etag)
    {
        m_etag = etag;
    }

    /// <summary>The configuration document (GetStream).</summary>
    public Stream ToStream()
    {
        return GetStream();
    }

    /// <summary>
    /// Only the comment comes from the record. Caller reference is generated by the parameterless
    /// constructor, and the canonical user id and ETag stay null.
    /// </summary>
    public static OriginAccessIdentityConfig FromRecord(OriginAccessIdentity2 record)
    {
        return new OriginAccessIdentityConfig
               { m_comment = record.GetComment() };
    }
}
