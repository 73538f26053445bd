using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using TorbeRo.Base.Exceptions;

/// <summary>
/// Reading helpers of the part's reply parsers. An element's value is read up to its own end tag,
/// and the reader is left there, so a parser's checks that follow see that end tag.
/// </summary>
internal static class XmlReaderHelper
{
    /// <summary>
    /// The text of the element the reader is on; an empty element gives an empty string.
    /// </summary>
    public static string ReadString(XmlReader reader)
    {
        if (reader.NodeType != XmlNodeType.Element)
            return reader.Value;
        if (reader.IsEmptyElement)
            return string.Empty;
        int depth = reader.Depth;
        StringBuilder text = new StringBuilder();
        while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
        {
            if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA || reader.NodeType == XmlNodeType.SignificantWhitespace || reader.NodeType == XmlNodeType.Whitespace)
                text.Append(reader.Value);
        }
        return text.ToString();
    }

    /// <summary>
    /// The value of the element named name converted to T when the reader is on it, else default(T).
    /// </summary>
    public static T ReadString<T>(XmlReader reader, string name)
    {
        if (reader.NodeType != XmlNodeType.Element || reader.Name != name)
            return default(T);
        return (T)Convert.ChangeType(ReadString(reader), typeof(T), CultureInfo.InvariantCulture);
    }

    public static string Read(XmlReader reader)
    {
        return ReadString(reader);
    }

    /// <summary>
    /// Sets target to the value of the element named name when the reader is on it; else leaves it.
    /// </summary>
    public static void Read(XmlReader reader, string name, ref string target)
    {
        if (reader.NodeType == XmlNodeType.Element && reader.Name == name)
            target = ReadString(reader);
    }

    /// <summary>
    /// When the reader is on the element named name, its value goes to value and is thrown as the
    /// reply's fault.
    /// </summary>
    public static void ThrowIfContains(XmlReader reader, string name, ref string value)
    {
        if (reader.NodeType == XmlNodeType.Element && reader.Name == name)
        {
            value = ReadString(reader);
            throw new ClientLibException(value);
        }
    }

    public static string GetCurrentNodeString(XmlReader reader)
    {
        return ReadString(reader);
    }

    public static string A(XmlReader reader)
    {
        return ReadString(reader);
    }

    /// <summary>
    /// True when name is one of the two end tags that close the reply.
    /// </summary>
    public static bool IsSelfCloseTag(string name, string first, string second)
    {
        return name == first || name == second;
    }

    /// <summary>
    /// The MD5 checksum of the stream from its position to its end.
    /// </summary>
    public static byte[] ComputeMd5(Stream stream)
    {
        using (MD5 md5 = MD5.Create())
        {
            return md5.ComputeHash(stream);
        }
    }
}
