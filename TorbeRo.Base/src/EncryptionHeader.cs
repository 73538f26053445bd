/*
 * Immutable record of algorithm, key and key size, set once by the constructor through private
 * setters. The key array is stored and returned as given, not copied, so later changes to the
 * caller's array show through.
 */
using TorbeRo.Base.Encryption;

internal class EncryptionHeader
{
    private EncryptionAlgorithm m_algorithm;
    private byte[] m_key;
    private int m_keySize;

    public EncryptionHeader(EncryptionAlgorithm algorithm, byte[] key, int keySize)
    {
        SetAlgorithm(algorithm);
        SetKey(key);
        SetKeySize(keySize);
    }
    public EncryptionAlgorithm GetAlgorithm()
    {
        return m_algorithm;
    }
    private void SetAlgorithm(EncryptionAlgorithm value)
    {
        m_algorithm = value;
    }
    public byte[] GetKey()
    {
        return m_key;
    }
    private void SetKey(byte[] value)
    {
        m_key = value;
    }
    public int GetKeySize()
    {
        return m_keySize;
    }
    private void SetKeySize(int value)
    {
        m_keySize = value;
    }
}
