/*
 * Account settings for Nirvanix with user name, password, application key, SSL flag, service
 * address and shared buckets. The password has three forms: plain, encrypted with Encrypt, and
 * wrapped with the master password. The application key has plain and wrapped forms. Only the
 * wrapped forms are serialized. Getters derive a missing form from another, and setters clear the
 * forms that depend on the new value. Clone copies through PopulateFrom, and CompareInternal
 * matches on user name, SSL flag and plain password.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Specialized;

    using TorbeRo.Base;
    using TorbeRo.Base.HttpUtil;
    using System.Xml.Serialization;

    /// <summary>
    /// Summary description for NirvanixSettings.
    /// </summary>
    [Serializable]
    [XmlType("NirvanixSettings")]
    public class NirvanixSettings : Settings
    {
        public NirvanixSettings()
            : base()
        {
            m_sharedToMe = new StringCollection();
        }
        const int DEFAULT_NUMBER_OF_ATTEMPTS = 3;

        string m_applicationKey;

        [XmlIgnore]
        public string ApplicationKey
        {
            get
            {
                // An empty cached key, not only a null one, makes the getter unwrap the protected
                // form with the master password.
                if (string.IsNullOrEmpty(m_applicationKey))
                    m_applicationKey = DecryptMasterPassword(m_applicationKeyProtected);
                return m_applicationKey;
            }
            set
            {
                m_applicationKey = value;
                // Clearing the protected form makes the next serialization wrap the new key.
                m_applicationKeyProtected = null;
            }
        }

        public string UserName { get; set; }

        string m_Password;

        protected override string UniqueNameProtected
        {
            // The user name identifies the account.
            get { return UserName; }
        }

        [XmlIgnore]
        public string Password
        {
            get
            {
                // Decrypts PasswordEncrypted, which may itself be unwrapped from the protected
                // form first.
                if (string.IsNullOrEmpty(m_Password))
                    m_Password = Decrypt(PasswordEncrypted);
                return m_Password;
            }
            set
            {
                m_Password = value;
                // Both derived forms are cleared so they are rebuilt from this value when next
                // read.
                m_PasswordEncrypted = null;
                m_PasswordProtected = null;
            }
        }

        string m_PasswordEncrypted;

        [XmlIgnore]
        public string PasswordEncrypted
        {
            get
            {
                if (string.IsNullOrEmpty(m_PasswordEncrypted))
                {
                    // With no protected form, the plain password is encrypted. If the plain
                    // password is empty, the protected form is unwrapped instead, and that later
                    // assignment wins.
                    if (string.IsNullOrEmpty(m_PasswordProtected))
                        m_PasswordEncrypted = Encrypt(m_Password);
                    if (string.IsNullOrEmpty(m_Password))
                        m_PasswordEncrypted = DecryptMasterPassword(m_PasswordProtected);
                }	
                return m_PasswordEncrypted;

            }
            set
            {
                m_PasswordEncrypted = value;
            }
        }

        string m_PasswordProtected;

        [XmlElement("Password")]
        public string PasswordProtected
        {
            get
            {
                // Derived from PasswordEncrypted, so serializing a plainly set password chains
                // Encrypt and then EncryptMasterPassword.
                if( string.IsNullOrEmpty(m_PasswordProtected))
                    m_PasswordProtected = EncryptMasterPassword(PasswordEncrypted);
                return m_PasswordProtected;
            }
            set
            {
                m_PasswordProtected = value;
                // Dropping the other forms makes Password and PasswordEncrypted re-derive from the
                // deserialized value.
                m_PasswordEncrypted = null;
                m_Password = null;
            }
        } 


        private string m_applicationKeyProtected;

        [XmlElement("ApplicationKey")]
        public string ApplicationKeyProtected
        {
            get
            {
                // Unlike the password, the application key is wrapped directly from its plain
                // form, without Encrypt.
                if (string.IsNullOrEmpty(m_applicationKeyProtected))
                    m_applicationKeyProtected = EncryptMasterPassword(m_applicationKey);
                return m_applicationKeyProtected;
            }
            set
            {
                m_applicationKeyProtected = value;
                m_applicationKey = null;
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

        private RequestStyle m_requestStyle;

        public RequestStyle RequestStyle
        {
            get { return m_requestStyle; }
            set { m_requestStyle = value; }
        }

        public override CloudType CloudType
        {
            get
            {
                return CloudType.Nirvanix;
            }
        }

        /// <summary>
        /// Address of the service; empty for the service's own host. Points the account at another
        /// server (e.g. a local stand-in).
        /// </summary>
        [XmlElement("ServiceUrl")]
        public string ServiceUrl { get; set; }

        private StringCollection m_sharedToMe;

        [XmlElement("ExternalBuckets")]
        public StringCollection SharedToMe
        {
            get { return m_sharedToMe; }
            set { m_sharedToMe = value; }
        }

        private bool m_allowRequesterPay;

        [XmlElement("AllowRequesterPay")]
        public bool AllowRequesterPay
        {
            get { return m_allowRequesterPay; }
            set { m_allowRequesterPay = value; }
        }

        [Obsolete("Use the Clone() method instead.")]
        public override void PopulateFrom(ISettings sheep)
        {
            base.PopulateFrom(sheep);
            // sheep must be a NirvanixSettings, or the cast throws InvalidCastException.
            NirvanixSettings onion = (NirvanixSettings)sheep;
            this.UserName = onion.UserName;
            // Plain values are read, which may decrypt them. The setters then reset this
            // instance's encrypted and protected forms.
            this.Password = onion.Password;
            this.ApplicationKey = onion.ApplicationKey;
            this.UseSSL = onion.UseSSL;
            this.RequestStyle = onion.RequestStyle;
            this.ServiceUrl = onion.ServiceUrl;
            this.AllowRequesterPay = onion.AllowRequesterPay;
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
        }

        public override object Clone()
        {
            NirvanixSettings inst = new NirvanixSettings();
            inst.PopulateFrom(this);
            return inst;
        }

        public bool CompareNirvanixCredential(NirvanixSettings compare)
        {
            // Checks only user name and SSL flag; CompareInternal adds the password check.
            return UserName == compare.UserName && m_useSSL == compare.UseSSL;
        }

        protected override bool CompareInternal(Settings settings)
        {
            if (settings is NirvanixSettings)
            {
                return CompareNirvanixCredential((NirvanixSettings)settings) && Password == ((NirvanixSettings)settings).Password;
            }
            return false;
        }

        public override void ClearMasterPassword()
        {
            string cache = Password; //forces key decrypting
            cache = ApplicationKey;

            // Both plain values are cached by the reads above before the derived forms are
            // dropped, so the next serialization rebuilds them.
            m_PasswordEncrypted = null;
            m_PasswordProtected = null;
            m_applicationKeyProtected = null;
        }

        public override bool IsAclSupported
        {
            get { return false; }
        }
    }
}
