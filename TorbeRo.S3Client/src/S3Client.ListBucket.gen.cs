/*
 * Fetches object metadata through S3Requester.SendRequest, always using path style.
 * TryGetObjectMetadataCore reports absence as false and throws only on unexpected statuses.
 * GetObjectMetadataCore throws on anything but Ok, and for both methods an empty object key means
 * no request for an object is sent.
 */
using System;
using App.Strings;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;

public class ObjectReader : StorageClient
{
    public ObjectReader(S3ClientBase client, S3Storage storage, RequestStyle requestStyle, ChunkSettings chunkSettings, bool useCompat) : base (client, storage, requestStyle, chunkSettings, useCompat)
    {}

    public override bool TryGetObjectMetadataCore(string bucketName, string objectKey, string rootPath, out CaseInsensitiveDictionary headers, SseCustomerKey encryptionKey = null)
    {
        LogFacade.InfoFormat4(StringTable.GetString754(), bucketName, objectKey);

        // An empty key becomes a bucket check: the account's bucket list is fetched and names are
        // compared exactly, so a bucket differing only in case is not found. The headers are empty
        // either way.
        if (string.IsNullOrEmpty(objectKey))
        {
            headers = new CaseInsensitiveDictionary(false);
            BucketListing buckets = GetAccountDetails();
            foreach (BucketInfo bucket in buckets)
            {
                if (bucket.GetBucketName() == bucketName)
                {
                    return true;
                }
            }
            return false;
        }

        // The cast requires Client to be an S3Requester; any other client type throws
        // InvalidCastException here.
        ApiResponse response = ((S3Requester)Client).SendRequest(RequestStyle.Path, bucketName, objectKey, rootPath);
        LogFacade.InfoFormat3(StringTable.GetString755(), bucketName, objectKey, response.Status.ToString());

        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            headers = response.Headers;
            return true;
        }

        // Forbidden and NotFound both read as missing, so a caller cannot tell a denied object
        // from an absent one.
        if (response.Status.Equals(HttpStatusInfo.Forbidden) ||
            response.Status == HttpStatusInfo.NotFound)
        {
            headers = new CaseInsensitiveDictionary(false);
            return false;
        }

        //something went wrong
        Exception exception = BuildException(response);
        // Every other status is logged with the bucket and key, then thrown.
        LogFacade.Error2(string.Format(StringTable.GetString756(), bucketName, objectKey), exception);
        throw exception;
    }

    /// <summary>
    /// Only Conflict and Forbidden count as success for this class; Ok is not among them.
    /// </summary>
    protected override bool IsSuccessStatus(HttpStatusInfo code)
    {
        return code == HttpStatusInfo.Conflict || code == HttpStatusInfo.Forbidden;
    }

    public override CaseInsensitiveDictionary GetObjectMetadataCore(string bucketName, string objectKey, string rootPath, SseCustomerKey encryptionKey = null)
    {
        LogFacade.InfoFormat4(StringTable.GetString757(), bucketName, objectKey);
        // An empty key returns an empty dictionary without sending any request, whether or not the
        // bucket exists.
        if (string.IsNullOrEmpty(objectKey))
        {
            return new CaseInsensitiveDictionary(false);
        }

        ApiResponse response = ((S3Requester)Client).SendRequest(RequestStyle.Path, bucketName, objectKey, rootPath);
        LogFacade.InfoFormat3(StringTable.GetString758(), bucketName, objectKey, response.Status.ToString());

        // Unlike the Try variant, NotFound and Forbidden get no special handling and end in the
        // exception thrown below.
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            return new CaseInsensitiveDictionary(response.Headers, false);
        }

        //something went wrong
        Exception exception = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString759(), bucketName, objectKey), exception);
        throw exception;
    }
}
