/*
 * Holds a PBKDF2 key together with the salt and iteration count that produced it. Fields are set
 * only by Derive, and the array getters hand out copies.
 */
using System;
using TorbeRo.Base.Properties;

public class DerivedKey
{
    private byte[] m_key;
    public byte[] GetKey()
    {
        if (m_key != null)
            return (byte[])m_key.Clone();
        return null;
    }

    private int m_iterationCount;
    public int GetIterationCount() { return m_iterationCount; }

    private byte[] m_salt;
    public byte[] GetSalt()
    {
        if (m_salt != null)
            return (byte[])m_salt.Clone();
        return null;
    }

    /// <summary>
    /// A null salt throws before any derivation; the salt is stored as a copy.
    /// </summary>
    public static DerivedKey Derive(string plainPassword, int keyBitSize, byte[] salt, int iterationCount)
    {
        DerivedKey akey = new DerivedKey();
        if (salt == null)
            throw new ArgumentNullException(Resources.strSaltIsNotSpecified);

        akey.m_key = CryptoHelper.DeriveKey(plainPassword, keyBitSize, salt, iterationCount);
        akey.m_iterationCount = iterationCount;
        akey.m_salt = (byte[])salt.Clone();

        return akey;
    }

    /// <summary>
    /// Shallow copy: the clone shares the key and salt arrays with this instance.
    /// </summary>
    public DerivedKey CloneKey() {
        return (DerivedKey)this.MemberwiseClone();
    }
}
