/*
 * Runs FTP operations for one storage provider: listing, creating and deleting directories,
 * deleting, renaming, uploading and downloading files, reading the current directory and checking
 * whether a path exists. Each public method builds a NamedSource request that names the host,
 * path, method and cancel token, then passes it to the private Send. CreateRequest turns that
 * request into a configured FtpWebRequest, using the provider's current FtpSettings and the
 * credentials from GetCredentials. Send wraps transport errors in FtpLightWebException and rejects
 * replies whose status class is not 1, 2 or 3. Listing lines are parsed into FtpListEntry objects.
 * They are read with a text encoding that is taken once from the framework's control connection
 * and reused for later listings.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TorbeRo.Base.Extension;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.Client.FtpClient;
using TorbeRo.Client.FtpClient.Properties;
using TorbeRo.Client.Options;
using System.Collections.Generic;
using Resources2;

internal class FtpFileClient : HttpClientBase
{
    /// <summary>
    /// Settings are read again through GetSettings on every request, not cached, so host, passive
    /// mode, SSL and user data follow the provider's current settings.
    /// </summary>
    private FtpStorageProvider provider;
    /// <summary>
    /// Created only when the settings carry SGSettings at construction; GetCredentials uses it
    /// whenever SGSettings is present.
    /// </summary>
    private SecurityGatewayTokenProvider tokenProvider;
    /// <summary>
    /// Set after the first listing whether or not the reflection lookup succeeded, so the lookup is
    /// tried at most once per client.
    /// </summary>
    private bool encodingDetected;
    /// <summary>
    /// Stays UTF-8 if the encoding lookup fails.
    /// </summary>
    private Encoding encoding = Encoding.UTF8;

    protected override string UriStart
    {
        // Prefix that CreateRequest puts before the host name and escaped path to form the request
        // URI.
        get { return StringTable.GetString296(); }
    }

    public FtpFileClient(FtpStorageProvider connectionGetter)
    {
        this.provider = connectionGetter;
        if (((StorageProviderBase) this.provider).GetSettings().SGSettings != null)
        {
            this.tokenProvider = new SecurityGatewayTokenProvider((FTPSGSettings) ((StorageProviderBase) this.provider).GetSettings().SGSettings);
        }
    }

    /// <summary>
    /// Because this is an iterator, no request is sent until enumeration starts, and the response
    /// stays open until enumeration ends or the enumerator is disposed. Files are yielded as they
    /// are read. Directories are held back and yielded after the response is closed, so a listing
    /// of dir A, file b, dir C comes out as b, A, C.
    /// </summary>
    public IEnumerable<FtpListEntry> ListEntries(string remotePath,  CancelToken optionParameter)
    {
        Logger.Info(StringTable.GetString299() + remotePath);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = remotePath, CancelToken = optionParameter, Method = StringTable.GetString300() };

        var itemList = new List<FtpListEntry>();
        // Send has already thrown on a transport error or a failing status, so the body runs only
        // for a successful listing.
        using (var response = this.Send(request))
        {
            if (!this.encodingDetected)
            {
                try
                {
                    // Reads two non-public framework fields by name through reflection: the
                    // request's connection object and that object's encoding. If either lookup
                    // fails, the catch below handles it.
                    FieldInfo bufferEncoding = typeof (FtpWebRequest).GetField(StringTable.GetString301(),
                                                                               BindingFlags.NonPublic | BindingFlags.Instance);
                    Type typeFtpControlStream = typeof (FtpWebRequest).Assembly.GetType(StringTable.GetString302());
                    FieldInfo encodingField = typeFtpControlStream.GetField(StringTable.GetString303(),
                                                              BindingFlags.NonPublic | BindingFlags.Instance);
                    // response.Request is the FtpWebRequest that CreateRequest built for this
                    // listing.
                    var buffer = bufferEncoding.GetValue(response.Request);
                    this.encoding = (Encoding)encodingField.GetValue(buffer);
                }
                catch (Exception ex)
                {
                    // The error is only logged, so the listing continues with the current
                    // encoding.
                    Logger.Error(StringTable.GetString304(), ex);

                }
                this.encodingDetected = true;
            }
            using (Stream responseStream = response.ContentStream)
            {
                // false turns off byte-order-mark detection, so the encoding chosen above is used
                // as is.
                var sr = new StreamReader(responseStream, this.encoding, false);
                try
                {
                    while (true)
                    {
                        string line;
                        // Reading stops at the first empty or null line, so any lines after a
                        // blank line are not read.
                        if (string.IsNullOrEmpty(line = sr.ReadLine())) break;

                        // Cancellation is checked once per line. A cancelled listing ends at once
                        // and also skips the held-back directories.
                        if (optionParameter != null && optionParameter.IsCancelled())
                        {
                            yield break;
                        }

                        // Lines with this prefix, compared case-insensitively, are skipped before
                        // any parsing.
                        if (line.StartsWith(StringTable.GetString305(), StringComparison.InvariantCultureIgnoreCase)) continue;

                        FtpListEntry newDataString = null;

                        // parsing
                        try
                        {
                            // Throws FtpParseException when no listing pattern matches or a field
                            // cannot be converted.
                            newDataString = new FtpListEntry(line);
                        }
                        catch (FtpParseException ex)
                        {
                            // A line that fails to parse is logged and skipped instead of ending
                            // the listing.
                            Logger.Error(ex.Message, ex);
                        }

                        if (newDataString == null) continue;

                        // Entries whose Permissions value equals either of these two strings are
                        // dropped.
                        if (newDataString.Permissions == StringTable.GetString306() ||
                            newDataString.Permissions == StringTable.GetString307())
                        {
                            continue;
                        }

                        if (newDataString.IsDirectory)
                        {
                            itemList.Add(newDataString);
                            continue;
                        }

                       yield return newDataString;
                    }
                }
                finally
                {
                    // An error while disposing the reader is logged with the path and swallowed,
                    // so it does not replace the outcome of the enumeration.
                    try
                    {
                        sr.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(string.Format(StringTable.GetString308(), remotePath), ex);
                    }
                }
            }
        }
        // Runs after both using blocks, so the directories are yielded only after the response is
        // disposed.
        foreach (var fileInfo in itemList)
        {
            yield return fileInfo;
        }
    }

    /// <summary>
    /// create remote floder
    /// </summary>
    /// <param name="path"></param>
    /// <param name="optionParameter"></param>
    public void CreateDirectory(string path, CancelToken optionParameter)
    {

        Logger.Info(StringTable.GetString282() + path);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = path, CancelToken = optionParameter, Method = StringTable.GetString283() };

        // Nothing from the reply is needed. The using block only closes the response, and Send has
        // already thrown if the status failed.
        using (this.Send(request))
        {
        }
    }

    /// <summary>
    /// remote directory delete
    /// </summary>
    /// <param name="name"></param>
    /// <param name="optionParameter"></param>
    public void DeleteDirectory(string name, CancelToken optionParameter)
    {
        Logger.Info(StringTable.GetString284() + name);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = name, CancelToken = optionParameter, Method = StringTable.GetString285() };

        using (this.Send(request))
        {
        }
    }
    /// <summary>
    /// remote file delete
    /// </summary>
    /// <param name="name"></param>
    /// <param name="optionParameter"></param>
    public void DeleteFile(string name, CancelToken optionParameter)
    {

        Logger.Info(StringTable.GetString286() + name);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = name, CancelToken = optionParameter, Method = StringTable.GetString287() };

        using (this.Send(request))
        {
        }
    }

    /// <summary>
    /// Remote item rename
    /// </summary>
    public void RenameFile(string path, string name, CancelToken optionParameter)
    {
        Logger.Info(StringTable.GetString288(), path, name);


        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = path, CancelToken = optionParameter, Method = StringTable.GetString289() };
        // The new name travels as the request tag. CreateRequest copies it into
        // FtpWebRequest.RenameTo when the method equals the same rename method string.
        request.SetTag(name);

        using (this.Send(request))
        {
        }
    }

    /// <summary>
    /// upload remote file
    /// </summary>
    /// <param name="ftpPath"></param>
    /// <param name="localFileStream"></param>
    /// <param name="bytesCount"></param>
    /// <param name="optionParameter"></param>
    public void UploadFile(String ftpPath, Stream localFileStream, long bytesCount, CancelToken optionParameter)
    {
        // bytesCount appears only in the log message. The request itself carries just the stream.
        Logger.Info(FtpClientResources.strUploadFile, ftpPath, bytesCount);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = ftpPath, CancelToken = optionParameter, Method = StringTable.GetString290(), Content = localFileStream };

        using (this.Send(request))
        {
        }
    }

    /// <summary>
    /// dowload remote file
    /// </summary>
    /// <param name="ftpPath"></param>
    /// <param name="position"></param>
    /// <param name="optionParameter"></param>
    public Stream DownloadFile(string ftpPath, long position, CancelToken optionParameter)
    {
        Logger.Info(FtpClientResources.strDownloadFile, ftpPath);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = ftpPath, CancelToken = optionParameter, Method = StringTable.GetString291() };

        // The response is not disposed on success because the returned stream reads from its body;
        // the caller owns and must close that stream.
        HttpResponseWrapper lightResponse = this.Send(request);
        try
        {
            // Wraps the response body together with the requested start position.
            var dataRangeStream = new BoundedStream2(lightResponse.ContentStream, position);
            return dataRangeStream;
        }
        catch
        {
            // If the wrapper cannot be built, the body stream is closed before the error is
            // rethrown.
            lightResponse.ContentStream.Close();
            throw;
        }
    }

    /// <summary>
    /// Only the first character of the status text is checked. "550 File unavailable" starts with
    /// '5' and throws with that text, while "226 Transfer complete" passes. A null
    /// StatusDescription is accepted.
    /// </summary>
    private static void ValidateResponse(FtpWebResponse response)
    {
        if (response.StatusDescription != null)
        {
            // 1xx - positive preliminary
            // 2xx - positive completion
            // 3xx - positive intermediate
            // 4xx - transient negative completion
            // 5xx - permanent negative completion
            if (!Base64Helper.IsOneOf(response.StatusDescription[0], new object[] { '1', '2', '3' }))
            {
                throw new Exception(StringTable.GetString295() + response.StatusDescription);
            }
        }
    }

    /// <summary>
    /// Gets the current directory.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="optionParameter"></param>
    public string GetCurrentDirectory(string path, CancelToken optionParameter)
    {
        Logger.Info(FtpClientResources.strGetCurrentDirectory, path);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = path, CancelToken = optionParameter, Method = StringTable.GetString292() };

        var result = string.Empty;
        HttpResponseWrapper lightResponse = this.Send(request);
        try
        {
            var response = (FtpWebResponse)lightResponse.Response;
            // The match is taken from the status description, not the body; with no match the
            // result stays the empty string.
            var regex = new Regex(StringTable.GetString293());
            Match match = regex.Match(response.StatusDescription);
            if (match.Success)
            {
                result = match.Value;
            }
        }
        catch
        {
            // On error only the content stream is closed before the exception is rethrown.
            lightResponse.ContentStream.Close();
            throw;
        }

        // On success the response is closed here too, as it is not returned to the caller.
        lightResponse.Dispose();
        return result;
    }

    /// <summary>
    /// Checks whether the specified path exists.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="optionParameter"></param>
    public bool FileExists(string path, CancelToken optionParameter)
    {
        Logger.Info(FtpClientResources.strCheckFileExists, path);

        var request = new NamedSource(((FtpSettings) ((StorageProviderBase) this.provider).GetSettings()).GetConnectionHost()) { Path = path, CancelToken = optionParameter, Method = StringTable.GetString294(), };

        try
        {
            using (this.Send(request))
            {
                
            }
        }
        catch (FtpLightWebException ex)
        {
            // Only a protocol error with status ActionNotTakenFileUnavailable (reply 550) means
            // the path is missing. Every other failure, including connection errors, is rethrown.
            var fileNotExists = false;
            var response = ex.LightWebException.WebException.Response as FtpWebResponse;
            if (response != null && ex.LightWebException.WebException.Status == WebExceptionStatus.ProtocolError && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
            {
                fileNotExists = true;
            }

            if (!fileNotExists)
            {
                throw;
            }
            return false;
        }

        // Reaching here means Send accepted a status of class 1 to 3.
        return true;
    }

    private static string EscapePath(string path)
    {
        // Replaces every occurrence of one table string with another before the path is placed in
        // the URI.
        return path.Replace(StringTable.GetString297(), StringTable.GetString298());
    }

    /// <summary>
    /// Creates the request
    /// </summary>
    /// <returns></returns>
    protected override WebRequest CreateRequest(RequestBase optionParameter)
    {
        //Create web request
        var request = (NamedSource)optionParameter;
        // new Uri throws if the combined prefix, host and path do not form a well-formed absolute
        // URI.
        var tempPath = UriStart + request.GetName() + EscapePath(request.Path);
        var uri = new Uri(tempPath);
        var ftpRequest = (FtpWebRequest)WebRequest.Create(uri);
        ftpRequest.Method = request.Method;
        // The retry policy is stored on the NamedSource, not on the FtpWebRequest.
        request.Options = this.CreateRetryPolicy();
        // Binary mode transfers file bytes without line-ending conversion.
        ftpRequest.UseBinary = true;
        var connectSettings = (FtpSettings) ((StorageProviderBase) this.provider).GetSettings();
        ftpRequest.UsePassive = connectSettings.UsePassive;
        ftpRequest.KeepAlive = connectSettings.KeepAlive;
        ftpRequest.EnableSsl = connectSettings.UseSSL;

        //File rename
        if (request.Method == StringTable.GetString289())
        {
            ftpRequest.RenameTo = (string)request.GetTag();
        }

        // GetCredentials is called for every request, so gateway credentials are resolved each
        // time a request is built.
        var ftpData = this.GetCredentials(optionParameter.CancelToken as CancelToken);

        //Set autentication data
        if (!string.IsNullOrEmpty(ftpData.Token))
        {
            // In SessionCredentials, Token holds the user name and Expiry holds the password. The
            // result is a user and password credential, and no credentials are set when the user
            // name is empty.
            ftpRequest.Credentials = new NetworkCredential(ftpData.Token, ftpData.Expiry);
        }

        //Set direct connect
        ftpRequest.Proxy = GlobalProxySelection.GetEmptyWebProxy();
        return ftpRequest;
    }

    /// <summary>
    /// Sends the specified request and validates the response.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <exception cref="T:TorbeRo.Client.FtpClient.FtpLightWebException"></exception>
    /// <exception cref="T:System.Exception"></exception>
    private HttpResponseWrapper Send(NamedSource request)
    {
        HttpResponseWrapper lightResponse;

        //Get web response
        try
        {
            lightResponse = base.Send(request);
        }
        catch (LightWebException ex)
        {
            // Wrapping the exception lets callers such as FileExists catch FtpLightWebException
            // and inspect the inner WebException and its response.
            var errorClient = new FtpLightWebException(ex);
            throw errorClient;
        }


        //Validate for error
        try
        {
            ValidateResponse((FtpWebResponse)lightResponse.Response);
        }
        catch
        {
            // The response is disposed here when the status check fails, since the caller never
            // receives it.
            lightResponse.Dispose();
            throw;
        }

        return lightResponse;
    }

    /// <summary>
    /// Gets the FTP connection data
    /// </summary>
    private SessionCredentials GetCredentials(CancelToken optionParameter)
    {

        var ftpSettings = (FtpSettings) ((StorageProviderBase) this.provider).GetSettings();
        if (ftpSettings.SGSettings != null)
        {
            // When SGSettings is present, the credentials come from the gateway token provider and
            // are cast to SessionCredentials.
            return (SessionCredentials) this.tokenProvider.Resolve(optionParameter);
        }
        // DateTime.MaxValue lies about 4.2 billion minutes ahead, which is more than int.MaxValue,
        // so SessionCredentials.ExpiresWithin returns false for every int argument.
        return new SessionCredentials(ftpSettings.UserName, ftpSettings.Password, DateTime.MaxValue); 
    }
}
