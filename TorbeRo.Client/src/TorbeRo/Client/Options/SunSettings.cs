/*
 * Holds Sun cloud settings and keeps the secret key in three forms: plain, encrypted and
 * master-password protected. Only the protected form is serialised, under the element name
 * SecretKey. Each getter derives its form lazily from the others, and setting the plain or
 * protected form clears the rest so they are rebuilt from it.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Base.Cloud;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Cloud;
using TorbeRo.Client.Options;


namespace TorbeRo.Client.Options
{
    [XmlType("SunSettings")]
    [Serializable]
    public class SunSettings : Settings
    {
        /// <summary>
        /// The constructor applies this, so a new instance makes 3 attempts unless changed.
        /// </summary>
        private const int DEFAULT_NUMBER_OF_ATTEMPTS = 3;

        private string m_SecretKey;
        private string m_SecretKeyEncrypted;
        private string m_SecretKeyProtected;
        private string m_AcessKey;
        private bool m_useSSL = true;
        private int m_numberOfAttempts;
        private RequestStyle m_requestStyle;
        private StringCollection m_sharedToMe;
        private bool m_allowRequesterPay;

        public SunSettings()
        {
            m_numberOfAttempts = DEFAULT_NUMBER_OF_ATTEMPTS;
            m_sharedToMe = new StringCollection();
        }

        public string AccessKey { get; set; }

        /// <summary>
        /// The access key doubles as the unique name.
        /// </summary>
        protected override string UniqueNameProtected
        {
            get { return AccessKey; }
        }

        [XmlIgnore]
        public string SecretKey
        {
            get
            {
                // Decoded on first read from SecretKeyEncrypted, which in turn may come from the
                // protected form.
                if (string.IsNullOrEmpty(m_SecretKey))
                {
                    m_SecretKey = Decrypt(SecretKeyEncrypted);
                }
                return m_SecretKey;
            }
            set
            {
                m_SecretKey = value;

                // Both derived forms are cleared so their getters rebuild them from the new
                // secret.
                m_SecretKeyEncrypted = null;
                m_SecretKeyProtected = null;
            }
        }

        [XmlIgnore]
        public string SecretKeyEncrypted
        {
            get
            {
                // Trace: after an XML load only the protected form is set, so the first test fails
                // and the second decrypts it with the master password; after SecretKey is set the
                // protected form is null, so the plain secret is encrypted and the second test is
                // skipped.
                if (string.IsNullOrEmpty(m_SecretKeyEncrypted))
                {
                    if (string.IsNullOrEmpty(m_SecretKeyProtected))
                    {
                        m_SecretKeyEncrypted = Encrypt(m_SecretKey);
                    }

                    if (string.IsNullOrEmpty(m_SecretKey))
                    {
                        m_SecretKeyEncrypted = DecryptMasterPassword(m_SecretKeyProtected);
                    }
                }

                return m_SecretKeyEncrypted;
            }
            set { m_SecretKeyEncrypted = value; }
        }

        [XmlElement("SecretKey")]
        public string SecretKeyProtected
        {
            get
            {
                if (string.IsNullOrEmpty(m_SecretKeyProtected))
                {
                    // Built from the encrypted form, which is derived from the plain secret if
                    // needed.
                    m_SecretKeyProtected = EncryptMasterPassword(SecretKeyEncrypted);
                }

                return m_SecretKeyProtected;
            }
            set
            {
                // XML deserialisation lands here, and the other forms are cleared so they are
                // derived from this value.
                m_SecretKeyProtected = value;
                
                m_SecretKeyEncrypted = null;
                m_SecretKey = null;
            }
        }

        public bool UseSSL
        {
            get { return m_useSSL; }
            set { m_useSSL = value; }
        }

        public RequestStyle RequestStyle
        {
            get { return m_requestStyle; }
            set { m_requestStyle = value; }
        }

	    public override CloudType CloudType
		{
			get { return CloudType.Sun; }
		}

		/// <summary>
		/// Serialised under the element name ExternalBuckets.
		/// </summary>
		[XmlElement("ExternalBuckets")]
        public StringCollection SharedToMe
        {
            get { return m_sharedToMe; }
            set { m_sharedToMe = value; }
        }

        [XmlElement("NumberOfAttempts")]
        public int NumberOfAttempts
        {
            get { return m_numberOfAttempts; }
            set { m_numberOfAttempts = value; }
        }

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

            // Throws InvalidCastException when the source is not a SunSettings.
            var sun = (SunSettings) sheep;

            AccessKey = sun.AccessKey;
            // Copying through SecretKey makes this instance rebuild its own encrypted and
            // protected forms.
            SecretKey = sun.SecretKey;
            UseSSL = sun.UseSSL;
            RequestStyle = sun.RequestStyle;

            if (sun.SharedToMe == null)
            {
                SharedToMe = null;
            }
            else
            {
                // A new collection is filled item by item so the two instances do not share one; a
                // null source list stays null.
                SharedToMe = new StringCollection();
                foreach (string bucketName in sun.SharedToMe)
                {
                    SharedToMe.Add(bucketName);
                }                
            }

            NumberOfAttempts = sun.NumberOfAttempts;
            AllowRequesterPay = sun.AllowRequesterPay;
        }

        /// <summary>
        /// Starts from a new instance, so the constructor defaults apply before PopulateFrom
        /// overwrites them.
        /// </summary>
        public override object Clone()
        {
            var res = new SunSettings();
            res.PopulateFrom(this);
            return res;
        }

        public override void ClearMasterPassword()
        {
            // Reading SecretKey first decodes and caches the plain secret while the
            // master-password forms still exist; clearing them then forces re-encryption from the
            // plain value.
            string secret = SecretKey;
            m_SecretKeyEncrypted = null;
            m_SecretKeyProtected = null;
        }

        /// <summary>
        /// Compares only the access key and the SSL flag; CompareInternal also checks the secret.
        /// </summary>
        public bool CompareSunCredential(SunSettings compare)
        {
            return AccessKey == compare.AccessKey
                   && m_useSSL == compare.UseSSL;
        }

        protected override bool CompareInternal(Settings settings)
        {
            // The type test runs first, and && stops there, so the casts below only run on
            // SunSettings.
            return settings is SunSettings
                   && CompareSunCredential((SunSettings) settings)
                   && SecretKey == ((SunSettings) settings).SecretKey;
        }

        public override bool IsAclSupported
        {
            get
            {
                return true;
            }
        }
    }
}
