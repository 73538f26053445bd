/*
 * Exception that DecryptingStream throws when decryption fails, carrying the
 * CryptographicException as its inner exception; the constructors pass message and inner exception
 * to Exception.
 */
using System;
using System.Reflection;

namespace TorbeRo.Base.Encryption
{
    [Obfuscation(ApplyToMembers = false)]
    public class InvalidKeyException : Exception
    {
        public InvalidKeyException()
        {
        }

        public InvalidKeyException(string message) : base(message)
        {
        }

        public InvalidKeyException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
