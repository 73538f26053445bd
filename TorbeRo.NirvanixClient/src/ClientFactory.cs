/*
 * Builds configured StorageClient instances from provider settings and the process-wide options,
 * and turns an object's download URL into a shareable link. CreateClient is where retry, chunking,
 * encryption and compression options are read, and every other method here creates a fresh client
 * through it on each call. BuildUrl asks such a client for a path-style download URL, and
 * FormatUrl then rewrites its scheme and host.
 */
using System;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.NirvanixClient.Nirvanix;

public class ClientFactory
{
    /// <summary>
    /// Throws InvalidCastException unless settings is a NirvanixSettings. Options are read from
    /// ClientEnvironment at call time, so a changed option only affects clients created afterwards.
    /// </summary>
    public static StorageClient CreateClient(Settings settings)
    {
        NirvanixSettings nirvanixSettings = (NirvanixSettings)settings;
        int maxRetries = ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts;
        int retryDelay = ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts;
        // The delegate hands out a new RetryPolicy on each call, built from the retry count and
        // delay captured just above.
        Fn<RetryPolicy> sessionFactory = delegate() { return new RetryPolicy(maxRetries, retryDelay); };
        NirvanixConnection credentials = new NirvanixConnection(nirvanixSettings.ApplicationKey, nirvanixSettings.UserName, nirvanixSettings.Password, false, nirvanixSettings.UseSSL, sessionFactory);
        credentials.ServiceUrl = nirvanixSettings.ServiceUrl;
        ChunkSettings chSettings = new ChunkSettings(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseChunks, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSizeKB, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency);
        EncryptionSettings encryptionSettings = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings;
        // A missing encryption configuration is replaced by a default one, so StorageClient always
        // receives an object.
        if (encryptionSettings == null)
        {
            encryptionSettings = new TorbeRo.Base.Encryption.EncryptionSettings();
        }

        // When the options already hold an EncryptionSettings, this assignment writes the
        // decryption password into that same shared object.
        if (encryptionSettings.Password == null)
        {
            encryptionSettings.Password = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword;
        }

        return new StorageClient(credentials, nirvanixSettings.RequestStyle, chSettings, encryptionSettings, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseCompression);
    }

    public static string BuildUrl(Settings settings, string containerName, string itemPath, string bucketBaseUrl, UrlType urlType, DateTime? expiresTime)
    {
        // The expiry becomes a duration from now: an expiresTime ten minutes ahead gives about 600
        // seconds, a past time gives a negative span, and no value gives TimeSpan.Zero.
        TimeSpan expires = expiresTime.HasValue ? TimeSpan.FromSeconds((Convert.ToDateTime(expiresTime.Value) - DateTime.Now).TotalSeconds) : TimeSpan.Zero;
        StorageClient client = CreateClient(settings);
        // Path request style is used here whatever RequestStyle the settings hold.
        string url = client.GetDownloadUrl(RequestStyle.Path, DO.UB, containerName, itemPath, expires, null);
        return FormatUrl(url, urlType, bucketBaseUrl);
    }

    private static string FormatUrl(string url, UrlType urlType, string bucketBaseUrl)
    {
        Uri uri = new Uri(url);
        // Only UrlType.Normal yields http; every other type yields https.
        string protocol = urlType == UrlType.Normal ? Uri.UriSchemeHttp : Uri.UriSchemeHttps;
        // A null or empty bucketBaseUrl keeps the host of the generated URL.
        if (string.IsNullOrEmpty(bucketBaseUrl))
        {
            bucketBaseUrl = uri.Host;
        }

        // A non-default port is carried into the link.
        if (!uri.IsDefaultPort)
        {
            // For example, an http URL on port 8080 is not on the default port, so the
            // four-argument format from Dy() receives 8080 as its last value.
            return string.Format(ResourceText.ResourceStrings.Dy(), protocol, bucketBaseUrl, uri.PathAndQuery, uri.Port);
        }

        return string.Format(ResourceText.ResourceStrings.DY(), protocol, bucketBaseUrl, uri.PathAndQuery);
    }
}
