/*
 * A ChunkSegment that carries the stream holding the chunk's bytes; Index() returns it, and
 * disposing the chunk disposes that stream.
 */
using System;
using System.IO;

public class StreamChunk : ChunkSegment, IDisposable
{
    private Stream _stream;

    public StreamChunk(uint number, long length, long tempPosition, bool isFinal, Stream inputStream) : base(number, tempPosition, length, isFinal)
    {
        this.SetStream(inputStream);
    }

    public Stream Index() => 
        this._stream;

    private void SetStream(Stream stream)
    {
        this._stream = stream;
    }

    public void Dispose()
    {
        if (this.Index() != null)
        {
            this.Index().Dispose();
        }
    }
}
