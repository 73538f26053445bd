/*
 * Holds a container's encryption parameters and converts them to and from a compact binary record.
 * The record starts with an algorithm byte. Zero means no encryption and ends the record;
 * otherwise it is followed by mode, padding, a 16-bit value, a one-byte version, a 32-bit value, a
 * salt-length byte and the salt. The setters enforce CBC, PKCS7, version 1, a positive 32-bit
 * value and an 8–255 byte salt. ReadFrom uses them so that bad input becomes ContainerException2.
 * GetSize, ToBytes and WriteTo must all agree on this layout.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using TorbeRo.Base.Encryption;
using Resources2;

/// <summary>
/// Encryption settings stored in the container
/// </summary>
internal class EncryptionHeader : IEncryptionSettings {
  private byte m_algorithm;

  private byte m_mode;

  private byte m_padding;

  private ushort m_blockSize;

  private byte m_rounds;

  private int m_keySize;

  private byte[] m_salt;

  public EncryptionAlgorithm Algorithm {
    get { return (EncryptionAlgorithm)m_algorithm; }
  }

  public void SetAlgorithm(EncryptionAlgorithm value) {
    // The checked cast throws OverflowException for an enum value outside 0..255 instead of
    // silently truncating it.
    m_algorithm = checked((byte)value);
  }

  public CipherMode Mode {
    get { return (CipherMode)m_mode; }
  }

  public void SetCipherMode(CipherMode value) {
    if (value != CipherMode.CBC)
      throw new ArgumentOutOfRangeException(StringTable.GetString227());

    m_mode = checked((byte)value);
  }

  public PaddingMode Padding {
    get { return (PaddingMode)m_padding; }
  }

  public void SetPaddingMode(PaddingMode value) {
    if (value != PaddingMode.PKCS7)
      throw new ArgumentOutOfRangeException(StringTable.GetString228());

    m_padding = checked((byte)value);
  }

  public ushort BlockSize {
    get { return m_blockSize; }
  }

  public void SetIterations(ushort value) {
    m_blockSize = value;
  }

  public byte Rounds {
    get { return m_rounds; }
  }

  public void SetVersion(byte value) {
    // Only 1 is accepted; the second argument becomes the exception message.
    if (value != 1)
      throw new ArgumentOutOfRangeException(StringTable.GetString229(), string.Format(StringTable.GetString230(), value));

    m_rounds = value;
  }

  public int KeySize {
    get { return m_keySize; }
  }

  public void SetIvLength(int value) {
    if (value <= 0)
      throw new ArgumentOutOfRangeException(StringTable.GetString231(), string.Format(StringTable.GetString232()));

    m_keySize = value;
  }

  public byte[] Salt {
    get { return m_salt; }
  }

  public void SetSalt(byte[] value) {
    if (value == null)
      throw new ArgumentNullException(StringTable.GetString233());

    // The upper bound of 255 keeps the length within the single length byte that ToBytes and
    // WriteTo emit.
    if (value.Length < 8 || value.Length > 255)
      throw new ArgumentOutOfRangeException(StringTable.GetString233(), StringTable.GetString234());

    m_salt = value;
  }

  /// <summary>
  /// Read the encryption header from the stream
  /// </summary>
  /// <param name="inputStream"></param>
  /// <returns></returns>
  public static EncryptionHeader ReadFrom(Stream inputStream) {
    if (inputStream == null)
      throw new ArgumentNullException(StringTable.GetString319());

    EncryptionHeader header = new EncryptionHeader();

    try {
      using (BinaryReader reader = new BinaryReader(new NonClosingStream(inputStream))) {
        byte algorithm = reader.ReadByte();
        // Only algorithm bytes 0 through 4 are accepted; any other value aborts reading.
        if (algorithm < 0 || algorithm > 4)
          throw new ContainerException2(string.Format(StringTable.GetString330(), algorithm));

        header.m_algorithm = algorithm;
        // When the algorithm is zero the record is this single byte, so mode, padding and the
        // numeric fields stay zero and the salt stays null.
        if (header.m_algorithm != 0) {
          header.m_mode = reader.ReadByte();
          if (header.Mode != CipherMode.CBC)
            throw new ContainerException2(string.Format(StringTable.GetString240(), header.Mode));

          header.m_padding = reader.ReadByte();
          if (header.Padding != PaddingMode.PKCS7)
            throw new ContainerException2(string.Format(StringTable.GetString241(), header.Padding));

          // These values go through the setters, so a zero or negative 32-bit value, a version
          // other than 1, or a bad salt raises an ArgumentException that the catch below converts.
          header.SetIterations(reader.ReadUInt16());
          header.SetVersion(reader.ReadByte());
          header.SetIvLength(reader.ReadInt32());
          byte saltLength = reader.ReadByte();
          // ReadBytes returns fewer bytes at end of stream; a salt shorter than 8 bytes then fails
          // the setter's range check.
          header.SetSalt(reader.ReadBytes(saltLength));
        }
      }
    }
    catch (ArgumentException ex) {
      // ArgumentNullException and ArgumentOutOfRangeException derive from ArgumentException, so
      // both are converted here. End-of-stream errors from ReadByte are not ArgumentException and
      // propagate unchanged.
      throw new ContainerException2(ex.Message, ex);
    }

    return header;
  }

  /// <summary>
  /// Return length of the header in bytes
  /// </summary>
  /// <returns></returns>
  public int GetSize() {
    int size = 1;
    // Ten bytes cover mode, padding, the 2-byte value, version, the 4-byte value and the salt
    // length. For example, a 16-byte salt gives 1 + 10 + 16 = 27 bytes.
    if (m_algorithm != 0)
      size = checked(size + (10 + m_salt.Length));

    return size;
  }

  /// <summary>
  /// Convert header to bytes
  /// </summary>
  /// <returns></returns>
  public byte[] ToBytes() {
    byte[] bytes = new byte[GetSize()];
    bytes[0] = m_algorithm;
    if (m_algorithm != 0) {
      // Byte offsets: 0 algorithm, 1 mode, 2 padding, 3–4 the 16-bit value, 5 version, 6–9 the
      // 32-bit value, 10 salt length, 11 onward the salt.
      bytes[1] = m_mode;
      bytes[2] = m_padding;
      // BitConverter uses the machine's byte order, while BinaryWriter in WriteTo always writes
      // little-endian, so the two outputs match only on little-endian machines.
      byte[] part = BitConverter.GetBytes(m_blockSize);
      Array.Copy(part, 0, bytes, 3, 2);
      bytes[5] = m_rounds;
      part = BitConverter.GetBytes(m_keySize);
      Array.Copy(part, 0, bytes, 6, 4);
      bytes[10] = checked((byte)m_salt.Length);
      Array.Copy(m_salt, 0, bytes, 11, m_salt.Length);
    }
    return bytes;
  }

  /// <summary>
  /// Save header to the output stream
  /// </summary>
  /// <param name="outputStream"></param>
  public void WriteTo(Stream outputStream) {
    if (outputStream == null)
      throw new ArgumentNullException(StringTable.GetString319());

    using (BinaryWriter writer = new BinaryWriter(new NonClosingStream(outputStream))) {
      writer.Write(m_algorithm);
      if (m_algorithm != 0) {
        writer.Write(m_mode);
        writer.Write(m_padding);
        writer.Write(m_blockSize);
        writer.Write(m_rounds);
        writer.Write(m_keySize);
        writer.Write(checked((byte)m_salt.Length));
        writer.Write(m_salt);
      }
    }
  }

  public EncryptionHeader() {
  }
}
