/*
 * Serializable encryption settings that derive two kinds of key from the password. Key is
 * recomputed through CryptoHelper's fixed-salt DeriveKey by the UseEncryption setter and by
 * changes to key size or password, but only while encryption is on and the size is nonzero.
 * KeyAdvanced is made on first access with a new random 8-byte salt kept in KDFSalt. It is dropped
 * when password or key size change, so the next access makes a new salt and key.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace TorbeRo.Base.Encryption
{
    [Obfuscation]
    [Serializable]
    public class EncryptionSettings
    {
        public bool UseServerSideEncryption { get; set; }

        private EncryptionAlgorithm m_algorithm = EncryptionAlgorithm.None;
        public EncryptionAlgorithm Algorithm
        {
            get { return m_algorithm; }
            set { m_algorithm = value; }
        }

        private int m_keyBitSize;
        private bool m_useEncryption;

        /// <summary>
        /// The getter reports false for None whatever the flag holds; the setter recomputes Key
        /// even when the value is unchanged.
        /// </summary>
        public bool UseEncryption
        {
            get
            {
                if (Algorithm == EncryptionAlgorithm.None)
                    return false;
                return m_useEncryption;
            }
            set
            {
                m_useEncryption = value;
                updateKey();
            }
        }

        /// <summary>
        /// Setting the same size does nothing; a new size recomputes Key and drops KeyAdvanced.
        /// </summary>
        public int KeySize
        {
            get { return m_keyBitSize; }
            set
            {
                var oldSize = m_keyBitSize;

                m_keyBitSize = value;

                if (oldSize != value)
                {
                    updateKey();
                    InvalidateAdvancedKey();
                }
            }
        }


        private byte[] m_key;
        [XmlIgnore]
        public byte[] Key
        {
            get
            {
                if (m_key != null)
                    return (byte[])m_key.Clone();
                return null;
            }
        }

        private DerivedKey m_keyAdvanced;
        [XmlIgnore]
        public DerivedKey KeyAdvanced
        {
            // Each regeneration draws a new salt, so KDFSalt always matches the key this getter
            // last created.
            get
            {
                if (m_keyAdvanced == null)
                    GenerateKey();

                return m_keyAdvanced;
            }
        }

        [XmlIgnore]
        public byte[] KDFSalt { get; private set; }

        private string m_password;
        [XmlIgnore]
        public string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                var oldPassword = m_password;
                m_password = value;

                if (oldPassword != value) {
                    updateKey();
                    InvalidateAdvancedKey();
                }
            }
        }

        private int m_iterationCount;
        /// <summary>
        /// Rebuilds a key from a stored salt with the current password, size and iteration count,
        /// without touching the cached KeyAdvanced or KDFSalt.
        /// </summary>
        public DerivedKey GenerateCryptoKey(byte[] kdfSalt) {
            return DerivedKey.Derive( m_password, this.m_keyBitSize, kdfSalt, this.m_iterationCount );
        }


        public EncryptionSettings() : this(false, null, EncryptionAlgorithm.None, 0) { }
        /// <summary>
        /// updateKey does not read m_iterationCount, so setting it afterwards changes nothing for
        /// Key.
        /// </summary>
        public EncryptionSettings(bool useEncryption, string password, EncryptionAlgorithm algo, int keyBitsize)
        {
            m_useEncryption = useEncryption;
            m_keyBitSize = keyBitsize;
            m_algorithm = algo;
            m_password = password;

            updateKey();

            m_iterationCount = 1000;
        }

        /// <summary>
        /// This form skips updateKey, so Key stays null until a setter triggers derivation.
        /// </summary>
        public EncryptionSettings(bool useEncryption, string password, EncryptionAlgorithm algo, int keyBitsize, int KDFIterations)
        {
            m_useEncryption = useEncryption;
            m_keyBitSize = keyBitsize;
            m_algorithm = algo;
            m_password = password;

            m_iterationCount = KDFIterations;

            InvalidateAdvancedKey();
        }

        /// <summary>
        /// KDFSalt is shared by reference, and the cloned DerivedKey shares its arrays too.
        /// </summary>
        private EncryptionSettings(EncryptionSettings sheep)
        {
            m_useEncryption = sheep.m_useEncryption;
            m_keyBitSize = sheep.m_keyBitSize;
            m_algorithm = sheep.m_algorithm;
            m_password = sheep.m_password;
            m_key = sheep.m_key == null ? null : (byte[])sheep.m_key.Clone();
            m_iterationCount = sheep.m_iterationCount;
            m_keyAdvanced = sheep.m_keyAdvanced == null ? null : sheep.m_keyAdvanced.CloneKey();
            KDFSalt = sheep.KDFSalt;
        }

        public EncryptionSettings Clone()
        {
            var clone = new EncryptionSettings(this);
            return clone;
        }


        /// <summary>
        /// With encryption off or size 0, the previous Key is kept, not cleared.
        /// </summary>
        private void updateKey()
        {
            if (m_useEncryption && m_keyBitSize != 0)
                m_key = CryptoHelper.DeriveKey(m_password, m_keyBitSize);
        }

        private void GenerateKey()
        {
            KDFSalt = CryptoHelper.GenerateRandomBytes(8);

            m_keyAdvanced = GenerateCryptoKey(KDFSalt);
        }

        public void InvalidateAdvancedKey()
        {
            m_keyAdvanced = null;
        }

        public static bool IsEncryptionUsed(EncryptionSettings settings)
        {
            return (settings != null && settings.UseEncryption && ((settings.Algorithm != EncryptionAlgorithm.None)));
        }
    }
}
