/*
 * Implements the StorageClient operations by forwarding each call to one S3RequestExecutor, adding
 * client-side work in a few places. Puts and parts get header preparation, an optional MD5 and a
 * pre-upload HEAD. Same-key copies of a version reuse that version's own headers, a rejected HEAD
 * still yields headers, and restores can take a gateway route. Most overrides pass their arguments
 * straight through, with a null CancelToken where the override takes none. The executor is set by
 * the constructors, and the base class receives the service client, optional storage, request
 * style, chunk settings and the AWS flag.
 */
using ByteRange = ChunkRange;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.Client.Chunks;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Properties;
using TorbeRo.S3Client.S3;
using HttpStatusCode = System.Net.HttpStatusCode;

/// <summary>
///   Client for the Amazon S3 service.
/// </summary>
internal class S3SignedClient : StorageClient
{
    
  /// <summary>
  ///   Create client with given settings. No connection is made before call is issued.
  /// </summary>
  /// <param name="client">service client</param>
  /// <param name="settings">client settings</param>
  /// <param name="chunkSettings">Chunks Settings</param>
  public S3SignedClient(
    S3ClientBase client,
    S3RequestExecutor settings,
    RequestStyle style,
    ChunkSettings chunkSettings,
    bool
      isAws)
    : base(client, null, style, chunkSettings, isAws)
  {
    // This overload gives the base class null storage; otherwise it matches the one below.
    executor = settings;
  }

  public S3SignedClient(
    S3ClientBase client,
    S3RequestExecutor settings,
    S3Storage storage,
    RequestStyle style,
    ChunkSettings chunkSettings,
    bool isAws)
    : base(client, storage, style, chunkSettings, isAws)
  {
    executor = settings;
  }

    #region Overrides of StorageClient

    internal override InternalListBucketResult ListBucketPage(
    string bucketName,
    string prefix,
    string marker,
    int maxKeys,
    string delimiter,
    CancelToken cp)
  {
    // One call sends one listing request; moving to the next page with marker is up to the caller.
    return
      executor.ListObjects(
        bucketName,
        prefix,
        marker,
        maxKeys,
        delimiter,
        cp);
  }

  public override BucketListing GetAccountDetails()
  {
    BucketListing details = executor.ListBuckets();
    // The listing's owner is registered through AddAclPrincipal before the result is returned.
    AddAclPrincipal(details.Owner);
    return details;
  }

  private bool RequiresExistenceCheck(Stream stream, long length)
  {
    // A null stream always gets the check. Any other stream gets it when S3ClientBase forces it,
    // when length exceeds 12582912 bytes, or when the stream cannot seek. Example: a seekable
    // 1,000,000-byte stream with no forced check skips it, while the same stream at 20,000,000
    // bytes gets it.
    if (stream == null)
      return true;
    if (S3ClientBase.IsUploadCheckForced() || length > 12582912L || !stream.CanSeek)
      return true;
    return false;
  }

  private void CheckObjectAccess(string bucketName, string key, Stream stream, long length, CancelToken token)
  {
    if (!RequiresExistenceCheck(stream, length))
      return;
    // The HEAD result is discarded. 403, 404 and bad-request errors are ignored, so a missing or
    // unreadable target does not stop the upload. Any other exception from the HEAD propagates and
    // aborts it before data is sent.
    try
    {
      executor.HeadObject(bucketName, key, (string)null, (SseCustomerKey)null, token);
    }
    catch (Status403Exception)
    {
    }
    catch (Status404Exception)
    {
    }
    catch (BadRequestException)
    {
    }
  }

  internal override void PutObjectData(
    string bucketName,
    string key,
    SseCustomerKey encryptionKey,
    CaseInsensitiveDictionary headers,
    Fn<Stream> streamFactory,
    bool flag,
    long length,
    CancelToken state)
  {
    LogFacade.InfoFormat3(
      StringTable.GetString766(),
      (object)bucketName,
      (object)key,
      (object)length);
    headers = headers ?? new CaseInsensitiveDictionary(false);
    // Entries set below go into this new dictionary, not into the caller's argument; a null
    // argument first becomes an empty one.
    headers = new CaseInsensitiveDictionary(headers, false);
    // The MimeLookup result for the key replaces any caller value under this header.
    headers[HeaderNames.HeaderKey18] = MimeLookup.FindContentType(key);
    // A SigningHeader03 value that CannedAclMapper maps to the default AclPermission is rejected.
    // The error is logged and thrown before streamFactory is called or any request is sent.
    if (headers.ContainsKey(S3Constants.SignatureHeaders.SigningHeader03) && CannedAclMapper.ParseCannedAcl(headers[S3Constants.SignatureHeaders.SigningHeader03]) == default(AclPermission))
    {
      Exception exception = (Exception)ClientLibException.A(Resources.strFormatInvalidCannedACl, new object[1]
      {
        (object) headers[S3Constants.SignatureHeaders.SigningHeader03]
      });
      LogFacade.Error2((object)string.Format(StringTable.GetString767(), (object)bucketName, (object)key, (object)length), exception);
      throw exception;
    }
    // streamFactory is called here, possibly inside ComputeContentMd5, and again for the body, so
    // it must be able to produce the stream more than once.
    CheckObjectAccess(bucketName, key, streamFactory(), length, (CancelToken)state);
    // The MD5 header is set only when Verbose is on and a hash was returned; otherwise any caller
    // value stays.
    if (Verbose)
    {
      string md5 = ComputeContentMd5(streamFactory);
      if (md5 != null)
        headers[HeaderNames.HeaderKey16] = md5;
    }
    // The length header always comes from the length argument, not from the stream.
    headers[HeaderNames.HeaderKey13] = Convert.ToString(length);
    this.executor.PutObject(bucketName, key, encryptionKey, headers, streamFactory(), flag, state);
  }

  public override bool TryGetObjectMetadataCore(string bucketName, string key, string versionId, out CaseInsensitiveDictionary headers, SseCustomerKey encryptionKey = null)
  {
    try
    {
      // Returns true for a normal HEAD reply and false with null headers only for a 404; any other
      // exception propagates.
      headers = this.executor.HeadObject(bucketName, key, versionId, encryptionKey, (CancelToken)null);
    }
    catch (BadRequestException ex)
    {
      // A bad-request reply still counts as found. Its headers are read from the HTTP response of
      // the LightWebException this code expects as the inner exception.
      headers = CaseInsensitiveDictionary.FromNameValueCollection((NameValueCollection)((LightWebException)((Exception)ex).InnerException).WebException.Response.Headers);
      return true;
    }
    catch (Status404Exception)
    {
      headers = (CaseInsensitiveDictionary)null;
      return false;
    }
    return true;
  }

  protected override PrincipalGroups ReadAclCore(string bucketName, string key)
  {
    return this.executor.GetAccessControl(this, bucketName, key, (CancelToken)null);
  }

  public override InitiateMultipartUploadResult InitiateMultipartUpload(
    string bucketName,
    string key,
    SseCustomerKey encryptionKey,
    CaseInsensitiveDictionary headers,
    CancelToken state)
  {
    InitiateMultipartUploadResult multipartUploadResult = this.executor.InitiateMultipartUpload(bucketName, key, encryptionKey, headers, (CancelToken)state);
    // The logged upload ID is the value the part, listing, completion and abort overrides below
    // take as uploadId.
    LogFacade.InfoFormat5(StringTable.GetString906(), (object) multipartUploadResult.UploadId);
    return multipartUploadResult;
  }

  /// <summary>
  /// A non-null headers argument is modified in place: length and MD5 are set on it and one header
  /// is removed. The reply must contain the HeaderNames.HeaderKey20 header. Without it, all response headers
  /// are logged and the call throws.
  /// </summary>
  public override CaseInsensitiveDictionary UploadPart(
    string bucketName,
    string key,
    SseCustomerKey encryptionKey,
    string uploadId,
    long partNumber,
    long length,
    Fn<Stream> streamFactory,
    CaseInsensitiveDictionary headers,
    CancelToken state)
  {
    // Unlike PutObjectData, the access check runs first and there is no canned-ACL validation. A
    // null headers argument is replaced by a new dictionary that the caller does not see.
    CheckObjectAccess(bucketName, key, streamFactory(), length, (CancelToken)state);
    headers = headers ?? new CaseInsensitiveDictionary(false);
    if (Verbose)
    {
      string md5 = ComputeContentMd5(streamFactory);
      if (md5 != null)
        headers[HeaderNames.HeaderKey16] = md5;
    }
    headers[HeaderNames.HeaderKey13] = Convert.ToString(length);
    headers.Remove(StringTable.GetString857());
    // streamFactory is called again here for the body, so it must yield a new stream for this part
    // each time.
    CaseInsensitiveDictionary responseHeaders = this.executor.UploadPart(bucketName, key, encryptionKey, uploadId, partNumber, length, streamFactory(), headers, (CancelToken)state);
    if (!((Dictionary<string, string>)responseHeaders).ContainsKey(HeaderNames.HeaderKey20))
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendLine(StringTable.GetString858());
      foreach (KeyValuePair<string, string> keyValuePair in (Dictionary<string, string>)responseHeaders)
        stringBuilder.AppendFormat(StringTable.GetString859(), (object)keyValuePair.Key, (object)keyValuePair.Value);
      LogFacade.Error3((object) stringBuilder);
      throw new Exception(StringTable.GetString860());
    }
    return responseHeaders;
  }

  public override CompleteMultipartUploadResult CompleteMultipartUpload(
    string bucketName,
    string key,
    string uploadId,
    List<TorbeRo.S3Client.Data.UploadPart> parts,
    CancelToken state)
  {
    return this.executor.CompleteMultipartUpload(bucketName, key, uploadId, parts, state);
  }

  public override ListPartsResult ListParts(
    string bucketName,
    string key,
    string uploadId,
    long partNumberMarker,
    string encodingType,
    CancelToken state)
  {
    return this.executor.ListParts(bucketName, key, uploadId, partNumberMarker, encodingType, state);
  }

  public override CaseInsensitiveDictionary GetObjectMetadataCore(string bucketName, string key, string versionId, SseCustomerKey encryptionKey)
  {
    // Unlike TryGetObjectMetadataCore, a 404 or bad-request error here reaches the caller.
    return this.executor.HeadObject(bucketName, key, versionId, encryptionKey, (CancelToken)null);
  }

  protected override void DeleteObjectRequest(
    string bucketName,
    string key,
    string versionId,
    string mfaSerial,
    string mfaToken)
  {
    this.executor.SetBucketAcl(bucketName, key, versionId, mfaSerial, mfaToken, (CancelToken)null);
  }

  public override MultiDeleteResult DeleteMultipleObjects(
    string bucketName,
    IList<MultiDeleteObject> objects,
    string mfaSerial,
    string mfaToken,
    bool quiet,
    CancelToken state)
  {
    return this.executor.DeleteObjects(bucketName, objects, mfaSerial, mfaToken, quiet, state);
  }

  internal override Stream GetObjectStreamWithMetadata(
    string bucketName,
    string key,
    string versionId,
    SseCustomerKey encryptionKey,
    ByteRange range,
    bool flag,
    out CaseInsensitiveDictionary headers,
    out HttpStatusInfo response,
    CancelToken state)
  {
    // range is forwarded as given, and headers and response are filled by the executor before the
    // stream is returned.
    return this.executor.GetObject(bucketName, key, versionId, encryptionKey, range, out headers, out response, state);
  }

  public override bool GetRequestPayer(string bucketName)
  {
    // This override takes no CancelToken, so null is passed; the same holds for the other
    // overrides below that pass null.
    return executor.HasRequestPayment(bucketName, (CancelToken)null);
  }

  public override void CreateBucketInRegion(string bucketName, Datacenter datacenter)
  {
    executor.CreateBucket(bucketName, datacenter, (CancelToken)null);
  }

  public override void DeleteBucket(string bucketName)
  {
    executor.DeleteBucket(bucketName, (CancelToken)null);
  }

  public override InternalListVersionsResult ListVersionsPage(
    string bucketName,
    string prefix,
    string keyMarker,
    string versionIdMarker,
    int maxKeys,
    string delimiter,
    CancelToken state)
  {
    return executor.ListVersions(bucketName, prefix, keyMarker, versionIdMarker, maxKeys, delimiter, state);
  }

  protected override void SetAclCore(string bucketName, string key, PrincipalGroups acl)
  {
    XmlWriter writer;
    using (Stream stream = this.CreateAclStream(bucketName, key, acl, out writer))
    {
      // Setting Position to the preamble length skips any byte-order mark, so the request body
      // starts at the XML. Example: an encoding with the three-byte UTF-8 preamble gives Position
      // 3, and one with an empty preamble gives 0. The using block disposes the stream after the
      // request returns.
      stream.Position = (long) writer.Settings.Encoding.GetPreamble().Length;
      this.executor.PutBucketPolicy(bucketName, key, stream, (CancelToken) null);
    }
  }

  protected override CopyResult CopyObjectCore(
    string sourceBucket,
    string sourceKey,
    string versionId,
    SseCustomerKey sourceEncryptionKey,
    string destinationBucket,
    string destinationKey,
    SseCustomerKey destinationEncryptionKey,
    MetadataDirective directive,
    CaseInsensitiveDictionary headers,
    CancelToken state)
  {
    // Copying a given version onto the same bucket and key with no caller headers reuses the
    // source's headers from a HEAD, minus the entries removed below. Example: versionId v2 with
    // the same bucket and key and null headers triggers the HEAD. An empty versionId, a different
    // bucket or key, or any caller headers skip it. The comparisons are case-sensitive.
    if (!string.IsNullOrEmpty(versionId) && string.Compare(sourceBucket, destinationBucket, StringComparison.InvariantCulture) == 0 && (string.Compare(sourceKey, destinationKey, StringComparison.InvariantCulture) == 0 && headers == null))
    {
      headers = this.executor.HeadObject(sourceBucket, sourceKey, versionId, sourceEncryptionKey, (CancelToken) state);
      headers.Remove(HeaderNames.HeaderKey30);
      headers.Remove(HeaderNames.HeaderKey05);
      headers.Remove(HeaderNames.HeaderKey13);
      headers.Remove(HeaderNames.HeaderKey20);
      headers.Remove(HeaderNames.HeaderKey19);
      headers.Remove(HeaderNames.HeaderKey40);
      headers.Remove(HeaderNames.HeaderKey10);
      headers.Remove(S3Constants.SignatureHeaders.SigningHeader31);
      headers.Remove(S3Constants.SignatureHeaders.SigningHeader07);
      headers.Remove(S3Constants.SignatureHeaders.SigningHeader08);
      headers.Remove(S3Constants.SignatureHeaders.SigningHeader02);
      headers.Remove(S3Constants.SignatureHeaders.SigningHeader12);
    }
    // From here the executor always receives a dictionary, empty when no headers were given.
    if (headers == null)
      headers = new CaseInsensitiveDictionary(false);
    return this.executor.CopyObject(sourceBucket, sourceKey, versionId, sourceEncryptionKey, destinationBucket, destinationKey, destinationEncryptionKey, directive, headers, state);
  }

  public override BucketVersioningInfo GetVersioningInfo(string bucketName)
  {
    return executor.GetBucketVersioning(bucketName, (CancelToken)null);
  }

  public override void SetVersioningInfo(string bucketName, bool versioningEnabled, bool mfaDeleteEnabled, string mfaSerial, string mfaToken)
  {
    executor.SetBucketVersioning(bucketName, versioningEnabled, mfaDeleteEnabled, mfaSerial, mfaToken, (CancelToken)null);
  }

  public override LifecycleConfiguration GetLifecycle(string bucketName, CancelToken state)
  {
    return executor.GetLifecycleConfiguration(bucketName, state);
  }

  public override void SetLifecycle(string bucketName, LifecycleConfiguration configuration, CancelToken state)
  {
    executor.SetLifecycleConfiguration(bucketName, configuration, (CancelToken)state);
  }

  public override ListMultipartUploadsResult ListMultipartUploads(
    RequestStyle style,
    string bucketName,
    long maxUploads,
    string keyMarker,
    string uploadIdMarker,
    CancelToken state)
  {
    return executor.ListMultipartUploads(bucketName, maxUploads, keyMarker, uploadIdMarker, (CancelToken)state);
  }

  public override void AbortMultipartUpload(string bucketName, string key, string uploadId, CancelToken state)
  {
    executor.AbortMultipartUpload(bucketName, key, uploadId, (CancelToken)state);
  }

  public override void RestoreObject(
    string bucketName,
    string key,
    string versionId,
    int days,
    long length,
    CancelToken state)
  {
    // With the gateway enabled, only length, bucketName and key reach GetRestoreJob and the
    // executor is not called. Otherwise all arguments go to the executor.
    if (ServiceClient.IsGatewayEnabled())
    {
      ServiceClient.GetSecurityGatewayService().GetRestoreJob(length, bucketName, key);
    }
    else
    {
        executor.RestoreObject(bucketName, key, versionId, days, length, (CancelToken)state);
    }
  }

  public override LoggingConfig GetLoggingConfig(string bucketName)
  {
    return executor.GetBucketLogging(bucketName, (CancelToken)null);
  }

  public override void SetRequestPayer(string bucketName, bool enabled)
  {
    executor.SetBucketPublicAccess(bucketName, enabled, (CancelToken)null);
  }

  public override Datacenter GetBucketRegion(string bucketName)
  {
    RegionStorageProvider provider = (object)this.executor.GetBucketEndpoint(bucketName, (CancelToken)null) as RegionStorageProvider;
    // Any endpoint that is not a RegionStorageProvider, including null, yields Datacenter.Unknown.
    // Otherwise the provider's Label is parsed by DatacenterMapper.
    if (provider == null)
      return Datacenter.Unknown;
    return DatacenterMapper.ParseDatacenter(provider.Label);
  }

  public override string GetBucketPolicy(string bucketName, CancelToken state)
  {
    return executor.GetBucketPolicy(bucketName, state);
  }

  public override void PutObjectText(string bucketName, string text, CancelToken state)
  {
    executor.PutBucketPolicyText(bucketName, text, (CancelToken)state);
  }

  public override void DeleteBucketPolicy(string bucketName, CancelToken state)
  {
    executor.DeleteBucketPolicy(bucketName, state);
  }

  public override Tagging GetTagging(string bucketName, CancelToken state)
  {
    return executor.GetBucketCors(bucketName, state);
  }

  public override void SetTagging(string bucketName, Tagging tagging, CancelToken state)
  {
    executor.SetBucketCors(bucketName, tagging, (CancelToken)state);
  }

  public override RRSNotification GetRrsNotification(string bucketName, CancelToken state)
  {
    return executor.GetRrsNotification(bucketName, state);
  }

  public override void SetRrsNotification(string bucketName, RRSNotification notification, CancelToken state)
  {
    executor.SetRrsNotification(bucketName, notification, (CancelToken)state);
  }

  public override WebsiteConfiguration GetBucketWebsite(string bucketName, CancelToken token)
  {
    return executor.GetWebsiteConfiguration(bucketName, token);
  }

  public override void SetBucketWebsite(string bucketName, WebsiteConfiguration configuration, CancelToken token)
  {
    executor.SetWebsiteConfiguration(bucketName, configuration, token);
  }

  public override void DeleteTagging(string bucketName, CancelToken state)
  {
    executor.DeleteBucketCors(bucketName, state);
  }

  public override void DeleteBucketTagging(string bucketName, CancelToken token)
  {
    executor.DeleteWebsiteConfiguration(bucketName, token);
  }

  public override string GetPresignedUrl(
    RequestStyle style,
    string endpoint,
    string bucketName,
    string key,
    TimeSpan expiresIn,
    string versionId = null)
  {
      DateTime now = DateTime.UtcNow;
      DateTime sdate;
      // A zero expiresIn means seven days; any other span, even a negative one, is added to now.
      // Both bounds are UTC, and the start is the same instant. Example: called at 10:00 UTC with
      // two hours, the expiry is 12:00; with TimeSpan.Zero it is 10:00 seven days later.
      if (TimeSpan.Zero != expiresIn)
      {
          sdate = now.Add(expiresIn);
      }
      else
      {
          sdate = now.AddDays(7.0);
      }
      return this.executor.GeneratePresignedUrl(bucketName, key, now, sdate, (CancelToken) null);
  }

    #endregion

    /// <summary>
    /// Assigned only in the constructors; the request-sending overrides go through it.
    /// </summary>
    private readonly S3RequestExecutor executor;
}
