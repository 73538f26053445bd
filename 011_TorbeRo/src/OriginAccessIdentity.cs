using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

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
    /// Expects a reader positioned before the identity element; returns at that element's end tag.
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

        // Reached only when input ends before the closing tag.
        throw ClientLibException.Create(Resources.strFailedParseOriginAccessIdentity, new object[0]);
    }

    public static Dictionary<String, OriginAccessIdentity2> ParseList(XmlReader xmlReader)
    {
        Dictionary<String, OriginAccessIdentity2> result = new Dictionary<string, OriginAccessIdentity2>();

        while (xmlReader.Read())
        {

            if ((xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.Name == StringTable.GetString245()))
            {
                // ReadSubtree confines Parse to one identity; disposing it moves the outer reader
                // to that element's end.
                using (XmlReader inner = xmlReader.ReadSubtree())
                {
                    OriginAccessIdentity2 originAccess = OriginAccessIdentity2.Parse(inner);
                    // Dictionary.Add throws ArgumentException on a duplicate id and
                    // ArgumentNullException when the id element was missing.
                    result.Add(originAccess._id, originAccess);
                }
            }
            // Returns at the list's end tag; nested entries were already consumed by the subtree.
            if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == StringTable.GetString246()))
            {
                return result;
            }

        }
        throw ClientLibException.Create(Resources.strFailedParseOriginAccessIdentityList, new object[0]);
    }

}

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
        // The format gets no arguments, so the stored value is never written; output is fixed
        // text.
        str.AppendFormat(StringTable.GetString248(), new object[0]);
        str.Append(StringTable.GetString249());
        return str.ToString();
    }

    public static LongValueElement Parse(XmlReader xmlReader)
    {
        LongValueElement result = new LongValueElement();

        // Reads to the end of input; when the element or child is absent the value stays 0.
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
                            // long.Parse throws on empty or non-numeric text and on values outside
                            // the long range.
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
