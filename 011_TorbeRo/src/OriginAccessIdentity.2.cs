using System;
using System.IO;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;

/// <summary>
/// Read-only view of an origin access identity; instances come only from Parse or FromRecord.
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
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.GetString147())
                    result.m_id = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString244())
                    result.m_s3CanonicalUserId = ByteFormatter.ReadString(reader);
                else if (reader.Name == StringTable.GetString401())
                {
                    // The config is read through a subtree so its parser cannot read past its own
                    // element.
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
        // UTF-8 bytes of ToString; GetStream wraps a fresh copy each call, so the caller owns and
        // disposes it.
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
        StringBuilder sb = new StringBuilder();

        // The first format argument is shared with the config and distribution serializers.
        sb.AppendFormat(StringTable.GetString403(), StringTable.GetString385());
        sb.AppendFormat(StringTable.GetString213(), Id);
        sb.AppendFormat(StringTable.GetString404(), S3CanonicalUserId);

        // The nested config is written only when present; a null Id or canonical user id formats
        // as empty.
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
        OriginAccessIdentity result = new OriginAccessIdentity
        {
            m_id = record.GetId(),
            m_s3CanonicalUserId = record.GetS3CanonicalUserId(),
            m_config = OriginAccessIdentityConfig.FromRecord(record)
        };

        return result;
    }
}

public class OriginAccessIdentityConfig
{
    private string m_callerReference;
    private string m_comment;
    private string m_s3CanonicalUserId;


    /// <summary>
    /// Every new config, including one about to be parsed, gets a caller reference built from the
    /// current UTC time.
    /// </summary>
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
        // The caller reference comes from the current UTC time, so configs made at different
        // moments get distinct references.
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
        // The defaulted caller reference is overwritten only if the XML contains one.
        var result = new OriginAccessIdentityConfig();

        while (reader.Read())
        {
            string name = reader.Name;

            // Matches by name on any node type, so text reads start on the element nodes.
            if (name == StringTable.GetString220())
                result.m_callerReference = ByteFormatter.ReadString(reader);
            else if (name == StringTable.GetString222())
                result.m_comment = ByteFormatter.ReadString(reader);
            else if (name == StringTable.GetString401())
            {
                // The start tag of the same name is ignored; only its end tag ends the parse.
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
        StringBuilder xmlBuilder = new StringBuilder();

        // Serializes only caller reference and comment; the canonical user id is never written.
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
    public static OriginAccessIdentityConfig FromRecord(OriginAccessIdentity2 record)
    {
        // Takes only the comment; the caller reference comes from the constructor's current-time
        // default.
        return new OriginAccessIdentityConfig
               { m_comment = record.GetComment() };
    }
}
