/*
 * Picks a provider-specific storage client from a storage's settings, and builds shareable object
 * URLs. CreateClient branches on the concrete settings type, first on whether SGSettings is set
 * and then on the provider. It wraps the chosen request handler in a StorageClient, ObjectReader
 * or S3SignedClient, with chunk and MD5 options read from the global client environment.
 * GetPresignedUrl uses CreateClient either to sign a distribution URL under a key-pair policy or
 * to presign a bucket object URL. ConvertToUrlType then rewrites the scheme, host and port for the
 * requested URL type.
 */
using System;

using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;

using TorbeRo.S3Client.S3;

using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Chunks;

using App.Strings;

public class S3ClientFactory {
  public static StorageClient CreateClient(S3Storage theStorage) {
    return CreateClient(theStorage, false);
  }
  public static StorageClient CreateClient(S3Storage theStorage, bool theUseTests) {
    // The cast throws if the storage is not a StorageProviderBase.
    Settings anMp = ((StorageProviderBase)theStorage).GetSettings();
    ChunkSettings chunks = new ChunkSettings(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseChunks, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSizeKB, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency);
    if (anMp is S3SettingsBase) {
      S3SettingsBase amlS = (S3SettingsBase)anMp;
      S3ClientBase lib;
      // With SGSettings present, handlers get null as their third argument instead of the default
      // client factory. Because the checks use `is`, a settings object that matches several tests
      // takes the first matching branch.
      if (anMp.SGSettings != null) {
        if (anMp is S3CompatibleSettings) {
          lib = new S3CompatibleHandler(theStorage, theUseTests, null);
        }
        else if (anMp is ScalitySettings) {
          lib = new PathStyleRequest2(theStorage, theUseTests, null);
        }
        else {
          lib = new S3Handler(theStorage, theUseTests, (Fn<RequestOptions>)null);

          // In this branch S3Settings always get a signed client, while the branch further down
          // skips it for GovCloud accounts.
          if (anMp is S3Settings) {
            S3RequestExecutor libBase;
            if (anMp is S3ChineseSettings) {
              libBase = new S3ChineseHandler(theStorage);
            }
            else {
              libBase = new S3RequestExecutor(theStorage);
            }
            return new S3SignedClient(lib, libBase, theStorage, amlS.RequestStyle, chunks, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5);
          }
        }
      }
      else if (anMp is MezeoSettings) {
        lib = new ConcreteRequest(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());
      }
      else if (anMp is WalrusSettings) {
        lib = new S3Requester(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());
        // Walrus is the only provider that returns an ObjectReader wrapper rather than a
        // StorageClient.
        return new ObjectReader(lib, theStorage, amlS.RequestStyle, chunks, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5);
      }
      else if (anMp is ArubaSettings) {
        lib = new ThrottledRequestClient(theStorage, S3ClientBase.GetDefaultClientFactory());
      }
      else if (anMp is CloudianSettings) {
        lib = new SelectableItem(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());
      }
      else if (anMp is S3CompatibleSettings) {
        lib = new S3CompatibleHandler(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());
      }
      else if (anMp is QNAPSettings) {
        lib = new PathStyleRequest(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());
      }
      else if (anMp is ScalitySettings) {
        lib = new PathStyleRequest2(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());
      }
      else {
        S3Settings ams = (anMp as S3Settings);
        lib = new S3Handler(theStorage, theUseTests, S3ClientBase.GetDefaultClientFactory());

        // Non-S3Settings types that reach this fallback, and GovCloud accounts, get the plain
        // StorageClient built below.
        if ((ams != null) && !ams.IsGovCloudAccount) {
          S3RequestExecutor libBase;
          if (anMp is S3ChineseSettings) {
            libBase = new S3ChineseHandler(theStorage);
          }
          else {
            libBase = new S3RequestExecutor(theStorage);
          }
          return new S3SignedClient(lib, libBase, theStorage, amlS.RequestStyle, chunks, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5);
        }
      }
      return new StorageClient(lib, theStorage, amlS.RequestStyle, chunks, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5);
    }
    else {
      // Settings that do not derive from S3SettingsBase are rejected, and their type name is
      // appended to the message.
      throw new Exception(StringTable.GetUnsupportedSettingsText() + anMp.GetType());
    }
  }

  /// <summary>
  /// Returns null for anything but S3Settings, so callers must check the result.
  /// </summary>
  public static CloudFrontApi CreateSigner(Settings theMp) {
    S3Settings amS = theMp as S3Settings;
    if (amS != null) {
      CloudFrontClient client = new CloudFrontClient(theMp, amS.AWSKey, amS.AWSSecret, S3ClientBase.GetDefaultClientFactory());
      return new CloudFrontApi(client);
    }
    return null;
  }

  public static string GetPresignedUrl(S3Storage theStorage, string theBucket, string theBKeyS, string theDomain, UrlType theUrlTypeTarget,
    DateTime? theExpiresAt, PolicySettings thePolicy, string theHostReplacement = null) {
    string ret = string.Empty;
    // A policy selects the signed-URL route; the domain, private key and key pair id are all
    // validated before any client is created.
    if (thePolicy != null) {
      if (theDomain == null) {
        throw new Exception(StringTable.GetDomainRequiredText());
      }
      if (string.IsNullOrEmpty(thePolicy.PrivateKey)) {
        throw new Exception(StringTable.GetPrivateKeyRequiredText());
      }
      if (string.IsNullOrEmpty(thePolicy.KeyPairId)) {
        throw new Exception(StringTable.GetKeyPairIdRequiredText());
      }
      StorageClient lib = CreateClient(theStorage);
      ret = lib.GetSignedUrl(theDomain, theBKeyS, theExpiresAt, thePolicy, theUrlTypeTarget);
    }
    else {
      // The lifetime is the UTC expiry minus the current time. For example, an expiry of 10:30 UTC
      // at 10:00 UTC gives 1800 seconds, and a past expiry gives a negative span. With no expiry
      // the span is zero.
      TimeSpan dt = (theExpiresAt.HasValue ? TimeSpan.FromSeconds((theExpiresAt.Value.ToUniversalTime() - DateTime.UtcNow).TotalSeconds) : TimeSpan.Zero);
      StorageClient lib = CreateClient(theStorage);
      // Virtual-host style is used only when the bucket name passes the DNS-naming check and lacks
      // the configured suffix; otherwise path style is used.
      if (lib.CheckBucketName(theBucket, BucketNaming.ValidDNS) && !theBucket.EndsWith(StringTable.GetString38())) {
        ret = lib.GetPresignedUrl(RequestStyle.VHost, FormatValidator.AllowedVerb1, theBucket, theBKeyS, dt, theHostReplacement);
      }
      else {
        ret = lib.GetPresignedUrl(RequestStyle.Path, FormatValidator.AllowedVerb1, theBucket, theBKeyS, dt, theHostReplacement);
      }
      // https://domain.amazonaws.com/xx/yy?params=... -> https://domain.amazonaws.com/xx/yy 
      if (!theExpiresAt.HasValue) {
        // With no expiry the signature query is cut off, leaving a plain object URL.
        ret = ret.Substring(0, ret.IndexOf('?'));
      }
    }
    // In the presign branch theDomain may be null, in which case the conversion keeps the URL's
    // own host.
    return ConvertToUrlType(ret, theUrlTypeTarget, theDomain);
  }

  /// <summary>
  /// Rebuilds a URL for the target type: it swaps the scheme, optionally replaces the host, and for
  /// RTMP rebuilds the URL from the decoded signature and the path.
  /// </summary>
  static string ConvertToUrlType(string theUrl, UrlType theUrlTypeTarget, string theHost) {
    Uri uri = new Uri(theUrl);

    string schema = String.Empty;
    switch (theUrlTypeTarget) {
      case UrlType.Normal: schema = Uri.UriSchemeHttp; break;
      case UrlType.Security: schema = Uri.UriSchemeHttps; break;
      case UrlType.Rtmp: schema = StringTable.GetString14(); break;
      // Unrecognised URL types fall back to http, the same as Normal.
      default: schema = Uri.UriSchemeHttp; break;
    }

    string host = String.IsNullOrEmpty(theHost) ? uri.Host : theHost;

    if (theUrlTypeTarget == UrlType.Rtmp) {
      UrlSignatureParts ussShareUri = new UrlSignatureParts(theUrl);

      string md5Encoded = ussShareUri.GetSignature();
      string md5Decoded = CloudFrontClient.DecodeSignature(md5Encoded);
      // If the path starts with the configured prefix, one character is removed so the format
      // string can place the path itself.
      string path = ussShareUri.GetPath().StartsWith(StringTable.GetString4()) ? ussShareUri.GetPath().Substring(1) : ussShareUri.GetPath();
      // Host-style URLs carry no query part in the result; path-style ones keep the original
      // query.
      if (ussShareUri.IsHostStyle()) {
        return String.Format(StringTable.GetS3UrlFormat(), schema, host, md5Decoded, path);
      }
      else {
        return String.Format(StringTable.GetS3UrlWithQueryFormat(), schema, host, path, md5Decoded, ussShareUri.GetQuery());
      }
    }
    // The port test uses the source URL's scheme, so a default port for the old scheme is dropped
    // even when the scheme changes.
    if (uri.IsDefaultPort) {
      return String.Format(StringTable.GetUrlFormat(), schema, host, uri.PathAndQuery);
    }
    else {
      return String.Format(StringTable.GetUrlWithPortFormat(), schema, host, uri.PathAndQuery, uri.Port);
    }
  }
}
