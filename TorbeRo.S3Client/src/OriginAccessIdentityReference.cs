/*
 * Holds a bucket string and a name, with a completeness flag that gates serialization. ToString
 * returns empty text until the flag is true. Parse sets the flag only after reaching the closing
 * element, so a partially parsed reference never yields XML. Both constructors leave the flag
 * false, so a reference built in code must call SetComplete(true) before ToBytes or ToStream
 * produce anything. ToBytes and ToStream encode ToString as UTF-8.
 */
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;
using System;
using System.Linq;
using System.Text;
using System.Xml;

public class OriginAccessIdentityReference
{
    private string _bucket;

    private string _prefix;

    private bool _complete;

    public OriginAccessIdentityReference()
    {

    }

    public OriginAccessIdentityReference(string bucket, string prefix)
    {
        this._bucket = bucket;
        SetName(prefix);
    }

    public string GetFolder()
    {
        if (String.IsNullOrEmpty(this._bucket))
            return String.Empty;

        // Returns the text before the last separator, and empty when the separator is absent or at
        // index 0. After SetFolder("a"), the stored string is "a" plus the separator, LastIndexOf
        // returns 1, and Substring(0, 1) gives back "a".
        int index = _bucket.LastIndexOf(StringTable.GetString237());

        if (index > 0)
        {
            return _bucket.Substring(0, index);
        }
        return String.Empty;
    }

    public void SetFolder(string value)
    {
        // Null or empty input leaves the bucket string unchanged instead of clearing it.
        if (String.IsNullOrEmpty(value))
        {
            return;
        }
        _bucket = value + StringTable.GetString237();
    }

    public string GetName()
    {
        return this._prefix;
    }

    public void SetName(string prefix)
    {
        this._prefix = prefix;
    }

    public bool GetComplete()
    {
        return this._complete;
    }

    public void SetComplete(bool complete)
    {
        this._complete = complete;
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
        // An incomplete reference yields an empty string, so ToBytes returns zero bytes.
        if (GetComplete() != true) return String.Empty;

        System.Text.StringBuilder str = new System.Text.StringBuilder();
        str.Append(StringTable.GetString238());
        str.AppendFormat(StringTable.GetString239(), this._bucket);
        str.AppendFormat(StringTable.GetString240(), this.GetName());
        str.Append(StringTable.GetString241());
        return str.ToString();
    }

    public static OriginAccessIdentityReference Parse(XmlReader xmlReader)
    {
        OriginAccessIdentityReference result = new OriginAccessIdentityReference();
        result.SetComplete(false);

        while (xmlReader.Read())
        {
            string name = xmlReader.Name;
            if (name == null)
            {
                continue;
            }

            if (name == StringTable.GetString242())
            {
                // Assigned directly, not through SetFolder, so no separator is appended to the
                // parsed value.
                result._bucket = ByteFormatter.String(xmlReader);
            }
            else if (name == StringTable.GetString243())
            {
                result.SetName(ByteFormatter.String(xmlReader));
            }
            else if (name == StringTable.GetString224())
            {
                // Branches match on name only, so the closing element must be an end tag to
                // finish. Reaching the end of input first throws.
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    result.SetComplete(true);
                    return result;
                }
            }
        }

        throw ClientLibException.Create(Resources.strFailedParseDistributionConfig, new object[0]);
    }
}
