using System;
using System.Text;
using System.IO;
using Resources2;

/// <summary>
/// Contains information about container version
/// (First header that is always not encrypted)
/// </summary>
public class ContainerHeader {
  /// <summary>
  /// Signature prefix
  /// </summary>
  public const string Magic = "TordaFen";

  /// <summary>
  /// Length of file header:
  /// File signature (16) + version number (4)
  /// </summary>
  public const int HeaderSize = 20;

  /// <summary>
  /// File signature
  /// </summary>
  private string m_versionCheck;

  /// <summary>
  /// Version number (little-endian)
  /// </summary>
  private uint m_version;

  /// <summary>
  /// Return file signature
  /// </summary>
  public string GetSignature() {
    return m_versionCheck;
  }

  /// <summary>
  /// Return version number (1)
  /// </summary>
  public uint GetPayloadId() {
    return m_version;
  }

  /// <summary>
  /// Set version number
  /// </summary>
  public void SetPayloadId(uint value) {
    m_version = value;
  }

  private ContainerHeader() {
  }

  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="versionCheck"></param>
  /// <param name="version"></param>
  public ContainerHeader(string versionCheck, uint version) {
    if (versionCheck == null)
    {
      throw new ArgumentNullException(StringTable.GetString331());
    }

    // The signature must be exactly 16 characters, because WriteHeader writes exactly 16 bytes of
    // it.
    if (versionCheck.Length != 16 || !versionCheck.StartsWith(StringTable.GetString332()))
    {
      throw new ArgumentException(StringTable.GetString333());
    }

    this.m_versionCheck = versionCheck;
    this.m_version = version;
  }

  /// <summary>
  /// Read first data file header 
  /// </summary>
  /// <param name="inputStream"></param>
  /// <param name="sig"></param>
  /// <param name="key"></param>
  /// <returns></returns>
  public static ContainerHeader ReadHeader(Stream inputStream, string sig, out byte[] key) {
    Logger.Trace((object)StringTable.GetString334());
    try {
      if (inputStream == null)
      {
        throw new ArgumentNullException(StringTable.GetString319());
      }

      if ((sig != null) && (sig.Length != 16))
      {
        throw new ArgumentException(StringTable.GetString335());
      }

      ContainerHeader header = new ContainerHeader();
      // key receives every byte consumed. On a short read it is trimmed to the count read, e.g. 7
      // bytes read gives a 7-byte key.
      key = new byte[HeaderSize];
      int read = Base64Helper.Read(inputStream, key, 0, HeaderSize);
      // A short read, a wrong signature or a wrong prefix all return null, so callers treat the
      // stream as not a container instead of failing.
      if (read < HeaderSize) {
        Array.Resize(ref key, read);
        return null;
      } else {
        byte[] bytes = new byte[16];
        Array.Copy(key, bytes, 16);
        try {
          header.m_versionCheck = Encoding.ASCII.GetString(bytes);
        } catch (Exception) {
          return null;
        }
        Logger.Trace(StringTable.GetString336(), (object)header.m_versionCheck);
        // A null sig accepts any signature that still has the required prefix.
        if ((sig != null) && (header.m_versionCheck != sig)) {
          return null;
        }
        if (!header.m_versionCheck.StartsWith(StringTable.GetString332())) {
          return null;
        }
        // The version is the 4 bytes after the signature, at offsets 16-19.
        header.m_version = BitConverter.ToUInt32(key, 16);
        Logger.Trace(StringTable.GetString337(), (object)header.m_versionCheck);
        return header;
      }
    } catch (Exception exception) {
      // Failures are logged and rethrown unchanged.
      Logger.Trace(StringTable.GetString338(), (object)exception.Message);
      throw;
    }
  }

  /// <summary>
  /// Save container header to the stream
  /// </summary>
  /// <param name="outputStream"></param>
  public void WriteHeader(Stream outputStream) {
    if (outputStream == null)
    {
      throw new ArgumentNullException(StringTable.GetString319());
    }
    
    byte[] bytes = Encoding.ASCII.GetBytes(m_versionCheck);
    outputStream.Write(bytes, 0, 16);
    // The version is written little-endian by hand, e.g. 1 becomes 01 00 00 00. It reuses the
    // signature buffer, which holds at least 16 bytes.
    bytes[0] = (byte)m_version;
    bytes[1] = (byte)(m_version >> 8);
    bytes[2] = (byte)(m_version >> 0x10);
    bytes[3] = (byte)(m_version >> 0x18);
    outputStream.Write(bytes, 0, 4);  
  }
}
