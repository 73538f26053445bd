/*
 * Holds per-rule encryption options and a password that is serialized only in encrypted form, as a
 * Password element. Password and PasswordEncrypted cache one value in two forms. Setting either
 * clears the other, which is rebuilt on its next read through Settings.Decrypt or
 * Settings.Encrypt. GetEncryptionSettings copies every option, with the decrypted password, into
 * an EncryptionSettings object.
 */
namespace TorbeRo.Client.Options
{
    using System.Xml.Serialization;
    using TorbeRo.Base.Encryption;
    using System.Reflection;

    namespace UploadRules
    {
       [Obfuscation]
        public class EncryptionRuleSettings
        {
            EncryptionAlgorithm m_algorithm;
            bool m_useEncryption;
            bool m_useServerSideEncryption;
            /// <summary>
            /// Key length in bits, exposed as KeySize.
            /// </summary>
            int m_keyBitSize;

            string m_password;
            string m_passwordEncrypted;

            #region constructors

            public EncryptionRuleSettings()
            {

            }

            /// <summary>
            /// Assigns through the properties, so the password passes through the Password setter
            /// and any encrypted copy is cleared.
            /// </summary>
            public EncryptionRuleSettings(bool useEncryption, string password, EncryptionAlgorithm algorithm, int keySize)
            {
                UseEncryption = useEncryption;
                Password = password;
                Algorithm = algorithm;
                KeySize = keySize;
            }

            #endregion constructors

            public EncryptionAlgorithm Algorithm
            {
                get { return m_algorithm; }
                set { m_algorithm = value; }
            }

            public bool UseEncryption
            {
                get { return m_useEncryption; }
                set { m_useEncryption = value; }
            }

            public bool UseServerSideEncryption
            {
                get { return m_useServerSideEncryption; }
                set { m_useServerSideEncryption = value; }
            }

            public int KeySize
            {
                get { return m_keyBitSize; }
                set { m_keyBitSize = value; }
            }

            [XmlIgnore]
            public string Password
            {
                get
                {
                    if (m_password == null)
                    {
                        // If there is no stored value, the password becomes an empty string and
                        // that result is cached; a stored value that fails to decrypt throws.
                        try
                        {
                            m_password = Settings.Decrypt(m_passwordEncrypted);
                        }
                        catch
                        {
                            if (!string.IsNullOrEmpty(m_passwordEncrypted))
                                throw;
                            m_password = string.Empty;
                        }
                    }
                    return m_password;
                }
                // Clearing the encrypted copy makes the next PasswordEncrypted read, such as
                // during serialization, encrypt this new value.
                set { m_password = value; m_passwordEncrypted = null; }
            }

            [XmlElement("Password")]
            public string PasswordEncrypted
            {
                get
                {
                    // The encrypted form is cached once computed and stays until Password is set
                    // again.
                    if(m_passwordEncrypted == null)
                        m_passwordEncrypted = Settings.Encrypt(m_password);
                    
                    return m_passwordEncrypted;
                }
                set
                {
                    m_passwordEncrypted = value;
                    // Dropping the plain copy makes the next Password read decrypt this
                    // deserialized value.
                    m_password = null;
                }
            }

            public EncryptionSettings GetEncryptionSettings()
            {
                // Reading Password here can decrypt the stored value and throws if that fails for
                // a non-empty stored value.
                var settings = new EncryptionSettings(UseEncryption, Password, Algorithm, KeySize);
                settings.UseServerSideEncryption = UseServerSideEncryption;
                return settings;
            }
        }
    }
}
