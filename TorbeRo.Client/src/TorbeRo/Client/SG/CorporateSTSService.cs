/*
 * Fetches home directories and temporary credentials from a WCF service at the URL in the
 * settings, over a WSHttpBinding. A nested holder builds one ServerClient on demand and forgets it
 * when its channel faults or a call fails, so the next request builds a fresh one. Each request
 * makes at most two attempts: the first CommunicationException resets the client and retries, and
 * the second is thrown as ADGatewayServerUnavailableException.
 */
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client.ADGateway;
using TorbeRo.Client.Options;
using System;
using System.ServiceModel;

namespace TorbeRo.Client.SG
{
    public class CorporateSTSService : ISGService
    {
        /// <summary>
        /// Shares one client across callers; m_lock guards both creation and Reset so building and
        /// clearing the client do not interleave.
        /// </summary>
        private class ServiceClientHolder
        {
            private ServerClient m_serverClient;

            private string m_serviceUrl;

            private object m_lock = new object();

            public ServiceClientHolder(string serviceUrl)
            {
                m_serviceUrl = serviceUrl;
            }

            public ServerClient GetServerClient()
            {
                lock (m_lock)
                {
                    // Null on first use and after each Reset, which makes the next caller build a
                    // new client.
                    if (m_serverClient == null)
                    {
                        WSHttpBinding binding = new WSHttpBinding();
                        m_serverClient = new ServerClient(binding, new EndpointAddress(m_serviceUrl));
                        // A faulted channel cannot be reused, so the fault clears the held client
                        // and the next call reconnects.
                        m_serverClient.InnerChannel.Faulted += InnerChannel_Faulted;
                    }
                    return m_serverClient;
                }
            }

            private void InnerChannel_Faulted(object sender, EventArgs e)
            {
                Logger.B("CorporateSTSService communication channel faulted. Will be recreated.");
                Reset();
            }

            public void Reset()
            {
                lock (m_lock)
                {
                    m_serverClient = null;
                }
            }
        }

        private ServiceClientHolder m_serviceClientHolder;

        public CorporateSTSService(SGSettings sgSettings)
        {
            m_serviceClientHolder = new ServiceClientHolder(sgSettings.ServiceUrl);
        }

        public string[] GetHomeDirectories()
        {
            // Two passes, for example: if pass 0 throws CommunicationException the client is reset
            // and pass 1 tries a new one; a failure on pass 1 surfaces as
            // ADGatewayServerUnavailableException.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    return m_serviceClientHolder.GetServerClient().GetHomeDirectories();
                }
                catch (CommunicationException ex)
                {
                    Logger.B("CorporateSTSService сommunication faulted. Channel will be recreated.", ex);
                    m_serviceClientHolder.Reset();
                    if (i != 0)
                        throw new ADGatewayServerUnavailableException(ex);
                }
            }
            return null;
        }

        public void GetTempCredentials(out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate)
        {
            // Passes null for account, e-mail, password and cancelable, so both overloads share
            // the same retry path.
            GetTempCredentials(null, null, null, out tempAccessKey, out tempSecretKey, out token, out expireDate, null);
        }

        public void GetTempCredentials(string accountID, string email, string password, out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate, ICancelable cancelable)
        {
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    // Only CommunicationException is caught for a retry; other exception types
                    // propagate at once.
                    TemporaryCredentials token2 = m_serviceClientHolder.GetServerClient().GetToken();
                    tempAccessKey = token2.AccessKeyId;
                    tempSecretKey = token2.SecretAccessKey;
                    token = token2.Token;
                    expireDate = token2.Expiration;
                    return;
                }
                catch (CommunicationException ex)
                {
                    Logger.B("CorporateSTSService сommunication faulted. Channel will be recreated.", ex);
                    m_serviceClientHolder.Reset();
                    if (i != 0)
                        throw new ADGatewayServerUnavailableException(ex);
                }
            }
            // The loop returns or throws by its second pass, so this point is not reached at run
            // time; C# still requires each out parameter to be assigned on every path.
            tempAccessKey = null;
            tempSecretKey = null;
            expireDate = DateTime.MinValue;
            token = null;
        }
    }
}
