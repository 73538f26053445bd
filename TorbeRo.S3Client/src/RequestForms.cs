using System;
using System.IO;
using System.Net;
using System.Text;
using TorbeRo.Base.HttpUtil;

/// <summary>
/// The calls the signing clients (S3 signature version 4, Glacier, STS) make on 003's request and
/// response classes under their own names: each one is the RequestBase or HttpResponseWrapper
/// member of that meaning.
/// </summary>
internal static class RequestForms
{
    public static CaseInsensitiveDictionary GetHeaders(this RequestBase request) { return request.Headers; }
    public static void SetHeaders(this RequestBase request, CaseInsensitiveDictionary headers) { request.Headers = headers; }

    public static string GetMethod(this RequestBase request) { return request.HttpMethod; }
    /// <summary>
    /// GetMethod and Method return the same value.
    /// </summary>
    public static string Method(this RequestBase request) { return request.HttpMethod; }
    public static void SetMethod(this RequestBase request, string method) { request.HttpMethod = method; }
    /// <summary>
    /// SetService writes the HTTP method, exactly as SetMethod does.
    /// </summary>
    public static void SetService(this RequestBase request, string method) { request.HttpMethod = method; }

    public static Stream GetBody(this RequestBase request) { return request.Body; }
    public static void SetBody(this RequestBase request, Stream body) { request.Body = body; }

    public static DateTime GetDate(this RequestBase request) { return request.Timestamp; }
    /// <summary>
    /// GetDate and DateTime both return the request timestamp, which signing reads.
    /// </summary>
    public static DateTime DateTime(this RequestBase request) { return request.Timestamp; }
    public static void SetDateTime(this RequestBase request, DateTime time) { request.Timestamp = time; }

    public static string Resource(this RequestBase request) { return request.Prefix; }
    public static void SetResource(this RequestBase request, string path) { request.Prefix = path; }

    public static string GetDomain(this RequestBase request) { return request.Host; }

    public static void SetRequestStyle(this RequestBase request, RequestStyle style) { request.Style = style; }
    public static void SetCancelable(this RequestBase request, CancelToken token) { request.CancelToken = token; }
    public static void SetCompressed(this RequestBase request, bool compressed) { request.IsCompressed = compressed; }
    public static void SetThrottle(this RequestBase request, RequestThrottle throttle) { request.Throttle = throttle; }

    public static Stream GetResponseStream(this HttpResponseWrapper response) { return response.ContentStream; }
    /// <summary>
    /// Data and GetResponseStream return the same stream, so reading through one advances the
    /// other.
    /// </summary>
    public static Stream Data(this HttpResponseWrapper response) { return response.ContentStream; }
    public static WebResponse GetResponse(this HttpResponseWrapper response) { return response.Response; }
    public static string ReadResponseText(this HttpResponseWrapper response) { return response.ReadText(); }
    public static void Close(this HttpResponseWrapper response) { response.Close2(); }

    /// <summary>The STS request's own view of itself as a request.</summary>
    public static RequestBase RequestProperties(this SignedRequestProperties request) { return request; }
    /// <summary>The string the request's signature was computed over (kept with its authorization parts).</summary>
    public static string CreateStringToSign(this RequestBase request)
    {
        SignedRequestProperties signed = request as SignedRequestProperties;
        // The result is null when the request is not a SignedRequestProperties or has no signing
        // parts set yet.
        return signed == null || signed.Options == null ? null : signed.Options.StringToSign;
    }
    /// <summary>
    /// The region is stored in Endpoint, so SetRegion replaces the endpoint value.
    /// </summary>
    public static string Region(this SignedRequestProperties request) { return request.Endpoint; }
    public static void SetRegion(this SignedRequestProperties request, string region) { request.Endpoint = region; }
    public static void SetRequestSigningInfo(this SignedRequestProperties request, AuthorizationParts parts) { request.Options = parts; }

    /// <summary>The form body of a POST, UTF-8 encoded.</summary>
    public static void SetPostData(this SignedRequestProperties request, string content)
    {
        // Null content gives an empty body. Each call replaces the body with a new stream; for
        // example, "a=é" becomes four bytes, with no byte-order mark.
        request.Body = new MemoryStream(Encoding.UTF8.GetBytes(content ?? string.Empty));
    }
}
