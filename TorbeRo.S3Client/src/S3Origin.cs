/*
 * Models an S3 origin whose name carries an origin access identity id behind a fixed prefix.
 * Parsing routes the name element through SetName, which strips the prefix and stores the id.
 * GetName rebuilds the prefixed form. GetAccessIdentity fetches and caches the identity object for
 * that id, and the id setter drops the cache when the id changes.
 */
using System;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;

public class S3Origin : ElementBase
{
    private string m_originAccessIdentityId;
    private OriginAccessIdentity m_accessIdentity;

    /// <summary>
    /// Hides the base GetName. It returns null when no id is set, and FormatElement then writes no
    /// name.
    /// </summary>
    public new string GetName()
    {
        if (!string.IsNullOrEmpty(OriginAccessIdentityId))
            return StringTable.GetString253() + OriginAccessIdentityId;

        return null;
    }

    /// <summary>
    /// Null clears the id. A value that starts with the prefix keeps everything from character
    /// index 34 onward, and any other value throws an ArgumentException.
    /// </summary>
    private new void SetName(string value)
    {
        if (value == null)
        {
            OriginAccessIdentityId = null;
            return;
        }

        if (value.StartsWith(StringTable.GetString253()))
        {
            OriginAccessIdentityId = value.Substring(34);
            return;
        }

        throw new ArgumentException(string.Format(StringTable.GetString408(), value));
    }

    public string OriginAccessIdentityId
    {
        get { return m_originAccessIdentityId; }
        set
        {
            // The cache is cleared on every change and on null, so the next GetAccessIdentity call
            // fetches the current id.
            if (value == null || m_originAccessIdentityId != value)
                m_accessIdentity = null;

            m_originAccessIdentityId = value;
        }
    }

    public OriginAccessIdentity GetAccessIdentity(S3Settings settings)
    {
        // A null result from the fetch is not cached, so the next call fetches again.
        if (m_accessIdentity != null)
            return m_accessIdentity;

        CloudFrontApi cfClient = S3ClientFactory.CreateSigner(settings);
        m_accessIdentity = cfClient.GetOriginAccessIdentity(OriginAccessIdentityId);
        return m_accessIdentity;
    }

    public static S3Origin Parse(XmlReader reader)
    {
        S3Origin result = new S3Origin();

        while (reader.Read())
        {
            result.ReadElement(reader);

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString218())
                return result;
        }

        throw ClientLibException.Create(TorbeRo.S3Client.Properties.Resources.strErrParseS3Origin);
    }

    protected override void ReadElement(XmlReader reader)
    {
        if (reader.Name == StringTable.GetString409())
        {
            SetName(ByteFormatter.ReadString(reader));
            return;
        }

        base.ReadElement(reader);
    }

    public override string ToString()
    {
        StringBuilder result = new StringBuilder();

        result.Append(StringTable.GetString410());
        result.Append(FormatElement());
        result.Append(StringTable.GetString411());

        return result.ToString();
    }

    protected override string FormatElement()
    {
        StringBuilder result = new StringBuilder();

        result.Append(base.FormatElement());

        if (GetName() != null)
            result.AppendFormat(StringTable.GetString412(), GetName());

        return result.ToString();
    }
}
