/*
 * Builds an SG client from the given settings once, then forwards each temporary-credential
 * request to it unchanged.
 */
using System;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.SG
{
    public class MBSSGService : ISGService
    {
        private SG m_sg;
        private SGSettings m_sgSettings;

        public MBSSGService(SGSettings sgSettings)
        {
            m_sgSettings = sgSettings;

            // Windows authentication selects a different endpoint path.
            string endPoint = m_sgSettings.UseWindowsAuthentication ? "/SGW.asmx" : "/SG.asmx";

            m_sg = new SG(m_sgSettings.ServiceUrl.TrimEnd('/') + endPoint);
            // Default credentials are sent only with the Windows-authentication endpoint.
            m_sg.UseDefaultCredentials = m_sgSettings.UseWindowsAuthentication;
        }

        #region ISGService Members

        public void GetTempCredentials(string accountID, string email, string password,
            out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate)
        {
            m_sg.GetTempCredentials(accountID, email, password, out tempAccessKey, out tempSecretKey, out token, out expireDate);
        }

        #endregion
    }
}
