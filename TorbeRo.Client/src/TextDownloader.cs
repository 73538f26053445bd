using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using TorbeRo.Client;

/// <summary>
/// Downloads text from the service
/// </summary>
public class TextDownloader {
    private WebProxy m_proxy;
    private event EventHandler<DownloadCompletedEventArgs> Completed;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextDownloader"/> class.
    /// </summary>
    public TextDownloader() : this(null) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextDownloader"/> class.
    /// </summary>
    /// <param name="proxy">The proxy to use</param>
    public TextDownloader(WebProxy proxy) {
        if (proxy == null) {
            // With no proxy given, the system proxy is used with the current user's network
            // credentials.
            m_proxy = WebProxy.GetDefaultProxy();
            m_proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
        } else {
            m_proxy = proxy;
        }
        // A proxy with no address is dropped so requests go direct rather than through an empty
        // proxy.
        if (m_proxy.Address == null) m_proxy = null;
    }

    /// <summary>
    /// Returns the text from the primary server
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    public string Fetch(string path) {
        return Fetch(path, Endpoint.Primary);
    }

    /// <summary>
    /// Returns the text from the server
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="endpoint">Where to retrieve the text</param>
    /// <returns></returns>
    public string Fetch(string path, Endpoint endpoint) {
        // On failure the caller gets the path back unchanged, not null, and the exception goes
        // only to Completed handlers.
        string result = path;
        try {
            result = FetchFromEndpoint(path, endpoint);
            OnCompleted(result, null);
        } catch (Exception ex) {
            OnCompleted(result, ex);
        }
        return result;
    }

    private string FetchFromEndpoint(string path, Endpoint endpoint) {
        string url = null;
        // Backup has no case of its own and falls through to the primary URL.
        switch (endpoint) {
            case Endpoint.Alternate:
                url = Localization.StringTable.GetString473();
                break;
            default:
                url = Localization.StringTable.GetString472();
                break;
        }

        return Download(url, path);
    }

    private string Download(string baseUrl, string path) {
        // The path is encoded and appended directly to the base URL, so the base must end where
        // the encoded path begins.
        Uri uri = new Uri(baseUrl + Base64Helper.I(path));
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
        req.Method = Localization.StringTable.GetString474();
        req.Proxy = m_proxy;
        req.AllowAutoRedirect = true;

        string text = null;
        HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
        // Any non-OK status that does not throw leaves the result null, which Fetch then reports
        // as success.
        if (resp.StatusCode == HttpStatusCode.OK) {
            using (Stream stream = resp.GetResponseStream()) {
                Encoding encode = System.Text.Encoding.GetEncoding(Localization.StringTable.GetString475());
                using (StreamReader sr = new StreamReader(stream, encode)) {
                    text = sr.ReadToEnd().Trim();
                }
            }
        }
        // Closed outside a using block, so an exception while reading leaves the response open.
        resp.Close();
        return text;
    }

    /// <summary>
    /// Adds a handler that is called when a download completes
    /// </summary>
    /// <param name="handler">The handler.</param>
    public void AddCompletedHandler(EventHandler<DownloadCompletedEventArgs> handler) {
        Completed += handler;
    }

    /// <summary>
    /// Removes a handler that is called when a download completes
    /// </summary>
    /// <param name="handler">The handler.</param>
    public void RemoveCompletedHandler(EventHandler<DownloadCompletedEventArgs> handler) {
        Completed -= handler;
    }

    /// <summary>
    /// Completed runs synchronously on the calling thread before Fetch returns.
    /// </summary>
    private void OnCompleted(string text, Exception exception) {
        if (Completed != null) {
            Completed(this, new DownloadCompletedEventArgs(text, exception));
        }
    }

    public enum Endpoint : int { Primary, Alternate, Backup }
}

/// <summary>
/// The end of a TextDownloader fetch: the text read (the path itself when it failed) and the error,
/// if any.
/// </summary>
public class DownloadCompletedEventArgs : EventArgs {
    public DownloadCompletedEventArgs(string text, Exception error) {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public Exception Error { get; private set; }
}
