/*
 * Serves data chunks by reading a stream forward one buffer at a time and returning the buffer
 * whose start position equals the requested offset.
 */
using System;
using System.IO;

/// <summary>
/// Reads a stream block by block
/// </summary>
class StreamBlockSource : BlockLookup
{
  Stream _Data;
  int _BufferLength;
  byte[] _Buffer;
  bool _EOF;
  Int64 _CurrentPosition = 0;

  public StreamBlockSource(Stream data)
  {
    _Data = data;
  }

  public void SetBufferSize(int bufferLength)
  {
    _BufferLength = bufferLength;
    _Buffer = new byte[bufferLength];

  }

  #region BlockLookup Members

  /// <summary>
  /// Only offsets at buffer boundaries ahead of the current position can match. With a 4096-byte
  /// buffer, offset 8192 skips two reads and returns the third. Any other offset reads to the end
  /// and returns null, as does every later call.
  /// </summary>
  public override DataChunk FindBlock(long offset)
  {
    if (_EOF)
      return null;
    int length;
    while ((length = Base64Helper.ReadFully(_Data, _Buffer, 0, _BufferLength)) > 0)
    {
      long prevPosition = _CurrentPosition;
      _CurrentPosition = checked(_CurrentPosition + length);
      if (prevPosition == offset)
      {
        byte[] data;
        // A full read returns the shared buffer itself, which the next call overwrites; a short
        // final read is copied.
        if (length != _BufferLength)
        {
            data = new byte[length];
            Array.Copy(_Buffer, data, length);
        }
        else
            data = _Buffer;
        return new DataChunk(offset, data);
      }
    }
    _EOF = true;
    return null;
  }

  #endregion

  #region IDisposable Members

  public override void Dispose()
  {
    _Data.Dispose();
  }

  #endregion
}
