using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;

/// <summary>
/// The base library's small helpers for collections, streams, HTTP values and reflection. Several
/// members keep the one letter names their callers use.
/// </summary>
public static class CollectionHelper
{
    private const int CopyBufferSize = 65536;

    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// True when value equals one of the candidates.
    /// </summary>
    public static bool IsOneOf(object value, object[] candidates)
    {
        foreach (object candidate in candidates)
        {
            if (object.Equals(value, candidate))
            {
                return true;
            }
        }
        return false;
    }

    public static bool A(object value, object[] candidates)
    {
        return IsOneOf(value, candidates);
    }

    public static bool Contains(string value, params string[] candidates)
    {
        return Array.IndexOf(candidates, value) >= 0;
    }

    public static string Join<T>(string separator, IEnumerable<T> items)
    {
        StringBuilder text = new StringBuilder();
        foreach (T item in items)
        {
            if (text.Length > 0)
            {
                text.Append(separator);
            }
            text.Append(item);
        }
        return text.ToString();
    }

    public static IEnumerable<TOutput> ConvertAll<TInput, TOutput>(IEnumerable<TInput> items, Converter<TInput, TOutput> converter)
    {
        List<TOutput> result = new List<TOutput>();
        foreach (TInput item in items)
        {
            result.Add(converter(item));
        }
        return result;
    }

    /// <summary>
    /// The items in their first order, each once.
    /// </summary>
    public static IEnumerable<T> Distinct<T>(IEnumerable<T> items)
    {
        List<T> result = new List<T>();
        HashSet<T> seen = new HashSet<T>();
        foreach (T item in items)
        {
            if (seen.Add(item))
            {
                result.Add(item);
            }
        }
        return result;
    }

    public static T ChangeType<T>(object value)
    {
        Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type.IsEnum)
        {
            return (T)Enum.ToObject(type, value);
        }
        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Copies source to target until the end of source; a stopped state ends the copy with
    /// OperationCanceledException. With compress the bytes are written gzip-compressed.
    /// </summary>
    public static void CopyStream(Stream source, Stream target, CancellationState state, bool compress)
    {
        if (!compress)
        {
            CopyStream(source, target, state);
            return;
        }
        using (GZipStream zip = new GZipStream(target, System.IO.Compression.CompressionMode.Compress, true))
        {
            CopyStream(source, zip, state);
        }
    }

    public static void CopyStream(Stream source, Stream target, CancellationState state)
    {
        Copy(source, target, () => state != null && state.IsRunning);
    }

    /// <summary>
    /// The same copy for a caller that holds the token as ICancelable: it ends once Cancelled.
    /// </summary>
    public static void CopyStream(Stream source, Stream target, TorbeRo.Base.StreamImpl.ICancelable cancelable, bool compress)
    {
        if (!compress)
        {
            Copy(source, target, () => cancelable != null && cancelable.Cancelled);
            return;
        }
        using (GZipStream zip = new GZipStream(target, System.IO.Compression.CompressionMode.Compress, true))
        {
            Copy(source, zip, () => cancelable != null && cancelable.Cancelled);
        }
    }

    private static void Copy(Stream source, Stream target, Func<bool> stopped)
    {
        byte[] buffer = new byte[CopyBufferSize];
        int count;
        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            if (stopped())
            {
                throw new OperationCanceledException();
            }
            target.Write(buffer, 0, count);
        }
    }

    /// <summary>
    /// Reads until count bytes are in buffer or source ends; returns how many were read.
    /// </summary>
    public static int ReadStream(Stream source, byte[] buffer, int offset, int count)
    {
        int total = 0;
        while (total < count)
        {
            int read = source.Read(buffer, offset + total, count - total);
            if (read == 0)
            {
                break;
            }
            total += read;
        }
        return total;
    }

    public static Stream ToStream(string text)
    {
        return new MemoryStream(Encoding.UTF8.GetBytes(text ?? string.Empty), false);
    }

    /// <summary>
    /// Hexadecimal text of the bytes, lower case unless upperCase.
    /// </summary>
    public static string ToHex(byte[] bytes, bool upperCase)
    {
        if (bytes == null)
        {
            return string.Empty;
        }
        StringBuilder text = new StringBuilder(bytes.Length * 2);
        foreach (byte b in bytes)
        {
            text.Append(b.ToString(upperCase ? "X2" : "x2", CultureInfo.InvariantCulture));
        }
        return text.ToString();
    }

    public static string b(byte[] bytes)
    {
        return ToHex(bytes, false);
    }

    /// <summary>
    /// The bytes of hexadecimal text, two digits a byte.
    /// </summary>
    public static byte[] FromHex(string hex)
    {
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
        return bytes;
    }

    /// <summary>
    /// A header value that holds a line break would end the header early.
    /// </summary>
    public static bool HasLineBreak(string headerValue)
    {
        return headerValue != null && headerValue.IndexOfAny(new[] { '\r', '\n' }) >= 0;
    }

    /// <summary>
    /// The HTTP date of a header (RFC 1123), as local time.
    /// </summary>
    public static DateTime ParseHttpDate(string httpDate)
    {
        return DateTime.Parse(httpDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToLocalTime();
    }

    public static string B(DateTime time)
    {
        return ToHttpDate(time);
    }

    public static string ToHttpDate(DateTime time)
    {
        return time.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A byte count in the largest unit that keeps it at least 1 (bytes, KB, MB, GB, TB).
    /// </summary>
    public static string FormatByteSize(long bytes)
    {
        string[] units = {
            TorbeRo.Base.Properties.Resources.strBytes, TorbeRo.Base.Properties.Resources.strKB,
            TorbeRo.Base.Properties.Resources.strMB, TorbeRo.Base.Properties.Resources.strGB,
            TorbeRo.Base.Properties.Resources.strTB };
        double value = bytes;
        int unit = 0;
        while (value >= 1024 && unit < units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.CurrentCulture) + " " + units[unit];
    }

    public static string FormatUri(Uri uri)
    {
        return uri == null ? string.Empty : uri.PathAndQuery;
    }

    public static string ToFormData(CaseInsensitiveDictionary form)
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in form)
        {
            if (text.Length > 0)
            {
                text.Append('&');
            }
            text.Append(HttpUtility.UrlEncode(pair.Key)).Append('=').Append(HttpUtility.UrlEncode(pair.Value));
        }
        return text.ToString();
    }

    /// <summary>
    /// Adds the query's pairs to the url, after '?' or, when the url has a query, after '&amp;'.
    /// </summary>
    public static string AppendQuery(string url, CaseInsensitiveDictionary query)
    {
        if (query == null || query.Count == 0)
        {
            return url;
        }
        return url + (url.IndexOf('?') < 0 ? "?" : "&") + ToFormData(query);
    }

    /// <summary>
    /// "name=value&amp;name2=value2" in the dictionary's order, the values URL-encoded.
    /// </summary>
    public static string ToQueryString(CaseInsensitiveDictionary query)
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in query)
        {
            if (text.Length > 0)
            {
                text.Append('&');
            }
            text.Append(pair.Key).Append('=').Append(HttpUtility.UrlEncode(pair.Value ?? string.Empty));
        }
        return text.ToString();
    }

    /// <summary>
    /// The pairs of a query string such as "a=1&amp;b=2", decoded.
    /// </summary>
    public static NameValueCollection ParseQueryString(string query)
    {
        return HttpUtility.ParseQueryString(query ?? string.Empty);
    }

    /// <summary>
    /// The text URL-encoded for a query value.
    /// </summary>
    public static string UrlEncode(string text)
    {
        return HttpUtility.UrlEncode(text);
    }

    /// <summary>
    /// The text escaped for a URL path: every byte but the unreserved characters is %-escaped,
    /// and '/' stays, so a path keeps its segments.
    /// </summary>
    public static string EscapePath(string text)
    {
        return Uri.EscapeDataString(text).Replace("%2F", "/");
    }

    /// <summary>
    /// True when the text is a valid DNS host name.
    /// </summary>
    public static bool IsDnsName(string host)
    {
        return Uri.CheckHostName(host) == UriHostNameType.Dns;
    }

    /// <summary>
    /// An XML character reference for the character, "&amp;#N;".
    /// </summary>
    public static string ToCharReference(char c)
    {
        return "&#" + ((int)c).ToString(CultureInfo.InvariantCulture) + ";";
    }

    public static string A(DateTime time)
    {
        return ToHttpDate(time);
    }

    /// <summary>
    /// The time in UTC as ISO 8601 to the second, "yyyy-MM-ddTHH:mm:ssZ".
    /// </summary>
    public static string ToIso8601(DateTime time)
    {
        return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The time in UTC as ISO 8601 with milliseconds, "yyyy-MM-ddTHH:mm:ss.fffZ".
    /// </summary>
    public static string ToIso8601WithMilliseconds(DateTime time)
    {
        return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Lower-case hexadecimal text, two digits a byte.
    /// </summary>
    public static string B(byte[] bytes)
    {
        return ToHex(bytes, false);
    }

    public static string c(byte[] bytes)
    {
        return Convert.ToBase64String(bytes);
    }

    public static string D(byte[] bytes)
    {
        return Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// HMAC-SHA256 of the encoded data, keyed with the Base64 key.
    /// </summary>
    public static byte[] HmacSha256(Encoding encoding, string base64Key, string data)
    {
        using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(base64Key)))
        {
            return hmac.ComputeHash(encoding.GetBytes(data));
        }
    }

    /// <summary>
    /// HMAC-SHA1 of the encoded data, keyed with the encoded secret.
    /// </summary>
    public static byte[] HmacSha1(Encoding encoding, string secret, string data)
    {
        using (HMACSHA1 hmac = new HMACSHA1(encoding.GetBytes(secret)))
        {
            return hmac.ComputeHash(encoding.GetBytes(data));
        }
    }

    /// <summary>
    /// MD5 of the stream from its position to its end; the stream is left at its end.
    /// </summary>
    public static byte[] ComputeMd5(Stream stream)
    {
        using (MD5 md5 = MD5.Create())
        {
            return md5.ComputeHash(stream);
        }
    }

    public static byte[] a(Stream stream)
    {
        return ComputeMd5(stream);
    }

    /// <summary>
    /// MD5 of a stream read once to its end, without seeking.
    /// </summary>
    public static byte[] GetMD5BytesUnseekable(Stream stream)
    {
        return ComputeMd5(stream);
    }

    /// <summary>
    /// Lower-case hexadecimal MD5 of the stream from its position to its end; the stream is put back
    /// at that position.
    /// </summary>
    public static string ComputeChecksum(Stream stream)
    {
        long position = stream.Position;
        byte[] hash = ComputeMd5(stream);
        stream.Position = position;
        return ToHex(hash, false);
    }

    /// <summary>
    /// Percent-decodes the text.
    /// </summary>
    public static string UrlDecode(string text)
    {
        return Uri.UnescapeDataString(text);
    }

    /// <summary>
    /// True for the unreserved URL characters A-Z, a-z, 0-9, '-', '_', '.' and '~'.
    /// </summary>
    public static bool IsUrlSafeChar(byte b)
    {
        return (b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9')
            || b == '-' || b == '_' || b == '.' || b == '~';
    }

    /// <summary>
    /// A sorted copy of the items.
    /// </summary>
    public static List<T> Sort<T>(IEnumerable<T> items, Comparison<T> comparison)
    {
        List<T> result = new List<T>(items);
        result.Sort(comparison);
        return result;
    }

    public static TextReader ToReader(string text)
    {
        return new StringReader(text ?? string.Empty);
    }

    /// <summary>
    /// The text of the element the reader stands on; the reader ends on the element's end tag (on
    /// the element itself when it is empty), so a caller's Read loop goes on with the next sibling.
    /// </summary>
    public static string GetValue(XmlReader reader)
    {
        return reader.ReadString();
    }

    public static string ReadValue(XmlReader reader)
    {
        return GetValue(reader);
    }

    /// <summary>
    /// Reads a field, public or not, of the object, looking in its base types too.
    /// </summary>
    public static object GetFieldValue(object target, string fieldName)
    {
        FieldInfo field = FindField(target.GetType(), fieldName);
        return field == null ? null : field.GetValue(target);
    }

    public static void SetFieldValue(object target, string fieldName, object value)
    {
        FieldInfo field = FindField(target.GetType(), fieldName);
        if (field != null)
        {
            field.SetValue(target, value);
        }
    }

    private static FieldInfo FindField(Type type, string fieldName)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(fieldName, AnyInstance);
            if (field != null)
            {
                return field;
            }
        }
        return null;
    }
}
