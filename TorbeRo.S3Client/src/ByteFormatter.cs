using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

/// <summary>
/// The S3 client's helpers for XML reading, hashing, encoding and formatting. Several members are
/// the same helper under the names different callers use (the XML text readers, the membership
/// tests, the SHA-256 hex digests).
/// </summary>
internal static class ByteFormatter
{
    private const string HexDigits = "0123456789abcdef";

    #region XML

    /// <summary>
    /// Text of the element the reader is on (XmlReader.ReadString): the reader stops on the
    /// element's end tag, so a caller's Read loop goes on after it.
    /// </summary>
    public static string ReadElementText(XmlReader reader)
    {
        return reader.ReadString();
    }

    public static string ReadElementValue(XmlReader reader) { return ReadElementText(reader); }
    public static string ReadString(XmlReader reader) { return ReadElementText(reader); }
    public static string String(XmlReader reader) { return ReadElementText(reader); }
    public static string Read(XmlReader reader) { return ReadElementText(reader); }
    public static string A(XmlReader reader) { return ReadElementText(reader); }

    /// <summary>
    /// The element's text converted to T. The name is the element the caller expects to be on.
    /// </summary>
    public static T ReadString<T>(XmlReader reader, string name)
    {
        if (reader.NodeType == XmlNodeType.Element && reader.Name != name)
        {
            throw new XmlException(name);
        }
        return (T)Convert.ChangeType(ReadElementText(reader), typeof(T), CultureInfo.InvariantCulture);
    }

    #endregion

    #region Membership

    /// <summary>True when value equals one of the candidates.</summary>
    public static bool IsOneOf(object value, object[] candidates)
    {
        foreach (object candidate in candidates)
        {
            if (Equals(value, candidate))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsAnyOf(object value, object[] candidates) { return IsOneOf(value, candidates); }
    public static bool In(object value, object[] candidates) { return IsOneOf(value, candidates); }
    public static bool A(string value, object[] candidates) { return IsOneOf(value, candidates); }

    #endregion

    #region Hashing and encoding

    public static string ToHex(byte[] data)
    {
        return ToHex(data, false);
    }

    public static string ToHex(byte[] data, bool upperCase)
    {
        StringBuilder sb = new StringBuilder(data.Length * 2);
        foreach (byte b in data)
        {
            sb.Append(HexDigits[b >> 4]).Append(HexDigits[b & 15]);
        }
        return upperCase ? sb.ToString().ToUpperInvariant() : sb.ToString();
    }

    /// <summary>One byte as two upper-case hex digits, as percent-encoding writes it.</summary>
    public static string ToHex(byte data)
    {
        return ToHex(new byte[] { data }, true);
    }

    public static string ToHexString(byte[] data) { return ToHex(data); }
    public static string ComputeHashInBase16(byte[] data) { return ToHex(data); }
    public static string b(byte[] data) { return ToHex(data); }

    public static string ToBase64(byte[] data)
    {
        return Convert.ToBase64String(data);
    }

    /// <summary>Base64 with '+', '=' and '/' replaced by '-', '_' and '~', as signed links use.</summary>
    public static string ToUrlSafeBase64(byte[] data)
    {
        return Convert.ToBase64String(data).Replace('+', '-').Replace('=', '_').Replace('/', '~');
    }

    /// <summary>Bytes of a base64 text.</summary>
    public static byte[] f(string text)
    {
        return Convert.FromBase64String(text);
    }

    public static byte[] Clone(byte[] data)
    {
        return (byte[])data.Clone();
    }

    /// <summary>
    /// Digest of the stream from its current position to its end; a seekable stream is put back
    /// where it was, so it can still be sent.
    /// </summary>
    private static byte[] Hash(HashAlgorithm algorithm, Stream stream)
    {
        using (algorithm)
        {
            long position = stream.CanSeek ? stream.Position : -1;
            byte[] hash = algorithm.ComputeHash(stream);
            if (position >= 0)
            {
                stream.Position = position;
            }
            return hash;
        }
    }

    public static byte[] ComputeMd5(Stream stream) { return Hash(MD5.Create(), stream); }
    public static byte[] ComputeMd5(byte[] data) { using (MD5 md5 = MD5.Create()) { return md5.ComputeHash(data); } }
    public static byte[] ComputeMd5(string text) { return ComputeMd5(Encoding.UTF8.GetBytes(text)); }

    public static string ComputeSha256Hex(Stream stream) { return ToHex(Hash(SHA256.Create(), stream)); }
    public static string ComputeSha256Hex(byte[] data) { using (SHA256 sha = SHA256.Create()) { return ToHex(sha.ComputeHash(data)); } }
    public static string ComputeSha256Hex(string text) { return ComputeSha256Hex(Encoding.UTF8.GetBytes(text)); }
    public static string Sha256Hex(string text) { return ComputeSha256Hex(text); }
    public static string A(Stream stream) { return ComputeSha256Hex(stream); }
    public static string A(byte[] data) { return ComputeSha256Hex(data); }

    public static byte[] ComputeHmacSha1(Encoding encoding, string key, string data)
    {
        using (HMACSHA1 hmac = new HMACSHA1(encoding.GetBytes(key)))
        {
            return hmac.ComputeHash(encoding.GetBytes(data));
        }
    }

    public static byte[] HmacSha1(Encoding encoding, string key, string data) { return ComputeHmacSha1(encoding, key, data); }

    /// <summary>True for the characters a URL carries unescaped: letters, digits and "-_.~".</summary>
    public static bool IsAllowedByte(char c)
    {
        return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~';
    }

    public static bool IsAllowedByte(byte b) { return IsAllowedByte((char)b); }

    /// <summary>The characters' UTF-8 bytes, each as %XX; a surrogate pair is passed as its two halves.</summary>
    public static string EscapeChar(params char[] c)
    {
        StringBuilder sb = new StringBuilder();
        foreach (byte b in Encoding.UTF8.GetBytes(c))
        {
            sb.Append('%').Append(ToHex(new byte[] { b }, true));
        }
        return sb.ToString();
    }

    /// <summary>Escapes every character outside the unreserved set.</summary>
    public static string UrlEncode(string text)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c < 128 && IsAllowedByte(c))
            {
                sb.Append(c);
            }
            else
            {
                sb.Append(char.IsSurrogatePair(text, i) ? EscapeChar(c, text[++i]) : EscapeChar(c));
            }
        }
        return sb.ToString();
    }

    public static string UrlDecode(string text)
    {
        return text == null ? null : Uri.UnescapeDataString(text.Replace('+', ' '));
    }

    public static string i(string text) { return UrlDecode(text); }

    /// <summary>The text unchanged; used where a value must not be escaped a second time.</summary>
    public static string IdentityText(string text)
    {
        return text;
    }

    /// <summary>"name=value" pairs joined by '&amp;', the values escaped; a null value gives the name alone.</summary>
    public static string ToQueryString(IEnumerable<KeyValuePair<string, string>> query)
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in query)
        {
            if (sb.Length > 0)
            {
                sb.Append('&');
            }
            sb.Append(UrlEncode(pair.Key));
            if (pair.Value != null)
            {
                sb.Append('=').Append(UrlEncode(pair.Value));
            }
        }
        return sb.ToString();
    }

    #endregion

    #region Streams and text

    public static Stream ToStream(string text) { return new MemoryStream(Encoding.UTF8.GetBytes(text ?? string.Empty)); }
    public static Stream ToStream(byte[] data) { return new MemoryStream(data ?? new byte[0]); }
    public static Stream C(string text) { return ToStream(text); }
    public static Stream CreateStreamFromString(string text) { return ToStream(text); }

    public static IEnumerable<string> Lines(string text)
    {
        return Lines(new StringReader(text ?? string.Empty));
    }

    public static IEnumerable<string> Lines(Stream stream)
    {
        return Lines(new StreamReader(stream));
    }

    private static IEnumerable<string> Lines(TextReader reader)
    {
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            yield return line;
        }
    }

    /// <summary>Copies to the end of the input, or until the token is cancelled.</summary>
    public static void CopyStream(Stream input, Stream output, CancelToken token, bool flush)
    {
        byte[] buffer = new byte[81920];
        int count;
        while ((token == null || !token.IsCancelled()) && (count = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, count);
        }
        if (flush)
        {
            output.Flush();
        }
    }

    public static string Join<T>(string separator, IEnumerable<T> items)
    {
        StringBuilder sb = new StringBuilder();
        foreach (T item in items)
        {
            if (sb.Length > 0)
            {
                sb.Append(separator);
            }
            sb.Append(item);
        }
        return sb.ToString();
    }

    public static List<T> Sort<T>(IEnumerable<T> items, Comparison<T> comparison)
    {
        List<T> list = new List<T>(items);
        list.Sort(comparison);
        return list;
    }

    /// <summary>A byte count in the largest unit that keeps it at 1 or more: "512 B", "1.5 KB".</summary>
    public static string FormatSize(long bytes)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB", "PB" };
        double value = bytes;
        int unit = 0;
        while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return unit == 0 ? bytes + " B" : value.ToString("0.##", CultureInfo.InvariantCulture) + " " + units[unit];
    }

    public static string Format(long bytes) { return FormatSize(bytes); }

    /// <summary>True when the host name resolves through DNS.</summary>
    public static bool IsHostResolvable(string host)
    {
        try
        {
            return Dns.GetHostAddresses(host).Length > 0;
        }
        catch (Exception)
        {
            return false;
        }
    }

    #endregion

    #region Dates

    /// <summary>The RFC 1123 form HTTP headers carry, in UTC.</summary>
    public static string FormatHttpDate(DateTime time)
    {
        return time.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
    }

    public static string FormatRfc822(DateTime time) { return FormatHttpDate(time); }
    public static string FormatDate(DateTime time) { return FormatHttpDate(time); }

    /// <summary>The basic ISO 8601 time stamp signature version 4 uses, in UTC.</summary>
    public static string FormatAmzDate(DateTime time)
    {
        return time.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
    }

    public static string ToAwsDateTime(DateTime time) { return FormatAmzDate(time); }

    /// <summary>The date part of the signature version 4 credential scope.</summary>
    public static string FormatDateStamp(DateTime time)
    {
        return time.ToUniversalTime().ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    }

    public static string ToDateStamp(DateTime time) { return FormatDateStamp(time); }

    /// <summary>Extended ISO 8601 in UTC with milliseconds.</summary>
    public static string FormatToISO8601(DateTime time)
    {
        return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
    }

    public static string ToIso8601(DateTime time) { return FormatToISO8601(time); }

    public static DateTime ParseFromISO8601(string text)
    {
        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }

    public static DateTime A(string text) { return ParseFromISO8601(text); }

    #endregion
}
