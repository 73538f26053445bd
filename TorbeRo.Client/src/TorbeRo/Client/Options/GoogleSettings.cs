/*
 * Account settings for Google storage that authenticate either with an access and secret key pair
 * or with OAuth 2.0, as an installed application or a service account. The secret key exists in
 * three forms: plain, encrypted with Encrypt, and additionally wrapped with the master password.
 * Only the wrapped form is serialized. Getters derive a missing form from another, and setters
 * clear the forms that depend on the new value. The service-account key is stored as encrypted
 * Base64 and loaded into an X509 certificate, whose private key AsymmetricAlgorithm exposes. Clone
 * copies through PopulateFrom, and CompareInternal compares by the auth type in use.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Collections.Specialized;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml.Serialization;

    using TorbeRo.Base;
    using TorbeRo.Base.HttpUtil;
    using System.Security.Cryptography;

    /// <summary>
    /// Summary description for GoogleSettings.
    /// </summary>
    [Serializable]
    [XmlType("GoogleSettings")]
    public class GoogleSettings : Settings
    {
        /// <summary>
        /// New instances default to key-pair auth with the installed-application OAuth type and an
        /// empty shared-bucket list.
        /// </summary>
        public GoogleSettings()
            : base()
        {
            SharedToMe = new StringCollection();
            AuthType = GoogleAuthType.AccessAndSecretKey;
            OAuth20AppType = GoogleOAuth20AppType.InstalledApplication;
        }

        public string AccessKey { get; set; }

        string m_secretKey;

        [XmlIgnore]
        public string SecretKey
        {
            get
            {
                // An empty cached key, not only a null one, triggers decrypting
                // SecretKeyEncrypted, which may itself be unwrapped from the protected form.
                if (string.IsNullOrEmpty(m_secretKey))
                    m_secretKey = Decrypt(SecretKeyEncrypted);
                return m_secretKey;
            }
            // Dropping both stored forms makes the next serialization encrypt and wrap the new key
            // again.
            set { m_secretKey = value; m_secretKeyEncrypted = null; m_secretKeyProtected = null; }
        }

        string m_secretKeyEncrypted;
        [XmlIgnore]
        public string SecretKeyEncrypted
        {
            get
            {
                if (string.IsNullOrEmpty(m_secretKeyEncrypted))
                {
                    // With no protected form, the plain key is encrypted. If the plain key is
                    // empty, the protected form is unwrapped with the master password instead, and
                    // that later assignment wins.
                    if (string.IsNullOrEmpty(m_secretKeyProtected))
                        m_secretKeyEncrypted = Encrypt(m_secretKey);
                    if (string.IsNullOrEmpty(m_secretKey))
                        m_secretKeyEncrypted = DecryptMasterPassword(m_secretKeyProtected);
                }
                return m_secretKeyEncrypted;
            }
            set
            {
                m_secretKeyEncrypted = value;
            }
        }



        byte[] m_privateKey;
       [XmlIgnore]
        public byte[] PrivateKey
        {
            get { return m_privateKey; }
            set
            {
                // A non-null key also rebuilds the certificate; assigning null leaves
                // m_PrivateCert as it was.
                m_privateKey = value;
                if (m_privateKey != null)
                {
                    SetPrivateKey(value);
                }
            }
        }

       [XmlElement("PrivateKey")]
       public string PrivateKeyEncrypted
       {
           get
           {
               // Nothing is written without a certificate key or key bytes; otherwise the bytes
               // are Base64-encoded, then encrypted.
               if (AsymmetricAlgorithm == null || m_privateKey == null)
                   return null;
               return Encrypt(Convert.ToBase64String(m_privateKey));
           }
           set
           {
               // A null or absent element clears both the key bytes and the certificate.
               if (value == null)
               {
                   m_PrivateCert = null;
                   m_privateKey = null;
                   return;
               }
               // Reverses the getter: decrypt, Base64-decode, then load the certificate from the
               // bytes.
               m_privateKey = Convert.FromBase64String(Decrypt(value));
               SetPrivateKey(m_privateKey);
           }
       }

        string m_secretKeyProtected;
        [XmlElement("SecretKey")]
        public string SecretKeyProtected
        {
            get
            {
                // Derived from SecretKeyEncrypted, so serializing a plainly set key chains Encrypt
                // and then EncryptMasterPassword.
                if (string.IsNullOrEmpty(m_secretKeyProtected))
                    m_secretKeyProtected = EncryptMasterPassword(SecretKeyEncrypted);
                return m_secretKeyProtected;
            }
            set
            {
                // Clearing the other forms makes SecretKey and SecretKeyEncrypted re-derive from
                // this deserialized value.
                m_secretKeyProtected = value;
                m_secretKeyEncrypted = null;
                m_secretKey = null;
            }
        }


        /// <summary>
        /// SSL is on by default.
        /// </summary>
        private bool m_useSSL = true;
        public bool UseSSL
        {
            get { return m_useSSL; }
            set { m_useSSL = value; }
        }

        public RequestStyle RequestStyle { get; set; }

        public override CloudType CloudType
        {
            get
            {
                return CloudType.Google;
            }
        }

        [XmlElement("ExternalBuckets")]
        public StringCollection SharedToMe { get; set; }

        [XmlIgnore]
        public string UserID { get; set; }

        public override void PopulateFrom(ISettings sheep)
        {
            base.PopulateFrom(sheep);
            // sheep must be a GoogleSettings, or the cast throws InvalidCastException.
            GoogleSettings onion = (GoogleSettings)sheep;
            this.AccessKey = onion.AccessKey;
            // Reads the source key in plain form, which may decrypt it. The setter then clears
            // this instance's encrypted and protected forms, so they are rebuilt locally.
            this.SecretKey = onion.SecretKey;
            this.UseSSL = onion.UseSSL;
            this.RequestStyle = onion.RequestStyle;
            this.SharedToMe = onion.SharedToMe;
            if (onion.SharedToMe == null)
                this.SharedToMe = null;
            else
            {
                // Copied item by item so the two instances do not share one collection.
                this.SharedToMe = new StringCollection();
                foreach (string bucket in onion.SharedToMe)
                    this.SharedToMe.Add(bucket);
            }

            AuthType = onion.AuthType;
            // The key bytes are shared by reference, but each instance builds its own certificate
            // from them.
            this.m_privateKey = onion.m_privateKey;
            if (m_privateKey != null)
                SetPrivateKey(m_privateKey);

            OAuth20AppType = onion.OAuth20AppType;
            ProjectID = onion.ProjectID;
            // The encrypted token is copied as is, with no decrypt and re-encrypt.
            RefreshTokenEncrypted = onion.RefreshTokenEncrypted;
        }

        public override object Clone()
        {
            GoogleSettings inst = new GoogleSettings();
            inst.PopulateFrom(this);
            return inst;
        }

        protected override string UniqueNameProtected
        {
            // The access key names the account; for service accounts this is the e-mail, since
            // ServiceAccountEMail stores into AccessKey.
            get { return AccessKey; }
        }


        protected override bool CompareInternal(Settings settings)
        {
            if (settings is GoogleSettings)
            {
                GoogleSettings middle = (GoogleSettings)settings;

                if (this.AuthType != middle.AuthType)
                    return false;

                // Key-pair accounts match on access key, SSL flag and secret key, with the secret
                // key compared in plain form.
                if (this.AuthType == GoogleAuthType.AccessAndSecretKey)
                    return this.AccessKey == middle.AccessKey && this.UseSSL == middle.UseSSL && this.SecretKey == middle.SecretKey &&
                    this.AuthType == middle.AuthType;

                // OAuth accounts must share project ID and app type. Service accounts then match
                // on e-mail and installed applications on refresh token; any other app type, or a
                // non-Google argument, gives false.
                if (this.ProjectID != middle.ProjectID)
                    return false;

                if (this.OAuth20AppType != middle.OAuth20AppType)
                    return false;

                if (this.OAuth20AppType == GoogleOAuth20AppType.ServiceAccount)
                    return this.ServiceAccountEMail == middle.ServiceAccountEMail;

                if (this.OAuth20AppType == GoogleOAuth20AppType.InstalledApplication)
                    return this.RefreshToken == middle.RefreshToken;
                
            }
            return false;
        }

        [XmlElement]
        public GoogleAuthType AuthType { get; set; }

        [XmlElement]
        public string ProjectID { get; set; }

        [XmlElement]
        public GoogleOAuth20AppType OAuth20AppType { get; set; }

        [XmlIgnore]
        public AsymmetricAlgorithm AsymmetricAlgorithm
        {
            get
            {
                // Null until a certificate is loaded through PrivateKey, PrivateKeyEncrypted,
                // PopulateFrom or SetCertificateWithPrivateKey.
                if (m_PrivateCert != null)
                    return m_PrivateCert.PrivateKey;
                return null;
            }
        }

        X509Certificate2 m_PrivateCert;
        public void SetPrivateKey(byte[] certData)
        {
            m_PrivateCert = CreateCertificate(certData);
        }

        public static X509Certificate2 CreateCertificate(byte[] certData)
        {
            // Loads the key data with a fixed password into the machine key set, exportable and
            // persisted.
            X509Certificate2 certificate = new X509Certificate2(certData, "notasecret",
                                            X509KeyStorageFlags.MachineKeySet |
                                            X509KeyStorageFlags.Exportable |
                                            X509KeyStorageFlags.PersistKeySet);
            return certificate;
        }

        public void SetCertificateWithPrivateKey(X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            if (certificate.HasPrivateKey == false)
                throw new ArgumentException("The certificate doesn't have a private key.", "certificate");

            // A certificate set here is not serialized unless key bytes are also held, because
            // PrivateKeyEncrypted needs m_privateKey.
            m_PrivateCert = certificate;
        }

        [XmlIgnore]
        public string ServiceAccountEMail { get { return AccessKey; } set { AccessKey = value; } }

        public override void ClearMasterPassword()
        {
            string cache = SecretKey; //forces key decrypting
            // The plain key is cached by the read above before both derived forms are dropped, so
            // the next serialization rebuilds them from it.
            m_secretKeyEncrypted = null;
            m_secretKeyProtected = null;
        }

        [XmlIgnore]
        public override bool IsMultipartSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsVersioningSupported
        {
            get
            {
                return false;
            }
        }

        public override bool IsAclSupported
        {
            get
            {
                return true;
            }
        }

        [XmlIgnore]
        public string RefreshToken
        {
            get
            {
                // A missing or empty stored token reads as null.
                if (string.IsNullOrEmpty(RefreshTokenEncrypted))
                    return null;
                return Decrypt(RefreshTokenEncrypted);
            }
            set
            {
                // Setting null or empty clears the stored token; otherwise only the encrypted form
                // is kept.
                if (string.IsNullOrEmpty(value))
                {
                    RefreshTokenEncrypted = null;
                    return;
                }
                RefreshTokenEncrypted = Encrypt(value);
            }
        }

        [XmlElement("RefreshToken")]
        public string RefreshTokenEncrypted { get; set; }

        public event EventHandler<EventArgs> InteractiveAuthenticationProceeded;

        public void OnInteractiveAuthenticationProceeded(EventArgs args)
        {
            // Raises the event only when at least one handler is attached.
            if (InteractiveAuthenticationProceeded != null)
            {
                InteractiveAuthenticationProceeded(this, args);
            }
        }

        public override bool SupportsParallelDownload
        {
            get
            {
                return true;
            }
        }
    }
}
