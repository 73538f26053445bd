/*
 * Writes count bytes at offset, returns an int, and is disposable.
 */
using System;

internal interface IChunkWriter : IDisposable
{
    int WriteChunk(byte[] buffer, int count, long offset);
}
