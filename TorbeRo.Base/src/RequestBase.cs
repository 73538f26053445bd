/*
 * Abstract request that the HTTP clients consume. It carries the body stream, headers, method, URI
 * prefix, throttle, cancel token and compression flag, and receives the timestamp the client
 * stamps on it. Subclasses supply Verb, which SendOnce uses as its statistics key, and may
 * override Host, which is null here. The retry and redirect code reads and resets the body
 * position, so a body that has to survive a retry must be seekable.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.HttpUtil.Light;

public abstract class RequestBase
{
    private System.IO.Stream body;
    private RequestThrottle throttle;
    private CaseInsensitiveDictionary headers;
    private CancellationState cancelToken;
    private bool isCompressed;
    private string prefix;
    private string httpMethod;
    private RequestStyle style;
    private DateTime timestamp;
    public abstract string Verb { get; }
    protected RequestBase()
    {
        // Compression stays off unless a caller sets it; SendOnce passes the flag to the body
        // copy.
        this.IsCompressed = false;
    }
    public virtual string Host
    {
        get { return null; }
    }
    public DateTime Timestamp
    {
        get { return this.timestamp; }
        set { this.timestamp = value; }
    }
    public string Prefix
    {
        get { return this.prefix; }
        set { this.prefix = value; }
    }
    public RequestThrottle Throttle
    {
        get { return this.throttle; }
        set { this.throttle = value; }
    }
    public bool IsCompressed
    {
        get { return this.isCompressed; }
        set { this.isCompressed = value; }
    }
    /// <summary>
    /// Null until assigned, and DefaultHttpClient writes into it, so it must be set before sending.
    /// </summary>
    public CaseInsensitiveDictionary Headers
    {
        get { return this.headers; }
        set { this.headers = value; }
    }
    public RequestStyle Style
    {
        get { return this.style; }
        set { this.style = value; }
    }
    public string HttpMethod
    {
        get { return this.httpMethod; }
        set { this.httpMethod = value; }
    }
    public CancellationState CancelToken
    {
        get { return this.cancelToken; }
        set { this.cancelToken = value; }
    }
    public System.IO.Stream Body
    {
        get { return this.body; }
        set { this.body = value; }
    }
}
