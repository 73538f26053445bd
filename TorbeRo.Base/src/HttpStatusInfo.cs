/*
 * Pairs an integer status code with a description and publishes a fixed table of named instances:
 * one per supported HTTP status, plus four negative codes for failures where no HTTP status
 * exists. Instances are immutable once built. FromHttpStatus maps an HttpStatusCode onto this
 * table by scanning the public static fields through reflection, so adding an entry only needs a
 * new field in the Status Codes region. Codes that match no field still yield a freshly built
 * instance, so a lookup never returns null.
 */
using System;
using System.Net;

/// <summary>
/// HTTP status code and message.
/// </summary>
public class HttpStatusInfo
{
    /// <summary>
    /// Status code.
    /// </summary>
    private readonly int _statusCode;

    /// <summary>
    /// Status message.
    /// </summary>
    private readonly string _statusMessage;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="_code">Status code.</param>
    /// <param name="_message">Status message.</param>
    public HttpStatusInfo(int _code, string _message)
    {
        // Both values are stored as given, with no checks: any integer code (including negative
        // ones) and any message, null or empty, are accepted.
        this._statusCode = _code;
        this._statusMessage = _message;
    }

    /// <summary>
    /// Gets status code.
    /// </summary>
    public int StatusCode
    {
        get { return this._statusCode; }
    }

    /// <summary>
    /// Gets status message.
    /// </summary>
    public string Description
    {
        get { return this._statusMessage; }
    }

    /// <summary>
    /// Gets status description.
    /// </summary>
    /// <returns>Status description.</returns>
    public override string ToString()
    {
        // Joins code and description, e.g. NotFound gives "404: Not Found", and an unregistered
        // HttpStatusCode.UpgradeRequired gives "426: UpgradeRequired".
        return string.Format("{0}: {1}", this.StatusCode, Description);
    }

    /// <summary>
    /// Finds status descriptor by HTTP status code.
    /// </summary>
    /// <param name="_code">HTTP status code.</param>
    /// <returns>Status descriptor. Never returns NULL.</returns>
    public static HttpStatusInfo FromHttpStatus(HttpStatusCode _code)
    {
        // GetFields with no binding flags returns only public fields, so the private instance
        // fields are skipped and every visited field is one of the public static entries below.
        // GetValue(null) works because those fields are static. The scan is linear and returns the
        // first entry whose code equals the enum's numeric value.
        foreach (System.Reflection.FieldInfo fieldInfo in typeof(HttpStatusInfo).GetFields())
        {
            HttpStatusInfo status = (HttpStatusInfo)fieldInfo.GetValue(null);
            // Matching uses the integer alone, e.g. HttpStatusCode.NotFound (404) returns the
            // shared NotFound instance itself.
            if (status.StatusCode == (int)_code)
            {
                return status;
            }
        }

        Logger2.B("HTTP status code {0} ({1}) is not registered in this library, consider adding it.", _code,
                         (int)_code);

        // Codes missing from the table get a new instance on every call, so a reference comparison
        // against the fields below never matches it. Its description is the enum member name, or
        // the bare number when the value has no enum member.
        return new HttpStatusInfo((int)_code, _code.ToString());
    }

    #region Status Codes

    /// <summary>
    /// Static readonly fields are initialized in textual order before any static member of the
    /// class is first used, so the table is complete by the time FromHttpStatus reads it.
    /// Descriptions are free text and need not equal the standard reason phrases.
    /// </summary>
    public static readonly HttpStatusInfo Continue = new HttpStatusInfo(100, "Continue to send rest of data");
    public static readonly HttpStatusInfo SwitchingProtocols = new HttpStatusInfo(101, "Changing protocol version");
    public static readonly HttpStatusInfo Ok = new HttpStatusInfo(200, "OK");
    public static readonly HttpStatusInfo Created = new HttpStatusInfo(201, "Created");
    public static readonly HttpStatusInfo Accepted = new HttpStatusInfo(202, "Accepted");
    public static readonly HttpStatusInfo NonAuthoritativeInformation = new HttpStatusInfo(203, "Non-Authorative Information");
    public static readonly HttpStatusInfo NoContent = new HttpStatusInfo(204, "No Content");
    public static readonly HttpStatusInfo ResetContent = new HttpStatusInfo(205, "Reset Content");
    public static readonly HttpStatusInfo PartialContent = new HttpStatusInfo(206, "Partial Content");
    public static readonly HttpStatusInfo MultiStatus = new HttpStatusInfo(207, "Partial");
    public static readonly HttpStatusInfo MultipleChoices = new HttpStatusInfo(300, "Multiple Choices");
    public static readonly HttpStatusInfo MovedPermanently = new HttpStatusInfo(301, "Moved Permanently");
    public static readonly HttpStatusInfo Found = new HttpStatusInfo(302, "Found");
    public static readonly HttpStatusInfo SeeOther = new HttpStatusInfo(303, "See Other");
    public static readonly HttpStatusInfo NotModified = new HttpStatusInfo(304, "Not Modified");
    public static readonly HttpStatusInfo UseProxy = new HttpStatusInfo(305, "Use Proxy");
    public static readonly HttpStatusInfo Unused = new HttpStatusInfo(306, "Unused");
    public static readonly HttpStatusInfo TemporaryRedirect = new HttpStatusInfo(307, "Redirect Next Request to Another URI");
    public static readonly HttpStatusInfo PermanentRedirect = new HttpStatusInfo(308, Strings.Messages.Mn());
    public static readonly HttpStatusInfo BadRequest = new HttpStatusInfo(400, "Bad Request");
    public static readonly HttpStatusInfo Unauthorized = new HttpStatusInfo(401, "Unauthorized");
    public static readonly HttpStatusInfo PaymentRequired = new HttpStatusInfo(402, "Payment Required");
    public static readonly HttpStatusInfo Forbidden = new HttpStatusInfo(403, "Forbidden");
    public static readonly HttpStatusInfo NotFound = new HttpStatusInfo(404, "Not Found");
    public static readonly HttpStatusInfo MethodNotAllowed = new HttpStatusInfo(405, "Method Not Allowed");
    public static readonly HttpStatusInfo NotAcceptable = new HttpStatusInfo(406, "Not Acceptable");
    public static readonly HttpStatusInfo ProxyAuthenticationRequired = new HttpStatusInfo(407, "Proxy Authentication Required");
    public static readonly HttpStatusInfo RequestTimeout = new HttpStatusInfo(408, "Request Time Out");
    public static readonly HttpStatusInfo Conflict = new HttpStatusInfo(409, "Conflict");
    public static readonly HttpStatusInfo Gone = new HttpStatusInfo(410, "Gone");
    public static readonly HttpStatusInfo LengthRequired = new HttpStatusInfo(411, "Length Required");
    public static readonly HttpStatusInfo PreconditionFailed = new HttpStatusInfo(412, "Precondition Failed");
    public static readonly HttpStatusInfo RequestEntityTooLarge = new HttpStatusInfo(413, "Request Entity Too Large");
    public static readonly HttpStatusInfo RequestUriTooLong = new HttpStatusInfo(414, "Request URI Too Large");
    public static readonly HttpStatusInfo UnsupportedMediaType = new HttpStatusInfo(415, "Unsupported Media Type");
    public static readonly HttpStatusInfo RequestedRangeNotSatisfiable = new HttpStatusInfo(416, "Requested RAnge Not Satisfiable");
    public static readonly HttpStatusInfo ExpectationFailed = new HttpStatusInfo(417, "Expectation Failed");
    public static readonly HttpStatusInfo InternalServerError = new HttpStatusInfo(500, "Internal Server Error");
    public static readonly HttpStatusInfo NotImplemented = new HttpStatusInfo(501, "Not Implemented");
    public static readonly HttpStatusInfo BadGateway = new HttpStatusInfo(502, "Bad Gateway");
    public static readonly HttpStatusInfo ServiceUnavailable = new HttpStatusInfo(503, "Service Unavailable");
    public static readonly HttpStatusInfo GatewayTimeout = new HttpStatusInfo(504, "Gateway Time-Out");
    public static readonly HttpStatusInfo HttpVersionNotSupported = new HttpStatusInfo(505, "HTTP Version Not Supported");
    /// <summary>
    /// FromHttpStatus can reach these negative entries only if a negative integer is cast to
    /// HttpStatusCode, since that enum defines no negative members.
    /// </summary>
    public static readonly HttpStatusInfo Unreachable = new HttpStatusInfo(-1, "Error in Request");
    public static readonly HttpStatusInfo Cancelled = new HttpStatusInfo(-2, "Error in Response");
    public static readonly HttpStatusInfo ConnectionLost = new HttpStatusInfo(-3, "Error in Connection");
    public static readonly HttpStatusInfo Aborted = new HttpStatusInfo(-4, "Erorr in input value");

    #endregion
}
