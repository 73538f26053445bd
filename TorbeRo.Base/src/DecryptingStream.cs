/*
 * Reads a source stream and decrypts it. The constructor picks a cipher from the algorithm value,
 * sets CBC mode with PKCS7 padding, and takes the IV either from the caller or from the first
 * bytes of the source. For None, a NullCryptoTransform passes bytes through unchanged. Read,
 * Write, Seek, Flush, SetLength, Length and Position forward to the inner CryptoStream and set
 * m_cryptoIsBroken before rethrowing any failure. Close reads that flag to decide whether a failed
 * final block is reported as a wrong password.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Properties;

public class DecryptingStream : Stream
{
    private byte[] m_iv;
    private EncryptionAlgorithm m_algorithm;
    private readonly CryptoStream m_cryptoStream;
    private Stream m_innerStream;
    /// <summary>
    /// Set by any forwarding member that fails; once true, Close no longer turns a
    /// CryptographicException into InvalidKeyException.
    /// </summary>
    private bool m_cryptoIsBroken;

    public EncryptionAlgorithm GetAlgorithm() { return m_algorithm; }

    public byte[] GetIv() { return m_iv; }

    /// <param name="s">A configured input substream</param>
    /// <param name="algo">The encryption algorithm used</param>
    /// <param name="key">The key</param>
    /// <param name="iv">The  initializator vector</param>
    public DecryptingStream(Stream s, EncryptionAlgorithm algo, byte[] key, byte[] iv)
    {
        SymmetricAlgorithm symmetricAlgorithm;
        // The default branch covers AES and any value not listed, giving the platform's AES.
        switch (algo)
        {
            case EncryptionAlgorithm.None: symmetricAlgorithm = null; break;
            case EncryptionAlgorithm.DES: symmetricAlgorithm = DES.Create(); break;
            case EncryptionAlgorithm.RC2: symmetricAlgorithm = RC2.Create(); break;
            case EncryptionAlgorithm.TripleDES: symmetricAlgorithm = TripleDES.Create(); break;
            default: symmetricAlgorithm = CryptoHelper.CreateSymmetricAlgorithm(); break;
        }

        m_algorithm = algo;
        
        // enable buffered stream in order to improve performance
        s = new BufferedStream(s, 65536);

        // Set up to read encrypted data

        if (symmetricAlgorithm == null)
        {
            m_cryptoStream = new CryptoStream(s, new NullCryptoTransform(), CryptoStreamMode.Read);
        }
        else
        {
            symmetricAlgorithm.Key = key;
            symmetricAlgorithm.Mode = CipherMode.CBC;
            symmetricAlgorithm.Padding = PaddingMode.PKCS7;

            // With no IV given, the first bytes of the source are the IV. Their count is the
            // length of the IV the algorithm already holds: 16 bytes for AES, 8 for DES, RC2 and
            // TripleDES.
            if (iv == null)  // read IV from beginning of encrypted stream
            {
                iv = new byte[symmetricAlgorithm.IV.Length];

                int bytesRead = CollectionHelper.ReadStream(s, iv, 0, iv.Length);
                // A short source throws here, before any decryptor exists.
                if (bytesRead < iv.Length)
                    throw new Exception(Resources.strNotEnoughBytesInStreamForIV);	// not enough bytes in stream
            }

            symmetricAlgorithm.IV = iv;
            // Stays null for None, so GetIv returns null there.
            m_iv = symmetricAlgorithm.IV;

            m_cryptoStream = new CryptoStream(s, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read);
        }
        
        // Holds the buffered wrapper, so Close can still close the source when closing the
        // CryptoStream fails.
        m_innerStream = s;
    }

    public override bool CanRead { get { return m_cryptoStream.CanRead; } }
    public override bool CanSeek { get { return m_cryptoStream.CanSeek; } }
    public override bool CanWrite { get { return m_cryptoStream.CanWrite; } }

    public override void Flush()
    {
        try
        {
            m_cryptoStream.Flush();
        }
        catch
        {
            m_cryptoIsBroken = true;
            throw;
        }
    }
    public override long Length
    {
        get
        {
            try
            {
                return m_cryptoStream.Length;
            }
            catch
            {
                m_cryptoIsBroken = true;
                throw;
            }
        }
    }
    public override long Position
    {
        get
        {
            try
            {
                return m_cryptoStream.Position;
            }
            catch
            {
                m_cryptoIsBroken = true;
                throw;
            }
        }
        set
        {
            try
            {
                m_cryptoStream.Position = value;
            }
            catch
            {
                m_cryptoIsBroken = true;
                throw;
            }
        }
    }

    /// <summary>
    /// A CryptographicException, raised when a block cannot be decrypted or unpadded, is reported
    /// as InvalidKeyException with the original as inner exception. Other errors are rethrown
    /// unchanged.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        try
        {
            return m_cryptoStream.Read(buffer, offset, count);
        }
        catch (CryptographicException exception)   // The input data is not a complete block
        {
            m_cryptoIsBroken = true;
            throw new InvalidKeyException(Resources.strInvalidDecryptionPassword, exception);
        }
        catch (Exception)
        {
            m_cryptoIsBroken = true;
            throw;
        }
    }
    public override long Seek(long offset, SeekOrigin origin)
    {
        try
        {
            return m_cryptoStream.Seek(offset, origin);
        }
        catch
        {
            m_cryptoIsBroken = true;
            throw;
        }
    }
    public override void SetLength(long value)
    {
        try
        {
            m_cryptoStream.SetLength(value);
        }
        catch
        {
            m_cryptoIsBroken = true;
            throw;
        }
    }
    /// <summary>
    /// The CryptoStream is in read mode, so CanWrite is false and Write fails and marks the stream
    /// broken.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        try
        {
            m_cryptoStream.Write(buffer, offset, count);
        }
        catch
        {
            m_cryptoIsBroken = true;
            throw;
        }
    }

    /// <summary>
    /// Closing the CryptoStream can fail on the last block. An index error is logged and the source
    /// closed. A CryptographicException closes the source and becomes InvalidKeyException only when
    /// no earlier failure was flagged, so a stream already reported broken closes quietly. Other
    /// exceptions propagate without the extra close.
    /// </summary>
    public override void Close()
    {
        try
        {
            m_cryptoStream.Close();
        }
        catch (IndexOutOfRangeException)
        {
            Logger2.log(Resources.strArrayIndexIsOutOfBounds);
            if (m_innerStream != null)
                m_innerStream.Close();
        }
        catch (CryptographicException exception)
        {
            if (m_innerStream != null)
                m_innerStream.Close();
            if (!m_cryptoIsBroken)
                throw new InvalidKeyException(Resources.strInvalidDecryptionPassword, exception);
        }
    }

    /// <summary>
    /// Only the CryptoStream is disposed; disposing it also closes the buffered source.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (m_cryptoStream != null)
                m_cryptoStream.Dispose();
        }

        base.Dispose(disposing);
    }
}
