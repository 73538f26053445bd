/*
 * Encrypts data written to a target stream, or, with readMode, encrypts data as it is read from
 * the target. The constructor picks a cipher, generates an IV unless one is given, and sets CBC
 * with PKCS7 padding. None uses NullCryptoTransform and leaves key, IV and block size unset. With
 * sendIV, the raw IV goes ahead of the ciphertext: Write or FinishEncryption puts it on the target
 * once, and Read hands it out before any encrypted bytes. FinishEncryption writes the padded last
 * block.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using TorbeRo.Base.Encryption;

public class EncryptingStream : Stream
{
    private readonly CryptoStream m_cryptoStream;
    private Stream m_innerStream;
    private EncryptionAlgorithm m_algorithm;
    private byte[] m_key;
    private byte[] m_iv;
    /// <summary>
    /// Count of IV bytes not yet emitted. It starts at the IV length when sendIV is set, Read
    /// counts it down, and it is zeroed once Write or FinishEncryption writes the IV.
    /// </summary>
    private int m_underlyingStreamPosition;
    private bool m_sendIV;
    /// <summary>
    /// In bits, as SymmetricAlgorithm reports it; GetBlockSizeBytes turns 128 for AES into 16. Zero
    /// for None.
    /// </summary>
    private long m_blockSize;

    public long GetBlockSizeBytes() { return m_blockSize / 8L; }

    public EncryptionAlgorithm GetAlgorithm() { return m_algorithm; }
    public byte[] GetIv() { return m_iv; }
    public byte[] GetKey() { return m_key; }

    public EncryptingStream(Stream target, EncryptionAlgorithm algo, byte[] key) : this(target, algo, key, null, false, false) { }
    public EncryptingStream(Stream target, EncryptionAlgorithm algo, byte[] key, bool sendIV) : this(target, algo, key, null, false, sendIV) { }
    public EncryptingStream(Stream target, EncryptionAlgorithm algo, byte[] key, byte[] iv, byte[] ivKey) : this(target, algo, key, iv, false, false) { }

    public EncryptingStream(Stream target, EncryptionAlgorithm algo, byte[] key, byte[] iv, bool readMode, bool sendIV)
    {
        m_innerStream = target;

        m_sendIV = sendIV;

        SymmetricAlgorithm symmetricAlgorithm;
        // AES is listed explicitly; any value not listed gets TripleDES.
        switch (algo)
        {
            case EncryptionAlgorithm.None: symmetricAlgorithm = null; break;
            case EncryptionAlgorithm.DES: symmetricAlgorithm = DES.Create(); break;
            case EncryptionAlgorithm.RC2: symmetricAlgorithm = RC2.Create(); break;
            case EncryptionAlgorithm.AES: symmetricAlgorithm = CryptoHelper.CreateSymmetricAlgorithm(); break;
            default: symmetricAlgorithm = TripleDES.Create(); break;
        }

        m_algorithm = algo;

        CryptoStreamMode mode = readMode ? CryptoStreamMode.Read : CryptoStreamMode.Write;

        // Set up to write encrypted data
        if (symmetricAlgorithm == null)
        {
            // With None, m_iv stays null and m_underlyingStreamPosition stays zero, so sendIV has
            // no effect.
            m_cryptoStream = new CryptoStream(target, new NullCryptoTransform(), mode);
        }
        else
        {
            symmetricAlgorithm.Key = key;

            if (iv == null)
                symmetricAlgorithm.GenerateIV();
            else
                symmetricAlgorithm.IV = iv;

            symmetricAlgorithm.Mode = CipherMode.CBC;
            symmetricAlgorithm.Padding = PaddingMode.PKCS7;
            m_cryptoStream = new CryptoStream(target, symmetricAlgorithm.CreateEncryptor(), mode);
            m_iv = symmetricAlgorithm.IV;
            if (sendIV)
                m_underlyingStreamPosition = m_iv.Length;
            m_key = symmetricAlgorithm.Key;
            m_blockSize = symmetricAlgorithm.BlockSize;
        }
    }

    #region Stream Members
    public override bool CanRead
    {
        get { return m_cryptoStream.CanRead; }
    }

    public override bool CanSeek
    {
        get { return m_cryptoStream.CanSeek; }
    }

    public override bool CanWrite
    {
        get { return m_cryptoStream.CanWrite; }
    }

    public override void Flush()
    {
        m_cryptoStream.Flush();
    }

    public override long Length
    {
        get { return m_cryptoStream.Length; }
    }

    public override long Position
    {
        get { return m_cryptoStream.Position; }
        set { m_cryptoStream.Position = value; }
    }

    /// <summary>
    /// Serves pending IV bytes before ciphertext. With a 16-byte IV, a Read of 10 copies IV bytes
    /// 0-9 and returns 10. The next Read of 100 copies bytes 10-15, asks the CryptoStream for up to
    /// 94 more, and returns 6 plus what it got.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (m_sendIV && m_underlyingStreamPosition > 0)
        {


            int blockBytes = m_underlyingStreamPosition < count ? m_underlyingStreamPosition : count;
            if (blockBytes > 0)
            {
                Buffer.BlockCopy(m_iv, m_iv.Length - m_underlyingStreamPosition, buffer, offset, blockBytes);
                m_underlyingStreamPosition -= blockBytes;
                offset += blockBytes;
                count -= blockBytes;
            }
            if (count == 0)
                return blockBytes;
            return blockBytes + m_cryptoStream.Read(buffer, offset, count);
        }
        else
            return m_cryptoStream.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {

        return m_cryptoStream.Seek(offset, origin);
    }
    public override void SetLength(long value)
    {
        m_cryptoStream.SetLength(value);
    }
    /// <summary>
    /// The IV goes straight to the target, bypassing the cipher, and only before the first data;
    /// later writes skip this step.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (m_sendIV && m_underlyingStreamPosition > 0 && m_iv != null && m_iv.Length > 0)
        {
            m_innerStream.Write(m_iv, 0, m_iv.Length);
            m_underlyingStreamPosition = 0;
        }
        m_cryptoStream.Write(buffer, offset, count);
    }

    /// <summary>
    /// Also emits a pending IV, so empty input still yields the IV followed by one padding block.
    /// </summary>
    public void FinishEncryption()
    {
        if (m_sendIV && m_underlyingStreamPosition > 0 && m_iv != null && m_iv.Length > 0)
        {
            m_innerStream.Write(m_iv, 0, m_iv.Length);
            m_underlyingStreamPosition = 0;
        }
        m_cryptoStream.FlushFinalBlock();
    }

    /// <summary>
    /// Close does not emit a pending IV.
    /// </summary>
    public override void Close()
    {
        m_cryptoStream.Close();
    }
    protected override void Dispose(bool disposing)
    {
        if (m_cryptoStream != null)
            m_cryptoStream.Dispose();
        base.Dispose(disposing);
    }

    #endregion
}
