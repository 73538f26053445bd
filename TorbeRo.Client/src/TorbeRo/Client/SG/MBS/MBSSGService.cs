/*
 * Passes credential, signed-URL, bucket and restore requests to a gateway web service, adding the
 * account ID, login and password from the settings given to the constructor. The constructor picks
 * the endpoint once and stores the client in a field that the other methods share. FTP and SFTP
 * credentials come back as an encrypted string that is turned into auth data objects. OpenStack
 * credentials are not supported.
 */
using System;

using TorbeRo.Client.Options;

namespace TorbeRo.Client.SG.MBS {
    public class MBSSGService : MBSSGServiceBase {
        readonly GatewayClient m_sg;
        internal MBSSGService(SGSettings SGSettings) : base(SGSettings) {
            string serviceUrl = SGSettings.ServiceUrl.TrimEnd('/') + (SGSettings.UseWindowsAuthentication ? "/SGW.asmx" : "/SG.asmx");
            // UseDefaultCredentials follows the same flag, so only the Windows-authentication
            // endpoint is called with the current process identity.
            m_sg = new GatewayClient { Url = serviceUrl, PreAuthenticate = false, AllowAutoRedirect = true, UseDefaultCredentials = SGSettings.UseWindowsAuthentication };
        }

        public override string GetResourceString(string canonicalString, string queryString, out string accessKey) {
            return m_sg.GetResourceString(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, canonicalString, queryString, out accessKey);
        }

        public override void GetTempCredentials(out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate) {
            m_sg.GetTempCredentials(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, out tempAccessKey, out tempSecretKey, out token, out expireDate);
        }

        public override void GetFtpTempCredentials(out FTPMBSAuthData ftpMBSAuthData) {
            Logger.Trace("Getting temp credentials. AccountID: {0}, Login: {1}", SGSettings.AccountID, SGSettings.Login);
            string encryptedData;
            m_sg.GetFtpTempCredetials(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, out encryptedData);
            // The gateway returns FTP credentials only as an encrypted string, and
            // FromEncryptedXml builds the auth data from it.
            ftpMBSAuthData = FTPMBSAuthData.FromEncryptedXml(encryptedData);
        }

        public override void GetSFTPTempCredentials(out SFTPMBSAuthData sftpMBSAuthData) {
            Logger.Trace("Getting temp credentials. AccountID: {0}, Login: {1}", SGSettings.AccountID, SGSettings.Login);
            string encryptedData;
            m_sg.GetSFTPTempCredetials(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, out encryptedData);
            sftpMBSAuthData = SFTPMBSAuthData.FromEncryptedXml(encryptedData);
        }

        public override void GetOpenStackTempCredentials(out OpenStackMBSAuthData openStackMBSAuthData) {
            // Throws on every call, so callers must not ask this service for OpenStack
            // credentials.
            throw new NotSupportedException();
        }

        public S3Object[] GetUserBuckets() {
            // This gateway call takes the login and password before the account ID, unlike the
            // other calls here.
            return m_sg.GetUserBuckets(SGSettings.Login, SGSettings.Password, SGSettings.AccountID);
        }

        public override void GetGoogleTemporaryCredentials(out string projectId, out string token, out DateTime expireDate) {
            m_sg.GetGoogleTemporaryCredentials(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, out projectId, out token, out expireDate);
        }

        public override bool GetRestoreJob(long size, string bucket, string key) {
            return m_sg.GetRestoreJob(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, size, bucket, key);
        }

        public override string GetSignedUrl(string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL) {
            return m_sg.GetSignedUrl3(SGSettings.AccountID, SGSettings.Login, SGSettings.Password, bucketName, key, minutes, responseContentDisposition, useSSL);
        }
    }
}
