/*
 * Builds the parts of an AWS Signature Version 4 signature. A caller sorts headers with
 * CreateSortedHeaders, writes the canonical request, turns it into the string to sign, derives the
 * signature with ComputeSignature and formats the Authorization value. The same sorted dictionary
 * and the same nowUTC, region and service must reach every step, because the signed header list
 * and the date scope are written in several places and must agree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security.Cryptography;
using App.Strings;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public static class SigV4Signer
{
    internal const String SigningAlgorithm = @"AWS4-HMAC-SHA256";
    /// <summary>
    /// Hex SHA-256 of a zero-length array, computed once when the type loads, for use as the
    /// payload hash of bodies with no content.
    /// </summary>
    internal static String EmptyPayloadHash =
        ByteFormatter.ToHexString(
            CryptoHelper.CreateSha256().ComputeHash(new Byte[0])
        );

    /// <summary>
    /// The string-key overload UTF-8 encodes the key and starts the key chain; the byte-key
    /// overload takes each HMAC result as the next key.
    /// </summary>
    private static Byte[] HmacSHA256(String key, String input)
    {
        var dataBytes = System.Text.Encoding.UTF8.GetBytes(input);
        var keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
        var hmacMessageAuthenticationCode = new HMACSHA256(keyBytes);

        return hmacMessageAuthenticationCode.ComputeHash(dataBytes);
    }
    private static Byte[] HmacSHA256(Byte[] keyBytes, String input)
    {
        var dataBytes = System.Text.Encoding.UTF8.GetBytes(input);
        var hmacMessageAuthenticationCode = new HMACSHA256(keyBytes);

        return hmacMessageAuthenticationCode.ComputeHash(dataBytes);
    }

    /// <summary>
    /// Writes the lowercased names, each followed by ';', then drops the last character, which is
    /// the trailing ';' only when headers is non-empty; CreateSortedHeaders always adds the host
    /// entry.
    /// </summary>
    private static void AppendSignedHeaders(System.Text.StringBuilder builder, CaseInsensitiveDictionary headers)
    {
        foreach(var key in headers.Keys)
        {
            builder.Append(key.ToLower());
            builder.Append(';');
        }
        builder.Remove(builder.Length - 1, 1);
    }

    /// <summary>
    /// Letters, digits and -_.~ pass through unchanged, and every other character is written as its
    /// UTF-8 bytes, each as the StringTable prefix followed by ByteFormatter.ToHex of the byte.
    /// With path true, the default, '/' is encoded too; with false it is kept.
    /// </summary>
    public static String UriEncode(String data, Boolean path = true)
    {
        var encoded = new System.Text.StringBuilder();
        var unreserved_characters = String.Concat(
            "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789",
            "-_.~"
        );

        for (var i = 0; i < data.Length; i++)
        {
            var symbol = data[i];
            if (unreserved_characters.IndexOf(symbol) != -1)
            {
                encoded.Append(symbol);
            }
            else if (symbol == '/')
            {
                if (path)
                    encoded.Append(StringTable.EncodedSlash());
                else
                    encoded.Append(symbol);
            }
            else
            {
                // A surrogate pair is encoded as one code point, and ++i skips its low half.
                // Example: 'é' yields two UTF-8 bytes, so two prefixed hex pairs; an emoji pair
                // yields four.
                var symbolArray = Char.IsSurrogatePair(data, i) ? new char[] { symbol, data[++i] } : new char[] { symbol };
                var utf8EncodedByteArray = System.Text.Encoding.UTF8.GetBytes(symbolArray);

                foreach (var byteElement in utf8EncodedByteArray)
                    encoded.Append(StringTable.GetString70()).Append(ByteFormatter.ToHex(byteElement));
            }
        }

        return encoded.ToString();
    }

    public static String BuildCanonicalRequest(
        CaseInsensitiveDictionary headers,
        List<String> parameters,
        String        method,
        String        path,
        String    reserved,
        String     payload,
        Boolean allowEmptyPath = false
    ){
        var requestBuilder = new System.Text.StringBuilder();

        requestBuilder.Append(method);
        requestBuilder.Append('\n');
        // With allowEmptyPath the path gets a leading '/', so a null or empty path becomes "/";
        // otherwise path is written exactly as given.
        if (allowEmptyPath)
        {
            requestBuilder.Append('/');
            if (!String.IsNullOrEmpty(path))
                requestBuilder.Append(path);
        }
        else
        {
            requestBuilder.Append(path);
        }
        requestBuilder.Append('\n');

        // Parameters are joined with '&' in list order without sorting, so the caller sets their
        // order; null gives an empty query line.
        if (parameters != null)
        {
            for (var i = 0; i < parameters.Count; i++)
            {
                requestBuilder.Append(parameters[i]);
                if (i != parameters.Count - 1)
                    requestBuilder.Append('&');
            }
        }
        requestBuilder.Append('\n');

        // Names are lowercased and values trimmed; CreateSortedHeaders inserts the keys in sorted
        // order for this loop.
        foreach (var key in headers.Keys)
        {
            requestBuilder.Append(key.ToLower());
            requestBuilder.Append(':');
            requestBuilder.Append(headers[key].Trim());
            requestBuilder.Append('\n');
        }
        requestBuilder.Append('\n');

        AppendSignedHeaders(requestBuilder, headers);

        requestBuilder.Append('\n');
        requestBuilder.Append(payload);

        return requestBuilder.ToString();
    }

    public static void AddAuthorizedHeader(
        QueryBuilder  urlResolver,
        List<String> parameters,
        String        name,
        String       value
    ){
        // The raw value goes to the query builder, while the list gets the name plus the encoded
        // value, with '/' encoded; the name itself is not encoded.
        urlResolver.Add(name, value);
        parameters.Add(name + StringTable.QueryValueSeparator() + UriEncode(value, true));
    }

    /// <summary>
    /// Copies every request header, adds host under HeaderKey24, then rebuilds the dictionary with
    /// its keys inserted in ordinal case-insensitive order.
    /// </summary>
    public static CaseInsensitiveDictionary CreateSortedHeaders(WebHeaderCollection headers, String host)
    {
        Comparison<String> comparison = (x, y) => String.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        var result = new CaseInsensitiveDictionary(false);

        foreach (String key in headers.Keys)
        {
            var value = headers[key];
            result.Add(key, value);
        }
        result.Add(HeaderNames.HeaderKey24, host);

        var sorted = new CaseInsensitiveDictionary(false);
        foreach (var key in ByteFormatter.Sort<String>(result.Keys, comparison))
            sorted.Add(key, result[key]);

        return sorted;
    }

    /// <summary>
    /// Returns the full string to sign: the StringTable algorithm line, the amz timestamp, a
    /// newline, the date/region/service scope with its suffix, then the hex SHA-256 of the
    /// canonical request.
    /// </summary>
    public static String BuildStringToSignPrefix(DateTime nowUTC, String datacenter, String canonicalRequest, String awsService)
    {
        var result = new System.Text.StringBuilder(StringTable.StringToSignAlgorithmLine());
        result.Append(ByteFormatter.FormatAmzDate(nowUTC));
        result.Append('\n');
        result.Append(ByteFormatter.FormatDateStamp(nowUTC));
        result.Append('/');
        result.Append(datacenter);
        result.Append('/');
        result.Append(awsService);
        result.Append(StringTable.CredentialScopeSuffix());
        result.Append(ByteFormatter.Sha256Hex(canonicalRequest));

        return result.ToString();
    }

    public static String ComputeSignature(
        String      secretKey,
        String   stringToSign,
        DateTime     nowUTC,
        String     datacenter,
        String    awsService
    ){
        // The prefixed secret keys an HMAC of the date stamp, whose result keys the region, then
        // the service, then the terminator, and the final key signs stringToSign. A nowUTC on a
        // different day than in the string to sign gives a signature that does not match.
        var dataKey = HmacSHA256(
            StringTable.SigningKeyPrefix() + secretKey,
            ByteFormatter.FormatDateStamp(nowUTC)
        );
        var dateRegionKey = HmacSHA256(dataKey, datacenter);
        var dateRegionServiceKey = HmacSHA256(dateRegionKey, awsService);
        var signingKey = HmacSHA256(dateRegionServiceKey, StringTable.ScopeTerminator());
        var signature = HmacSHA256(signingKey, stringToSign);

        return ByteFormatter.ToHexString(signature);
    }

    public static String BuildAuthorizationHeader(
        CaseInsensitiveDictionary headers,
        String   signature,
        String accessKeyID,
        DateTime    nowUTC,
        String  datacenter,
        String  awsService
    ){
        // headers must be the same dictionary used for the canonical request, so both signed
        // header lists match.
        var authorization = new System.Text.StringBuilder(StringTable.AuthorizationCredentialPrefix());
        authorization.Append(accessKeyID);
        authorization.Append('/');
        authorization.Append(ByteFormatter.FormatDateStamp(nowUTC));
        authorization.Append('/');
        authorization.Append(datacenter);
        authorization.Append('/');
        authorization.Append(awsService);
        authorization.Append(StringTable.SignedHeadersLabel());
        AppendSignedHeaders(authorization, headers);
        authorization.Append(StringTable.SignatureLabel());

        authorization.Append(signature);

        return authorization.ToString();
    }
}
