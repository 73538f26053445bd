/*
 * Holds a customer-supplied 256-bit key for server-side encryption. The constructor rejects null
 * or wrong-length input and marks the key AES256. Callers can then ask for the bytes through
 * CopyKeyMaterial, or check whether encryption is set.
 */
using App.Strings;
using TorbeRo.S3Client.S3;

public class SseCustomerKey
    {
    public byte[] KeyMaterial;
    public ServerSideEncryption Encryption;

    public SseCustomerKey(byte[] key)
        {
        if (key == null)
            {
                throw new System.ArgumentNullException(StringTable.GetString5(), StringTable.GetString1563());
            }
        if (key.Length != 32)
            {
            // AES256 key should be exactly 32 bytes (256 bits).
                throw new System.ArgumentOutOfRangeException(StringTable.GetString5(), StringTable.GetString1564());
            }

        // Keeps a reference to the caller's array, so later edits to that array show through
        // KeyMaterial.
        KeyMaterial = key;
        Encryption = ServerSideEncryption.AES256;
        }


    public byte[] CopyKeyMaterial
        {
        get { return (KeyMaterial == null) ? null : ByteFormatter.Clone(KeyMaterial); }
        }


        public bool IsEncrypted
            {
                get { return (Encryption != ServerSideEncryption.None); }
            }

        /// <summary>
        /// A null-tolerant form of IsEncrypted: a null key gives false.
        /// </summary>
        public static bool HasEncryption(SseCustomerKey value)
            {
                return (value != null) && (value.Encryption != ServerSideEncryption.None);
            }
    }
