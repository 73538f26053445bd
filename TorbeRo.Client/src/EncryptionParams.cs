using TorbeRo.Base.Encryption;

/// <summary>
/// The encryption fields of a stored file's encoding header: algorithm, key size, the salt the key
/// is derived with (kept in a chunk map as its Hash) and the IV.
/// </summary>
internal class EncryptionParams
{
    public EncryptionParams(EncryptionAlgorithm algorithm, int keySize, byte[] salt, byte[] iv)
    {
        Algorithm = algorithm;
        KeySize = keySize;
        Salt = salt;
        IV = iv;
    }

    public EncryptionAlgorithm Algorithm { get; private set; }

    public int KeySize { get; private set; }

    public byte[] Salt { get; private set; }

    public byte[] IV { get; private set; }

    public byte[] Hash
    {
        get { return Salt; }
    }
}
