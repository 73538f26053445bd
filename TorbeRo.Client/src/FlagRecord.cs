using System;
using System.Linq;
using System.IO;
using Resources2;

/// <summary>
/// Single-byte flag record stored in the container
/// </summary>
internal class FlagRecord : IRetryable {
  /// <summary>
  /// Flag value
  /// </summary>
  private byte m_flags;

  /// <summary>
  /// Get flag state
  /// </summary>
  public bool CanRetry {
    get {
      // Only 0 and 1 are valid. Any other stored value throws rather than reading as true.
      switch (m_flags) {
        case 0: return false;
        case 1: return true;
        default: throw new NotSupportedException(StringTable.GetString235());
      }
    }
  }

  /// <summary>
  /// Set flag state
  /// </summary>
  /// <param name="value"></param>
  public void SetFlag(bool value) {
    if(value) m_flags = 1;
    else m_flags = 0;
  }

  /// <summary>
  /// Read the record from the file
  /// </summary>
  /// <param name="inputStream">the file to read from</param>
  /// <returns>flag record</returns>
  public static FlagRecord ReadFrom(Stream inputStream) {
    if (inputStream == null)
      throw new ArgumentNullException(StringTable.GetString319());

    FlagRecord header = new FlagRecord();

    try {
      // On an empty stream ReadByte throws EndOfStreamException, which is not wrapped in
      // ContainerException2 here.
      using (BinaryReader reader = new BinaryReader(new NonClosingStream(inputStream))) {
        byte flags = reader.ReadByte();
        if (flags < 0 || flags > 1)
          throw new ContainerException2(string.Format(StringTable.GetString320(), flags));

        header.m_flags = flags;
      }
    }
    catch (ArgumentException ex) {
      // Argument errors surface as ContainerException2, with the original kept as the inner
      // exception.
      throw new ContainerException2(ex.Message, ex);
    }

    return header;
  }

  /// <summary>
  /// Return length of the record in bytes
  /// </summary>
  /// <returns></returns>
  public int GetSize() {
    // Always one byte, matching ToBytes and WriteTo.
    return 1;
  }

  /// <summary>
  /// Convert record to bytes
  /// </summary>
  /// <returns></returns>
  public byte[] ToBytes() {
    byte[] container = new byte[1];

    container[0] = m_flags;
    return container;
  }

  /// <summary>
  /// Save record to the output stream
  /// </summary>
  /// <param name="outputStream">output stream</param>
  public void WriteTo(Stream outputStream) {
    if (outputStream == null)
      throw new ArgumentNullException(StringTable.GetString319());

    outputStream.WriteByte(m_flags);
  }

  public FlagRecord() {
  }
}
