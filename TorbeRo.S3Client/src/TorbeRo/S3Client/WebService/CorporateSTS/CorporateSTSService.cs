/*
 * Gets temporary credentials from a LocalSTS proxy built on the settings' service URL, then copies
 * the returned access key, secret key, token and expiry into the out parameters.
 */
using System;

namespace TorbeRo.S3Client.WebService.CorporateSTS
{
    class CorporateSTSService : ISGService
    {
        private LocalSTS m_local;
        private TorbeRo.Client.Options.SGSettings m_sgSettings;

        public CorporateSTSService(TorbeRo.Client.Options.SGSettings sgSettings)
        {
            m_sgSettings = sgSettings;
            m_local = new LocalSTS(sgSettings.ServiceUrl);
            m_local.UseDefaultCredentials = m_sgSettings.UseWindowsAuthentication;
        }

        /// <summary>
        /// The accountID, email and password arguments are never read, so the caller's identity
        /// comes only from how the constructor set up the proxy.
        /// </summary>
        public void GetTempCredentials(string accountID, string email, string password, out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate)
        {
            TemporaryCredentials creds = m_local.GetToken();

            tempAccessKey = creds.AccessKeyId;
            tempSecretKey = creds.SecretAccessKey;
            token = creds.Token;
            expireDate = creds.Expiration;
        }
    }
}
