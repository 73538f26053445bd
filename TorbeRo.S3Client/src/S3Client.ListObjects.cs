/*
 * Configures the S3 client for path-style requests without keep-alive and plugs in the listing
 * parsers. Its SendRequestWithSigning override answers with a fixed Ok response and makes no
 * network call. Real requests therefore go through SendRequest, which calls the base
 * implementation directly, and object keys can be checked byte by byte.
 */
using System;
using System.Text;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.S3Client.Data;

public class S3Requester : S3ClientBase
{
    internal const string Separator = " ";

    public S3Requester(S3Storage storage, bool useSsl, Fn<RequestOptions> contextFactory = null) : base(storage, useSsl, contextFactory)
    {
    }

    protected override bool UsesVirtualHostedStyle()
    {
        return false;
    }

    internal override ListBucketResultParser CreateListBucketParser()
    {
        return new BucketListResultParser();
    }

    internal override ListVersionsResultParser CreateListVersionsParser()
    {
        return new VersionsResultParser();
    }

    public override bool SupportsRetry()
    {
        return true;
    }

    public override bool SupportsPathStyle()
    {
        return true;
    }

    public override ApiResponse SendRequestWithSigning(RequestStyle requestStyle, string bucketName, string objectKey, string rootPath, SseCustomerKey encryptionKey)
    {
        // Any caller of the virtual method gets Ok with empty headers and a null body, whatever
        // the arguments.
        return new ApiResponse(HttpStatusInfo.Ok, new CaseInsensitiveDictionary(false), null);
    }

    public ApiResponse SendRequest(RequestStyle requestStyle, string bucketName, string objectKey, string rootPath)
    {
        // The base. call skips the override above, and the encryption key passed on is always
        // null.
        return base.SendRequestWithSigning(requestStyle, bucketName, objectKey, rootPath, null);
    }

    protected override string GetAuthHeaderName()
    {
        return HeaderNames.HeaderKey08;
    }

    internal override bool IsKeepAliveEnabled()
    {
        return false;
    }

    internal static bool IsReservedChar(byte value)
    {
        // The byte is widened to a char, so a value counts as reserved only if that char appears
        // in StringTable.GetString17().
        return StringTable.GetString17().IndexOf((char)value) != -1;
    }

    internal static bool IsValidKey(string key)
    {
        // Each UTF-8 byte is checked on its own, so a non-ASCII character passes only if every one
        // of its bytes passes. An empty key has no bytes and is valid, while a null key makes
        // GetBytes throw ArgumentNullException.
        byte[] bytes = Encoding.UTF8.GetBytes(key);
        foreach (byte value in bytes)
        {
            if (!ByteFormatter.IsAllowedByte(value) || IsReservedChar(value))
            {
                return false;
            }
        }
        return true;
    }
}
