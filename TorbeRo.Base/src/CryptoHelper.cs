/*
 * Static helpers for the encryption code: cipher and hash factories, PBKDF2 key derivation, random
 * bytes, SHA-1 hashing and byte-array comparison. The short DeriveKey overload feeds the full one
 * with a fixed salt and iteration count. The methods keep no shared state, so they can be called
 * in any order.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using TorbeRo.Base.Properties;

public class CryptoHelper
{
    public static SymmetricAlgorithm CreateSymmetricAlgorithm()
    {
        return Aes.Create(); // Select default type for current .NET platform
    }
    public static SHA256 CreateSha256()
    {
        if ((System.Environment.OSVersion.Version.Major >= 6)) // Windows Vista or above
        { return new SHA256Cng(); }

        return new SHA256Managed();
    }

    /// <summary>
    /// Each call builds a new 8-byte salt left at default values and uses 1000 iterations, so the
    /// same password and size always give the same key.
    /// </summary>
    public static byte[] DeriveKey(string plainPassword, int keyBitsize)
    {
        var plainPwd = plainPassword;
        var keyBitSize = keyBitsize;
        var fixedSalt = new byte[8];
        return DeriveKey(plainPwd, keyBitSize, fixedSalt, 1000);
    }

    /// <summary>
    /// Checks run in this order: a null password becomes empty, the bit size must divide by 8, then
    /// salt and iteration count are checked. The result is keyBitSize / 8 bytes of PBKDF2 output,
    /// so 256 bits gives 32 bytes.
    /// </summary>
    public static byte[] DeriveKey(string plainPassword, int keyBitSize, byte[] salt, int iterationCount)
    {
        byte[] hash;
        if (plainPassword == null)
            plainPassword = String.Empty;
        if (keyBitSize % 8 != 0)
            throw new NotSupportedException(Resources.strUnableToDeriveKeyWithSizeInBits);
        if (salt == null)
            throw new ArgumentNullException(Resources.strSaltIsNotSpecified);
        if (iterationCount <= 0)
            throw new ArgumentOutOfRangeException(Resources.strIterationCountIsMandatory, Resources.strValueMustBePositive);

        DeriveBytes derive = new Rfc2898DeriveBytes(plainPassword, salt, iterationCount);
        hash = derive.GetBytes(keyBitSize / 8);
        return hash;
    }
    /// <summary>
    /// Generates random byte array.
    /// </summary>
    /// <returns>Random byte array with given size.</returns>
    public static byte[] GenerateRandomBytes(int size)
    {
        var randomBytes = new byte[size];

        using (var rng = new RNGCryptoServiceProvider())
            rng.GetBytes(randomBytes);

        return randomBytes;
    }
    public static byte[] ComputeSha1(byte[] plainTextBytes)
    {
        var provider = SHA1Managed.Create();
        return provider.ComputeHash(plainTextBytes);
    }
    /// <summary>
    /// Hashes the input once, then rehashes the 20-byte digest 99,999 times, for 100,000 SHA-1
    /// rounds in all.
    /// </summary>
    public static byte[] ComputeHashChain(byte[] plainTextBytes)
    {
        var provider = SHA1Managed.Create();
        var result = provider.ComputeHash(plainTextBytes);
        for (int i = 1; i < 100000; i++)
        {
            result = provider.ComputeHash(result);
        }
        return result;
    }
    /// <summary>
    /// A null array on either side throws before any comparison. Arrays of different length are
    /// unequal, and the loop returns at the first differing byte, so two empty arrays compare
    /// equal.
    /// </summary>
    public static bool BytesEqual(byte[] a, byte[] b)
    {
        if (a == null || b == null)
            throw new ArgumentNullException();
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
                return false;
        }
        return true;
    }
}
