/*
 * Mutable holder for algorithm, key size, IV and key. Setters and getters pass arrays by
 * reference, while Clone copies them. The parameterless form means no encryption, with key size 0
 * and null arrays.
 */
using System;
using TorbeRo.Base.Encryption;

public class EncryptionParameters : ICloneable
{
    private byte[] m_key;
    private byte[] m_iv;
    private int m_keySize;
    private EncryptionAlgorithm m_algorithm;

    public byte[] GetKey() { return m_key; }
    public void SetKey(byte[] value) { m_key = value; }
    public byte[] GetIv() { return m_iv; }
    public void SetIv(byte[] value) { m_iv = value; }
    public int GetKeySize() { return m_keySize; }
    public void SetKeySize(int value) { m_keySize = value; }
    public EncryptionAlgorithm GetAlgorithm() { return m_algorithm; }
    public void SetAlgorithm(EncryptionAlgorithm value) { m_algorithm = value; }

    public EncryptionParameters() : this(EncryptionAlgorithm.None) { }

    public EncryptionParameters(EncryptionAlgorithm algorithm)
    {
        SetAlgorithm(algorithm);
    }

    public EncryptionParameters(EncryptionAlgorithm algorithm, int keySize, byte[] iv, byte[] key)
    {
        SetAlgorithm(algorithm);
        SetKeySize(keySize);
        SetIv(iv);
        SetKey(key);
    }

    /// <summary>
    /// Deep copy: IV and key arrays are cloned and null stays null, so changes to the clone's
    /// arrays do not reach the original.
    /// </summary>
    public object Clone()
    {
        var clone = new EncryptionParameters();
        clone.SetAlgorithm(this.GetAlgorithm());
        clone.SetKeySize(this.GetKeySize());
        clone.SetIv(this.GetIv() == null ? null : (byte[])this.GetIv().Clone());
        clone.SetKey(this.GetKey() == null ? null : (byte[])this.GetKey().Clone());
        return clone;
    }
}
