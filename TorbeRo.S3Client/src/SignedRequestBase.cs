/*
 * Builds, signs and sends calls. Each public operation fills a parameter dictionary and passes an
 * operation code to SendRequest. SendRequest adds one fixed parameter, wraps everything in an
 * SesWebRequest, sets the method, agent, content type and HTTP/1.1, adds a date header and an
 * HMAC-SHA256 signature over that date, and returns the raw IXmlResponse. The endpoint and key
 * pair are set at construction and shared by every call.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Net;
using App.Strings;

class SignedRequestBase {
    private Uri uri;
    private string awsSecretKey;
    private string awsAccessKeyId;
    public SignedRequestBase(Uri uri, string awsAccessKeyId, string awsSecretKey) {
        this.uri = uri ;
        this.awsAccessKeyId = awsAccessKeyId;
        this.awsSecretKey = awsSecretKey;
        }

    /// <summary>
    /// Reads the request's IfModifiedSince, converts it to UTC and formats it with the invariant
    /// culture, so the text doesn't depend on the machine's locale.
    /// </summary>
    protected string FormatDate(IRequestContext request) {
        string strDateHeader ;
        DateTime dt = request.Request.IfModifiedSince;
        strDateHeader = dt.ToUniversalTime().ToString(StringTable.GetString1569(), System.Globalization.CultureInfo.InvariantCulture);
        return strDateHeader;
        }

    /// <summary>
    /// Keys HMAC-SHA256 with the encoded secret and returns the 32-byte digest of the encoded
    /// string; a null secret or string makes it throw.
    /// </summary>
    public static byte[] ComputeHmacSha256(Encoding encoding, string awsSecretKey, string stringToSign) {
        HMACSHA256 signature = new HMACSHA256(encoding.GetBytes(awsSecretKey));
        return signature.ComputeHash(encoding.GetBytes(stringToSign.ToCharArray()));
            
        }
    /// <summary>
    /// The signature covers only the date text, so the header value and the signed value both come
    /// from this one FormatDate call. The Base64 digest is placed with the access key id into the
    /// authorization template.
    /// </summary>
    protected void SignRequest(IRequestContext request) {
        HttpWebRequest httpRequest = request.Request;
        string dateHeaderValue = FormatDate(request);
        string authenticationHeaderValue = string.Format(StringTable.GetString1570(), awsAccessKeyId, Convert.ToBase64String(ComputeHmacSha256(Encoding.UTF8, awsSecretKey, dateHeaderValue)));
        httpRequest.Headers.Add(StringTable.GetString1529(), dateHeaderValue);
        httpRequest.Headers.Add(StringTable.GetString1571(), authenticationHeaderValue);
        
        }
    /// <summary>
    /// Sets the method again after the SesWebRequest constructor; like signing, this must run
    /// before GetResponse writes the body.
    /// </summary>
    protected void PrepareRequest(IRequestContext request) {
        HttpWebRequest httpRequest = request.Request;
        httpRequest.UserAgent = StringTable.GetString1572();
        httpRequest.Method = StringTable.GetString1283();
        httpRequest.ContentType = StringTable.GetString1573();
        httpRequest.ProtocolVersion = new Version(1, 1);
        }
    public IXmlResponse VerifyEmailAddress(string email) {
        Dictionary<string, string>Params = new Dictionary<string, string>();
        Params.Add(StringTable.GetString816(), email);
        return this.SendRequest(ProcessingState.Pending, Params);

    }

    /// <summary>
    /// Sends the same single parameter as VerifyEmailAddress and differs from it only in the
    /// operation code.
    /// </summary>
    public IXmlResponse DeleteVerifiedEmailAddress(string email) {
        Dictionary<string, string> Params = new Dictionary<string, string>();
        Params.Add(StringTable.GetString816(), email);
        return this.SendRequest(ProcessingState.Running, Params);

    }

    /// <summary>
    /// Maps a MailMessage onto parameters: the sender, an optional reply-to, a second field taken
    /// from the sender, and then To, CC and Bcc, each numbered from 1. For example, two To
    /// recipients and one CC give To indexes 1 and 2 and CC index 1. A null From throws.
    /// </summary>
    public IXmlResponse SendEmail(System.Net.Mail.MailMessage message) {
        Dictionary<string, string> Params = new Dictionary<string, string>();
        Params.Add(StringTable.GetString1574(), message.From.Address);
        if (message.ReplyTo != null) {
            Params.Add(StringTable.GetString1575(), message.ReplyTo.Address);
            }
        Params.Add(StringTable.GetString1576(), message.From.Address);
        int i = 1;
        foreach (System.Net.Mail.MailAddress address in message.To) {
            Params.Add(String.Format(StringTable.GetString1577(), i), address.Address);
            i++;
            }
        i = 1;
        foreach (System.Net.Mail.MailAddress address in message.CC) {
            Params.Add(String.Format(StringTable.GetString1578(), i), address.Address);
            i++;
            }
        i = 1;
        foreach (System.Net.Mail.MailAddress address in message.Bcc) {
            Params.Add(String.Format(StringTable.GetString1579(), i), address.Address);
            i++;
            }

        // Charset names come from Encoding.WebName upper-cased, so utf-8 becomes UTF-8; a null
        // SubjectEncoding or BodyEncoding throws here.
        Params.Add(StringTable.GetString1580(), message.SubjectEncoding.WebName.ToUpper());
        Params.Add(StringTable.GetString1581(), message.Subject);
        
        // Only one body is sent: either the HTML pair or the text pair of keys.
        if (message.IsBodyHtml) {
            Params.Add(StringTable.GetString1582(), message.BodyEncoding.WebName.ToUpper());
            Params.Add(StringTable.GetString1583(), message.Body);
            } else {
            Params.Add(StringTable.GetString1584(), message.BodyEncoding.WebName.ToUpper());
            Params.Add(StringTable.GetString1585(), message.Body);
            }
        return this.SendRequest(ProcessingState.Failed, Params);
    }

    public IXmlResponse ListVerifiedEmailAddresses() {
        return this.SendRequest(ProcessingState.Completed, null);
    }

    /// <summary>
    /// A null dictionary is replaced with an empty one; otherwise the caller's dictionary is
    /// changed in place. Add throws if the fixed key is already present.
    /// </summary>
    public IXmlResponse SendRequest(ProcessingState requestType, Dictionary<string, string> Params) {
        if (Params == null) {
            Params = new Dictionary<string, string>();
            }
        Params.Add(StringTable.GetString146(), StringTable.GetString1586());
        IRequestContext request = new SesWebRequest(uri, requestType, Params);
        PrepareRequest(request);
        SignRequest(request);
        return request.GetResponse();

        }
    }
