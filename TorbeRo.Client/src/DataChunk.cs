using System;

/// <summary>
/// Data chunk
/// </summary>
public class DataChunk
{
    /// <summary>
    /// Initializes instance
    /// </summary>
    /// <param name="offset">Offset</param>
    /// <param name="data">Chunk data</param>
    public DataChunk(long offset, byte[] data)
    {
        // The data array is kept as given, not copied.
        Offset = offset;
        Data = data;
    }

    long _Offset;

    /// <summary>
    /// Offset
    /// </summary>

    public Int64 Offset
    {
        get { return _Offset; }
        private set { _Offset = value; }
    }

    private byte[] _Data;
    /// <summary>
    /// Data array
    /// </summary>
    public Byte[] Data
    {
        get { return _Data; }
        private set { _Data = value; }
    }
}
