/*
 * Calls the SG2 web service to obtain signed resource strings, temporary credentials for several
 * storage back ends, restore jobs and signed URLs. The abstract base holds the SG settings and
 * fixes the set of operations. MBSSGService2 points an SG2 proxy at the configured service URL
 * once, in its constructor. Each call then builds a request from the same account and owner IDs,
 * bucket, login and password, and copies the response into out parameters or a return value. The
 * FTP, SFTP and OpenStack responses carry an encrypted XML code, which is decoded into the
 * matching auth data type.
 */
using System;

namespace TorbeRo.Client.SG.MBS
{
    public abstract class MBSSGServiceBase : ISGService
    {
        /// <summary>
        /// Setter is private, so the settings reference is fixed at construction; the derived class
        /// reads every request field from it.
        /// </summary>
        public TorbeRo.Client.Options.SGSettings SGSettings { get; private set; }

        internal MBSSGServiceBase(TorbeRo.Client.Options.SGSettings sgsettings)
        {
            this.SGSettings = sgsettings;
        }

        public abstract string GetResourceString(string canonicalString, string queryString, out string accessKey);
        public abstract void GetTempCredentials(out string tempAccessKey, out string tempSecretKey, out string token, out System.DateTime expireDate);
        public abstract void GetFtpTempCredentials(out FTPMBSAuthData ftpMBSAuthData);
        public abstract void GetSFTPTempCredentials(out SFTPMBSAuthData sftpMBSAuthData);
        public abstract void GetOpenStackTempCredentials(out OpenStackMBSAuthData openStackMBSAuthData);
        public abstract void GetGoogleTemporaryCredentials(out string projectId, out string token, out DateTime expireDate);
        public abstract bool GetRestoreJob(long size, string bucket, string key);
        public abstract string GetSignedUrl(string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL);
    }

    public class MBSSGService2 : MBSSGServiceBase
    {
        readonly SG2 m_sg;

        internal MBSSGService2(TorbeRo.Client.Options.SGSettings sgsettings) : base(sgsettings)
        {
            // TrimEnd removes every trailing slash before the fixed suffix is added, so "base" and
            // "base//" both become "base/webservices/sg2.asmx". A null ServiceUrl throws here.
            var s = string.Format("{0}/webservices/sg2.asmx", SGSettings.ServiceUrl.TrimEnd('/'));
            m_sg = new SG2();

            m_sg.Url = s;
            m_sg.PreAuthenticate = false;
            m_sg.AllowAutoRedirect = true;
            // Whether default credentials are used follows the UseWindowsAuthentication setting;
            // PreAuthenticate and AllowAutoRedirect are fixed.
            m_sg.UseDefaultCredentials = SGSettings.UseWindowsAuthentication;
        }

        public override string GetResourceString(string canonicalString, string queryString, out string accessKey)
        {
            ResourceStringRequest request = new ResourceStringRequest();
            // new Guid throws if AccountID or OwnerID is null or not in a GUID format, before any
            // request is sent; the same holds in every method below.
            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.CanonicalString = canonicalString;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.QueryString = queryString;
            request.UserEmail = this.SGSettings.Login;

            ResourceStringResponse response = m_sg.GetResourceString(request);
            accessKey = response.AccessKey;
            // The access key comes back through the out parameter, alongside the signed string
            // that is returned.
            return response.SignedCanonicalString;

        }

        public override void GetTempCredentials(out string tempAccessKey, out string tempSecretKey, out string token, out System.DateTime expireDate)
        {
            S3TemporaryAccessRequest request = new S3TemporaryAccessRequest();
            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;

            // All four out values come from this one response, so they describe the same temporary
            // session.
            S3TemporaryAccessResponse response = m_sg.GetS3TempAccess(request);
            tempAccessKey = response.TempAccessKey;
            expireDate = response.ExpireDate;
            tempSecretKey = response.TempSecretKey;
            token = response.Token;
        }


        public override void GetFtpTempCredentials(out FTPMBSAuthData ftpMBSAuthData)
        {
            FtpTemporaryAccessRequest request = new FtpTemporaryAccessRequest();
            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;

            var response = m_sg.GetFtpTempAccess(request);
            // The response Code is an encrypted XML document, and it is turned into FTPMBSAuthData
            // without being read further here.
            ftpMBSAuthData = FTPMBSAuthData.FromEncryptedXml(response.Code);
        }


        public override void GetSFTPTempCredentials(out SFTPMBSAuthData sftpMBSAuthData)
        {
            var request = new SftpTemporaryAccessRequest();
            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;

            var response = m_sg.GetSftpTempAccess(request);
            // Same pattern as the FTP call, decoded into SFTPMBSAuthData.
            sftpMBSAuthData = SFTPMBSAuthData.FromEncryptedXml(response.Code);
        }

        public override void GetOpenStackTempCredentials(out OpenStackMBSAuthData openStackMBSAuthData)
        {
            var request = new OpenStackTemporaryAccessRequest();
            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;

            var response = m_sg.GetOpenStackTempAccess(request);
            // Decoded through OpenStackMBSAuthData.FromEncryptedXml, which reads the one-letter
            // XML element names defined on that type.
            openStackMBSAuthData = OpenStackMBSAuthData.FromEncryptedXml(response.Code);
        }

        public override void GetGoogleTemporaryCredentials(out string projectId, out string token, out DateTime expireDate)
        {
            GoogleTemporaryAccessRequest request = new GoogleTemporaryAccessRequest();
            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;

            GoogleTemporaryAccessResponse response = m_sg.GetGoogleTempAccess(request);
            expireDate = response.ExpireDate;
            projectId = response.ProjectID;
            token = response.Token;
        }

        public override bool GetRestoreJob(long size, string bucket, string key)
        {
            RestoreJobRequest request = new RestoreJobRequest();

            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;
            // The key parameter becomes the job path and size becomes the job volume; the boolean
            // result is returned directly from the service.
            request.JobPath = key;
            request.JobVolume = size;

            return m_sg.GetRestoreJob(request);
        }

        public override string GetSignedUrl(string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL)
        {
            SignedUrlRequest request = new SignedUrlRequest();

            request.AccountID = new Guid(this.SGSettings.AccountID);
            request.BucketName = this.SGSettings.BucketName;
            request.OwnerID = new Guid(this.SGSettings.OwnerID);
            request.Password = this.SGSettings.Password;
            request.UserEmail = this.SGSettings.Login;
            // The expiry minutes, key, content disposition and SSL flag come from the parameters,
            // while the bucket is taken from the settings.
            request.ContentDisposition = responseContentDisposition;
            request.ExpireMinutes = minutes;
            request.Key = key;
            request.UseSSL = useSSL;

            return m_sg.GetSignedUrl(request);
        }
    }
}
