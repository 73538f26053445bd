namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;

    using TorbeRo.Base;

    /// <summary>
    /// A Google Docs account: the account's e-mail and password, its sign-in kind and account kind.
    /// The password is kept as GoogleSettings keeps its secret: plain, encrypted and master-password
    /// protected; only the protected form is written.
    /// </summary>
    [Serializable]
    [XmlType("GDocsSettings")]
    public class GDocsSettings : Settings
    {
        private bool m_useSSL = true;
        private string m_secretKey;
        private string m_secretKeyEncrypted;
        private string m_secretKeyProtected;

        public override CloudType CloudType
        {
            get { return CloudType.GDocs; }
        }

        public string AccessKey { get; set; }

        [XmlIgnore]
        public string SecretKey
        {
            get
            {
                if (string.IsNullOrEmpty(m_secretKey))
                    m_secretKey = Decrypt(SecretKeyEncrypted);
                return m_secretKey;
            }
            set { m_secretKey = value; m_secretKeyEncrypted = null; m_secretKeyProtected = null; }
        }

        [XmlIgnore]
        public string SecretKeyEncrypted
        {
            get
            {
                if (string.IsNullOrEmpty(m_secretKeyEncrypted))
                {
                    if (string.IsNullOrEmpty(m_secretKeyProtected))
                        m_secretKeyEncrypted = Encrypt(m_secretKey);
                    if (string.IsNullOrEmpty(m_secretKey))
                        m_secretKeyEncrypted = DecryptMasterPassword(m_secretKeyProtected);
                }
                return m_secretKeyEncrypted;
            }
            set { m_secretKeyEncrypted = value; }
        }

        [XmlElement("SecretKey")]
        public string SecretKeyProtected
        {
            get
            {
                if (string.IsNullOrEmpty(m_secretKeyProtected))
                    m_secretKeyProtected = EncryptMasterPassword(SecretKeyEncrypted);
                return m_secretKeyProtected;
            }
            set
            {
                m_secretKeyProtected = value;
                m_secretKeyEncrypted = null;
                m_secretKey = null;
            }
        }

        public GoogleAuthType AuthType { get; set; }

        public GDocAccountType AccountType { get; set; }

        public bool UseSSL
        {
            get { return m_useSSL; }
            set { m_useSSL = value; }
        }

        public bool ConvertGoogleDocs { get; set; }

        protected override string UniqueNameProtected
        {
            get { return AccessKey; }
        }

        public override void PopulateFrom(ISettings sheep)
        {
            base.PopulateFrom(sheep);
            GDocsSettings other = (GDocsSettings)sheep;
            AccessKey = other.AccessKey;
            SecretKey = other.SecretKey;
            AuthType = other.AuthType;
            AccountType = other.AccountType;
            UseSSL = other.UseSSL;
            ConvertGoogleDocs = other.ConvertGoogleDocs;
        }

        public override object Clone()
        {
            GDocsSettings inst = new GDocsSettings();
            inst.PopulateFrom(this);
            return inst;
        }

        public override void ClearMasterPassword()
        {
            string cache = SecretKey; //forces key decrypting
            m_secretKeyEncrypted = null;
            m_secretKeyProtected = null;
        }
    }
}
