/*
 * A ChunkBase that records a chunk size, a cloned copy of the encryption settings, a flag and a
 * header byte array, exposing each through getters. Key() returns the header only once it is
 * marked as written and throws otherwise.
 */
#region Using Directives

using System;
using TorbeRo.Base.Encryption;

#endregion

public class EncryptionTransform : ChunkBase
{
    #region Fields

    private byte[] _header;
    private bool _headerWrited;
    private bool _useHeader;
    private EncryptionSettings _encryptionSettings;
    private long _maxChunkSize;

    #endregion                               

    #region Properties

    public byte[] Key()
    {
        if (!_headerWrited)
        {
            throw new Exception(Resources2.StringTable.GetString61());
        }
        return _header;                
    }

    public bool UseChecksum()
    {
        return _useHeader;
    }

    private void SetUseChecksum(bool value)
    {
        _useHeader = value;
    }

    public EncryptionSettings Encryption()
    {
        return _encryptionSettings;
    }

    private void SetEncryption(EncryptionSettings value)
    {
        _encryptionSettings = value;
    }

    public long ChunkSize()
    {
        return _maxChunkSize;
    }

    private void SetChunkSize(long value)
    {
        _maxChunkSize = value;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The flag passed as useHeader is what UseChecksum() returns; null settings stay null rather
    /// than being cloned.
    /// </summary>
    public EncryptionTransform(long maxChunkSize, EncryptionSettings settings, bool useHeader, bool headerWrited, byte[] header)
    {
        SetChunkSize(maxChunkSize);
        SetEncryption(settings == null ? null : settings.Clone());
        SetUseChecksum(useHeader);
        _headerWrited = headerWrited;
        _header = header;
    }

    #endregion
}
