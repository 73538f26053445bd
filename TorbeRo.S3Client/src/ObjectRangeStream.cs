/*
 * Streams an object, or a byte range of it, from storage. The base class calls OpenRange with an
 * offset and length, and each call issues one GET through the storage client using the stored
 * bucket, key, version, customer key, flag and cancel token. The headers of the latest response
 * are kept in ResponseHeaders, and their HeaderKey13 value fills Zj when Zj is not yet known.
 */
using ByteRange = ChunkRange;
using System;
using System.IO;
using TorbeRo.S3Client.Properties;

public class ObjectRangeStream : ReadStreamBase
{
    private string bucketName;
    private string key;
    private string version;
    private SseCustomerKey headersToReturn;
    private StorageClient storageClient;
    private bool requires2;
    private CancelToken execTask;
    private CaseInsensitiveDictionary responseHeaders;

    /// <summary>
    /// No range gives a length of -1, which the base receives as its requested length.
    /// </summary>
    private static long GetRequestedLength(ByteRange byteRange)
    {
        if (byteRange == null) return -1;
        return byteRange.b();
    }




    public ObjectRangeStream(int bufferSize, StorageClient s3Service, string bucketName, string key, string version, SseCustomerKey headersToReturn,
                            ByteRange byteRange, bool requires2, CancelToken execTask)
        : base(
            bufferSize,
            ReadStreamBase.A(byteRange),
            GetRequestedLength(byteRange),
            ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.PreReadBufferSize
        )
    {
        this.bucketName = bucketName;
        this.key = key;
        this.version = version;
        this.headersToReturn = headersToReturn;
        this.storageClient = s3Service;
        this.requires2 = requires2;
        this.execTask = execTask;
    }

    public CaseInsensitiveDictionary ResponseHeaders
    {
        get { return responseHeaders; }
        private set { responseHeaders = value; }
    }


    protected override Stream OpenRange(long offset, long length)
    {

        ByteRange by = null;
        // Offset 0 with length -1 asks for the whole object with no range; any other pair becomes
        // a range.
        if ((length == -1) && (offset == 0))
        {
            by = null;
        }
        else
        {
            by = ByteRange.A(offset, length);
        }
        CaseInsensitiveDictionary headers; HttpStatusInfo response;
        var s = storageClient.GetObjectStreamWithMetadata(bucketName, key, version, headersToReturn, by, requires2, out headers, out response, execTask);
        this.ResponseHeaders = headers;

        if (response.StatusCode == 200)
        {
            // A 200 reply fills Zj from the header only while Zj is still -1, so an earlier value
            // is kept.
            if (Zj == -1 && this.ResponseHeaders.ContainsKey(HeaderNames.HeaderKey13))
            {
                Zj = Convert.ToInt64(this.ResponseHeaders[HeaderNames.HeaderKey13]);
            }
        }
        else if (response.StatusCode == 206)
        {
            if (this.ResponseHeaders.ContainsKey(HeaderNames.HeaderKey13))
            {
                long contLength = Int64.Parse(this.ResponseHeaders[HeaderNames.HeaderKey13]);
                // For a 206 reply with offset 1000, a header value of 500 and Zk of 1000, Zj
                // becomes 500. A header that differs from the requested length only logs a
                // warning.
                Zj = contLength + offset - Zk;

                if (length != -1 && length != contLength)
                {
                    LogFacade.WarnFormat3(Resources.strSizeMismatchRangeDownloadStream, by == null ? Resources.strWholeObject : by.ToString(), length, Zj);
                }
            }
            else
            {
                throw new ApplicationException(Resources.strRangeDownloadFailedToDetermineContentLength);
            }
        }
        // Other status codes leave Zj as it was, as does a 200 reply without the header, so a
        // stream whose Zj is still -1 fails here.
        if (Zj == -1)
            throw new Exception(Resources.strUnableToDetermineDownlaodStreamLength);
        return s;
    }
}
