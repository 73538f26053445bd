/*
 * Adapts the SG proxy to ISGService. The constructor picks the endpoint from the settings, and
 * each credential request sends the account, login and password stored in those settings.
 */
using System;

namespace TorbeRo.S3Client.WebService.MBS
{
    class MBSSGService : ISGService
    {
        private SG m_sg;
        private TorbeRo.Client.Options.SGSettings m_sgSettings;

		public MBSSGService(TorbeRo.Client.Options.SGSettings sgSettings)
        {
			m_sgSettings = sgSettings;
            // Windows authentication selects /SGW.asmx, otherwise /SG.asmx; TrimEnd removes a
            // trailing slash first, so "base/" becomes "base/SG.asmx" rather than "base//SG.asmx".
            string sgEndpoint = m_sgSettings.UseWindowsAuthentication ? "/SGW.asmx" : "/SG.asmx";
            m_sg = new SG(m_sgSettings.ServiceUrl.TrimEnd('/') + sgEndpoint);
            m_sg.UseDefaultCredentials = m_sgSettings.UseWindowsAuthentication;
        }

        #region ISGService Members

        public void GetTempCredentials(string accountID, string email, string password, out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate)
        {
            // The caller's accountID, email and password are ignored in favor of the values from
            // the settings.
            m_sg.GetTempCredentials(m_sgSettings.AccountID, m_sgSettings.Login, m_sgSettings.Password, out tempAccessKey, out tempSecretKey, out token, out expireDate);
        }

        #endregion
    }
}
