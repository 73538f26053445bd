using System;
using System.Reflection;
using System.Security.Cryptography;
using TorbeRo.S3Client;

namespace TorbeRo.S3Client.Log
{
    /// <summary>
    /// Distribution log entry field types
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum DistributionLogFieldType
    {
        // ReSharper restore InconsistentNaming
        /// <summary>
        /// Date, example: 2012-05-21
        /// </summary>
        Date,

        /// <summary>
        /// Time, example: 01:42:39
        /// </summary>
        Time,

        /// <summary>
        /// Edge location serving the request, example: BOS50-C2
        /// </summary>
        XEdgeLocation,

        /// <summary>
        /// Bytes served to the viewer (sc-bytes), example: 3802 or 0
        /// </summary>
        ScBytes,

        /// <summary>
        /// IP Address
        /// </summary>
        CIP,

        // ReSharper restore InconsistentNaming
        /// <summary>
        /// HTTP Action, example: HEAD
        /// </summary>
        CsMethod,

        /// <summary>
        /// S3 bucket name (HTTP Host header)
        /// </summary>
        CsHost,

        /// <summary>
        /// Object name or filename requested (URI Stem), example: /somefile.jpg
        /// </summary>
        CsUriStem,

        /// <summary>
        /// HTTP Status code that was returned to viewer, example: 200
        /// </summary>
        ScStatus,

        /// <summary>
        /// Referrer (HTTP Referer header), example: http://example.com/images/logo.jpg
        /// </summary>
        CsReferer,

        /// <summary>
        /// User Agent (HTTP User-Agent header), example: Mozilla/5.0(+Windows+NT+6.1;+WOW64;+rv:11.0)+Gecko/20100101+Firefox/11.0
        /// </summary>
        CsUserAgent,

        /// <summary>
        /// Event that generated this log entry, example: AddCustomResponse
        /// </summary>
        XEvent,

        /// <summary>
        /// Status code for a completed SSL request, example: SslHandshakeCompleted
        /// </summary>
        XCFStatus,

        /// <summary>
        /// ClientId of the requester when doing a completed SSL request
        /// </summary>
        XCFClientId,

        /// <summary>
        /// Query parameter component of the URI ($ for empty or url-encoded), example: banana=yellow
        /// </summary>
        CsUriQuery,

        /// <summary>
        /// HTTP referrer
        /// </summary>
        CReferrer,

        /// <summary>
        /// HTTP X-Page-Url header.  URL of the page containing the custom usage for the purpose of billing.
        /// </summary>
        XPageUrl,

        /// <summary>
        /// HTTP User-Agent header, either the string supplied by the client e.g. Mozilla/4.0+(compatible;+MSIE+7.0;+Windows+NT+5.1;+.NET+CLR+2.0.50727;+.NET+CLR+3.0.4506.2152;+.NET+CLR+3.5.21022;+MS+Web+Services+Client+Protocol+4.0.30319.17929)
        /// </summary>
        CUserAgent,

        /// <summary>
        /// Name of the custom object being manipulated e.g. secret.mp3
        /// </summary>
        XSname,

        /// <summary>
        /// Query fragment of the custom object being manipulated e.g. secret.jpg?oh+what+a+beautiful+morning
        /// </summary>
        XSnameQuery,

        /// <summary>
        /// Extension of the custom object e.g. .mp3
        /// </summary>
        XFileExt,

        /// <summary>
        /// URL encoded SID string
        /// </summary>
        XSid,

        /// <summary>
        /// Unknown field
        /// </summary>
        Unknown,
    }
}
