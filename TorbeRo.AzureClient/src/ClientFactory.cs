/*
 * Builds BlobStorageClient instances for Azure accounts and creates URLs that carry shared access
 * signatures. CreateClientWithContext builds the underlying AzureStorageClient from either
 * SGSettings credentials or the account name and shared key. It then adds encryption, compression
 * and MD5 choices taken from a command or from the global options. BuildUrl gets a signed URL from
 * a new client and rewrites its scheme, host and port for the requested UrlType and CNAME.
 */
using System;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

using Settings = TorbeRo.Client.Options.Settings;
using HttpTransport = ExponentialBackoff;
using IHttpTransport = RequestOptions;
using IOperationContext = ResumableRangeTracker;

public class ClientFactory
{
    public static BlobStorageClient CreateClient(Settings settings)
    {
        return CreateClientWithContext(settings, null);
    }

    /// <summary>
    /// Only AzureSettings accounts are accepted; any other settings type throws. A non-null sync
    /// must be a CommandBase and supplies the encryption and compression choices. With null, the
    /// application-wide options are used.
    /// </summary>
    public static BlobStorageClient CreateClientWithContext(Settings settings, IOperationContext sync)
    {
        // The retry count and interval are read once and captured. Each call of requestMetrics
        // creates a new HttpTransport with them.
        int maxRetries = ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts;
        int timeoutMs = ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts;
        Fn<IHttpTransport> requestMetrics = delegate
        {
            return new HttpTransport(maxRetries, timeoutMs);
        };

        AzureStorageClient azure;
        RequestStyle requestStyle;
        if (settings is AzureSettings)
        {
            var azureSettings = (AzureSettings)settings;
            // When SGSettings are present, their login, password, account id and service URL take
            // the place of the account name and shared key.
            if (settings.SGSettings != null)
            {
                SGSettings sgSettings = settings.SGSettings;
                azure = new AzureStorageClient(sgSettings.Login, sgSettings.Password, sgSettings.AccountID, sgSettings.ServiceUrl, ((AzureSettings)settings).ServicePoint, azureSettings.UseSSL, requestMetrics);
            }
            else
            {
                azure = new AzureStorageClient(azureSettings.Account, azureSettings.SharedKey, azureSettings.ServicePoint, azureSettings.IsDevStoreAccount, azureSettings.UseSSL, requestMetrics);
            }
            requestStyle = azureSettings.RequestStyle;
        }
        else
        {
            throw new Exception(Localization.ServiceNames.Br() + settings.GetType());

        }
        // A missing encryption object becomes a new default one, and a null Password is then
        // filled from the global DecryptionPassword.
        EncryptionSettings encryptionSettings = sync == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings : ((CommandBase)sync).GetEncryptionSettings();
        if (encryptionSettings == null)
        {
            encryptionSettings = new EncryptionSettings();
        }

        if (encryptionSettings.Password == null)
        {
            encryptionSettings.Password = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword;
        }
        bool useCompression = sync == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseCompression : ((CommandBase)sync).GetUseCompression();
        return new BlobStorageClient(azure, requestStyle, encryptionSettings, useCompression, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5);
    }

    /// <summary>
    /// Each call builds a new client with the global options. A null expireDate asks for the
    /// client's default SAS; otherwise the expiry becomes an offset from now.
    /// </summary>
    public static string BuildUrl(Settings settings, string container, string absolutePath, string cname, UrlType urlType, DateTime? expireDate)
    {
        string tmp = string.Empty;
        BlobStorageClient azure = ClientFactory.CreateClient(settings);
        if (expireDate == null)
        {
            tmp = azure.CreateSAS(container, absolutePath);
        }
        else
        {
            // The offset is measured in UTC. An expiry 7 days ahead gives about 7 days, and a past
            // expiry gives a negative offset.
            TimeSpan offset = expireDate.Value.ToUniversalTime() - DateTime.UtcNow;
            tmp = azure.CreateSAS(RequestStyle.Path, FormatValidator.AllowedVerb1, container, absolutePath, offset);
        }
        return GetUrl(tmp, urlType, cname);
    }

    /// <summary>
    /// UrlType.Normal gives http and any other value gives https. An empty cname keeps the host
    /// from the signed URL.
    /// </summary>
    private  static string GetUrl(string url, UrlType urlType, string cname)
    {
        var tmpUrl = new Uri(url);
        string schema = urlType == UrlType.Normal ? Uri.UriSchemeHttp : Uri.UriSchemeHttps;
        if (string.IsNullOrEmpty(cname))
        {
            cname = tmpUrl.Host;
        }

        // IsDefaultPort is judged against the signed URL's own scheme, not the chosen one. The
        // port is written only when it differs from that scheme's default.
        if (tmpUrl.IsDefaultPort)
        {
            return string.Format(Localization.ServiceNames.BS(), schema, cname, tmpUrl.PathAndQuery);
        }
        else
        {
            return string.Format(Localization.ServiceNames.Bs(), schema, cname, tmpUrl.PathAndQuery, tmpUrl.Port);
        }
    }
}
