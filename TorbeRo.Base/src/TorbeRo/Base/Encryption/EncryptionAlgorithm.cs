/*
 * Serializable enum listing symmetric ciphers, with None as its zero value.
 */
using System;
using System.Reflection;

namespace TorbeRo.Base.Encryption
{
    [Serializable]
    [Obfuscation]
    public enum EncryptionAlgorithm
    {
        None = 0,
        DES = 1,
        TripleDES = 2,
        AES = 3,
        RC2 = 4
    }
}
