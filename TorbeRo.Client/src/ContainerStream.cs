using System;
using System.Linq;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.IO.Containers;
using Resources2;

/// <summary>
/// Special file which contains other files (one file only)
/// and can be encrypted and compressed
/// </summary>
public class ContainerStream : Stream, IContainerStream {
  /// <summary>
  /// Underlying stream
  /// </summary>
  private Stream m_inputStream;

  /// <summary>
  /// Plain data length from the header, or -1 when the header stores ulong.MaxValue as unknown.
  /// </summary>
  private long m_dataLength;

  /// <summary>
  /// Is disposed
  /// </summary>
  private bool m_isDisposed = false;

  /// <summary>
  /// New stream wrapper (in case of decompression, decryption, etc)
  /// </summary>
  private Stream m_newInputStream;

  /// <summary>
  /// Password to protect access to the encrypted file
  /// </summary>
  private string m_password;

  /// <summary>
  /// Is output stream ready to write? (headers initialized)
  /// </summary>
  private bool m_isOutputInitialized = false;

  /// <summary>
  /// Header where container settings are stored
  /// </summary>
  private ContainerHeader2 m_containerHeader;

  /// <summary>
  /// Encryption stream (when writing encrypted data)
  /// </summary>
  private EncryptingStream m_encryptionStream;

  /// <summary>
  /// Compression stream (when writing compressed data)
  /// </summary>
  private ChecksumStream m_bufferedStream;

  /// <summary>
  /// Were all streams completed
  /// </summary>
  private bool m_isCleanedUp;

  /// <summary>
  /// Key data written into the header
  /// </summary>
  private byte[] m_headerData;

  /// <summary>
  /// Is container opened for reading
  /// </summary>
  private bool m_isNew = true;

  /// <summary>
  /// Open container for reading
  /// </summary>
  public static ContainerStream OpenRead(Stream s, string p) {
    byte[] key;
    // Bytes consumed while probing are discarded here. OpenReadWithHeader returns them for streams
    // that are not containers.
    return OpenReadWithHeader(s, p, out key);
  }

  /// <summary>
  /// Create container and initialize it's data from a file or stream
  /// </summary>
  /// <param name="s">Stream of the container file (*.data)</param>
  /// <param name="p">password to open the container (if the container is encrypted)</param>
  /// <param name="key">output parameter - bytes read while looking for the header</param>
  /// <returns>Newly initialized container (null if file is not recognized as a container) </returns>
  public static ContainerStream OpenReadWithHeader(Stream s, string p, out byte[] key) {

    if (s == null)
    {
      throw new ArgumentNullException(StringTable.GetString319());
    }

    // Returns null rather than throwing when the stream is shorter than a header or its signature
    // does not match. key then holds the bytes already consumed.
    var buffer = ContainerHeader.ReadHeader(s, StringTable.GetString321(), out key);
    if(buffer == null)
    {
      return null;
    }
    return new ContainerStream(buffer, s, p);
  }

  /// <summary>
  /// Performs two-pass construction to extract all meta information
  /// </summary>
  /// <param name="fileHeaderOne">already read first file header</param>
  /// <param name="inputStream">input stream</param>
  /// <param name="password">encryption password</param>
  private ContainerStream(ContainerHeader fileHeaderOne, Stream inputStream, string password) {
    m_inputStream = inputStream;
    // m_isNew true marks a read container. Read requires it, and Write rejects it.
    m_isNew = true;
    m_password = password;

    // Only payload id 1 is understood. Its second header follows the first in the stream.
    if (fileHeaderOne.GetPayloadId() == 1)
    {
      m_containerHeader = ContainerHeader2.Read(inputStream, fileHeaderOne);

      // ulong.MaxValue marks an unknown length, and Length then throws.
      if(m_containerHeader.OriginalSize == ulong.MaxValue) 
      {

        m_dataLength =-1;
      }
      else
      {
        // Larger sizes cannot be expressed through the long-based Stream API.
        if(m_containerHeader.OriginalSize > long.MaxValue) 
        {
          
          throw new NotSupportedException(string.Format(StringTable.GetString322(), long.MaxValue));
        }

        m_dataLength = checked((long)m_containerHeader.OriginalSize);
      }
    }
    else
    {
      throw new ContainerException2(string.Format(StringTable.GetString323(), fileHeaderOne.GetPayloadId()));
    }

  }

  /// <summary>
  /// Open container for writing
  /// </summary>
  /// <param name="outputStream">output 'underlying' stream</param>
  /// <param name="settings">encryption settings</param>
  /// <param name="compress">whether to compress data</param>
  /// <param name="dataLength">length of plain data</param>
  public ContainerStream(Stream outputStream, EncryptionSettings settings, bool compress, long dataLength)
    : this(outputStream, settings, compress, dataLength, null, null)
  {
  }

  /// <summary>
  /// Open container for writing
  /// </summary>
  /// <param name="outputStream">output 'underlying' stream</param>
  /// <param name="settings">encryption settings</param>
  /// <param name="compress">whether to compress data</param>
  /// <param name="dataLength">length of plain data</param>
  /// <param name="iv">initialization vector</param>
  /// <param name="keySalt">salt to generate the key from (null to use the settings' key)</param>
  public ContainerStream(Stream outputStream, EncryptionSettings settings, bool compress, long dataLength, byte[] iv, byte[] keySalt)
  {
    m_isNew = false;
    if (outputStream == null)
    {
      throw new ArgumentNullException(StringTable.GetString319());
    }

    EncryptionSettings encryption = settings;
    // Writes flow through ChecksumStream, then EncryptingStream, then outputStream, so data is
    // compressed before it is encrypted.
    m_newInputStream = outputStream;
    m_inputStream = outputStream;
    if (EncryptionSettings.IsEncryptionUsed(encryption))
    {
      DerivedKey key;
      if (keySalt == null)
        key = encryption.KeyAdvanced;
      else
        key = encryption.GenerateCryptoKey(keySalt);

      // Key header data is captured before the container header is built, because the header
      // stores it.
      SetHeaderData(key.GetSalt());
      m_encryptionStream = new EncryptingStream(m_newInputStream, encryption.Algorithm, key.GetKey(), iv, false, true);
      m_newInputStream = m_encryptionStream;
    }

    // The header is only built here. It is written on the first Write, Flush or Finish.
    m_containerHeader = new ContainerHeader2(encryption, GetHeaderData(), compress, dataLength);
    if (compress)
    {
      m_bufferedStream = new ChecksumStream(m_newInputStream);
      m_newInputStream = m_bufferedStream;
    }
  }

  /// <summary>
  /// Return length of underlying data file
  /// </summary>
  public override long Length
  {
    get
    {
      CheckDisposed();
      if (m_dataLength == -1)
      {
        throw new InvalidOperationException(StringTable.GetString324());
      }

      return m_dataLength;
    }
  }

  public override bool CanRead
  {
    get { return m_isNew && !CheckAlreadyDisposed(); }
  }

  public override bool CanSeek
  {
    get { return false; }
  }

  public override bool CanWrite
  {
    get { return !m_isNew && m_newInputStream != null && m_newInputStream.CanWrite; }
  }

  public override void Flush()
  {
    CheckDisposed();
    FlushInternal();
  }

  /// <summary>
  /// Return current position of the stream
  /// </summary>
  public override long Position
  {
    get
    {
      CheckDisposed();
      // Before the first Read no content stream exists yet, so the position is 0.
      if (m_isNew && m_newInputStream == null)
      {
        return 0;
      }
      else
      {
        return m_newInputStream.Position;
      }
    }
    set
    {
      throw new InvalidOperationException(StringTable.GetString325());
    }
  }

  public override int Read(byte[] b, int off, int len) {
    if (!m_isNew)
    {
      throw new InvalidOperationException(StringTable.GetString326());
    }

    CheckDisposed();
    if (m_newInputStream == null)
    {
      // Opened lazily, so construction only parses headers and the password is first used on the
      // first Read.
      m_newInputStream = m_containerHeader.OpenContentStream(m_inputStream, m_password);
    }

    return m_newInputStream.Read(b, off, len);
  }

  /// <summary>
  /// Throw an exception, since the stream does not support seek operation
  /// </summary>
  /// <param name="offset">start offset in the buffer</param>
  /// <param name="origin">origin (beginning, end, current pos)</param>
  /// <returns></returns>
  public override long Seek(long offset, SeekOrigin origin)
  {
    throw new InvalidOperationException(StringTable.GetString325());
  }

  public override void SetLength(long value)
  {
    throw new InvalidOperationException(StringTable.GetString327());
  }

  public override void Write(byte[] b, int off, int len)
  {
    if (m_isNew)
    {
      throw new InvalidOperationException(StringTable.GetString328());
    }
    CheckDisposed();
    // Writes the container header once, ahead of any payload bytes.
    MarkAsOutput();
    m_newInputStream.Write(b, off, len);
  }

  /// <summary>
  /// Complete all streams and close the file
  /// </summary>
  public override void Close() {
    // Marked disposed first so later stream calls fail. Finish does not check this flag.
    m_isDisposed = true;
    Finish();
    base.Close();
  }

  protected override void Dispose(bool disposing) {
    m_isDisposed = true;
    if (disposing) {
      try {
        // In write mode Dispose flushes first, which also writes the header if nothing was written
        // yet.
        if (!m_isNew)
          FlushInternal();
      }
      finally {
        // The outermost wrapper is closed first, then the inner wrappers.
        if (m_newInputStream != null) {
          if (m_isNew || m_newInputStream != m_inputStream)
            m_newInputStream.Close();
          m_newInputStream = null;
        }

        if (m_bufferedStream != null) {
          m_bufferedStream.Dispose();
          m_bufferedStream = null;
        }

        if (m_encryptionStream != null) {
          m_encryptionStream.Dispose();
          m_encryptionStream = null;
        }
       
        // The underlying stream is disposed only for read containers. In write mode the caller
        // keeps ownership of it.
        if (m_isNew && m_inputStream != null) {
          m_inputStream.Dispose();
          m_inputStream = null;
        }
      }
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Check on if the stream was already disposed
  /// </summary>
  private void CheckDisposed() {
    if (m_isDisposed)
    {
      throw new ObjectDisposedException(StringTable.GetString329());
    }
  }

  /// <summary>
  /// Write the header once before the first output
  /// </summary>
  /// <param name="isClosed"></param>
  private void MarkAsOutput(bool isClosed = false) {
    if (m_isOutputInitialized)
      return;

    if (m_inputStream != null) {
      // The header goes to the underlying stream, not the wrapper chain, so it is never compressed
      // or encrypted.
      m_containerHeader.WriteTo(m_inputStream);
      // Flushed only when called from FlushInternal, i.e. from Flush or Dispose.
      if (isClosed)
        m_inputStream.Flush();
    }
    m_isOutputInitialized = true;
  }

  /// <summary>
  /// Flush the file state
  /// </summary>
  private void FlushInternal() {
    if (!m_isNew) {
      MarkAsOutput(true);
      if (m_newInputStream != null)
        m_newInputStream.Flush();
    }
  }

  /// <summary>
  /// Check on disposed state without throwing an exception
  /// </summary>
  /// <returns></returns>
  private bool CheckAlreadyDisposed() {
    return m_isDisposed;
  }

  /// <summary>
  /// Is data encrypted
  /// </summary>
  public bool IsEncrypted
  {
    get { return ((m_containerHeader.Flags & ContainerHeaderFlags.DataEncrypted) != 0); }
  }

  /// <summary>
  /// Is zip enables
  /// </summary>
  public bool IsCompressed
  {
    get { return ((m_containerHeader.Flags & ContainerHeaderFlags.DataCompressed) != 0); }
  }

  /// <summary> 
  /// Returns the length of plain (unencrypted uncompressed) data as stored in the container
  /// </summary>
  public long GetPayloadLength() {
    // A checked cast, so the unknown-size marker ulong.MaxValue throws OverflowException.
    return checked((long)m_containerHeader.OriginalSize);
  }

  /// <summary>
  /// Returns the header size as stored in the container
  /// </summary>
  public long GetDataLength() {
    return m_containerHeader.HeaderSize();
  }

  /// <summary>
  /// Returns cryptographic key of the encryption stream
  /// </summary>
  public byte[] GetCryptoKey() {
    return m_encryptionStream == null ? null : m_encryptionStream.GetKey();
  }

  /// <summary>
  /// Returns key data stored in the header
  /// </summary>
  public byte[] GetHeaderData() {
    return m_headerData;
  }

  private void SetHeaderData(byte[] value) {
    m_headerData = value;
  }

  /// <summary>
  /// Returns the algorythm used for encryption
  /// </summary>
  public EncryptionAlgorithm GetAlgorithm() {
    return m_containerHeader.Algorithm;
  }

  /// <summary>
  /// Return value of the header's block size field
  /// </summary>
  public int GetReservedField() {
    return m_containerHeader.BlockSize;
  }

  /// <summary>
  /// Create container stream by source stream
  /// </summary>
  /// <param name="readStream"></param>
  /// <param name="dataFile"></param>
  /// <returns></returns>
  public static Stream OpenDecrypted(Stream readStream, out ContainerStream dataFile) {
    string pass = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword;
    byte[] key;
    // dataFile is null when the stream is not a container.
    Stream decryptedStream = dataFile = OpenReadWithHeader( readStream, pass, out key );
    if( decryptedStream == null ) {
      //in the case of not created data file, than not recognized format
      if( readStream.CanSeek ) {
        readStream.Seek( 0, SeekOrigin.Begin );
        decryptedStream = readStream;
      }
      else
        decryptedStream = new DecryptStream(readStream, key);
    }

    return decryptedStream;
  }

  /// <summary>
  /// Perform full cleanup of all streams (for example AES-stream), 
  /// notify them that the data file is being closed, etc.
  /// </summary>
  public void Finish() {
    // Runs once, and only in write mode.
    if (m_isNew || m_isCleanedUp) 
      return;

    // Writes the header even for an empty payload.
    MarkAsOutput(false);

    // Compression completes before encryption, so its final bytes still pass through the cipher.
    if (m_bufferedStream != null)
      m_bufferedStream.CompleteFileOperation();

    if (m_encryptionStream != null)
      m_encryptionStream.FinishEncryption();

    m_isCleanedUp = true;
  }
}
