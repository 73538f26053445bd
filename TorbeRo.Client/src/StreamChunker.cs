using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Properties;

/// <summary>
/// This class could be used to create multiple memory streams of the fixed length ('chunkSize') taken from
/// the single source stream.
/// It helps zip compression through the small chunks
/// </summary>
public class StreamChunker : IDisposable
{
    /// <summary>
    /// The list of the memory streams allocated
    /// </summary>
    private List<Stream> m_streams;
    private Stream m_source;
    private long m_blockOffset;
    private long m_sourceStreamPos;
    private long m_chunkSize = 0;
    private long m_reqSize = 0;

    /// <summary>
    /// Creates the spanning stream.
    /// </summary>
    /// <param name="source">Source stream, the info will be read from</param>
    /// <param name="chunkSize">The unified size of the created chunks</param>
    /// <param name="totalSize">Total size of the data to be split</param>
    public StreamChunker(Stream source, long chunkSize, long totalSize)
    {
        // A source smaller than one chunk gets a smaller initial buffer capacity. The fill limit
        // stays m_reqSize, taken from chunkSize.
        if (totalSize < chunkSize)
        {
            m_chunkSize = (int)totalSize;
        }
        else
        {
            m_chunkSize = (int)chunkSize;
        }
        if (chunkSize <= 0)
        {
            throw new Exception(Resources.strChunkSizeMustBeMoreZero);
        }

        m_reqSize = chunkSize;
        m_streams = new List<Stream>();
        m_source = source;
        m_sourceStreamPos = source.Position;
    }

    /// <summary>
    /// Gets the list of all filled streams
    /// </summary>
    public List<Stream> GetFilledStreams()
    {
        List<Stream> res = new List<Stream>(m_streams.Count);

        foreach (Stream stream in m_streams)
        {
            if (needRestartStream(stream))
            {
                stream.Position = 0;
                res.Add(stream);
            }
        }
        return res;
    }

    /// <summary>
    /// Returns false when there are no streams, and also when the only stream is empty.
    /// </summary>
    public bool HasContent()
    {
        if (m_streams.Count == 0 || ((m_streams.Count == 1 && m_streams[0].Length == 0)))
        {
            return false;
        }
        return true;
    }

    public static long CopyBytes(Stream sourceStream, Stream targetStream, long bytesToCopy)
    {
        return CopyBytes(sourceStream, targetStream, bytesToCopy, 0, null);
    }
    /// <summary>
    /// This method copies needed number of bytes from the source stream and writes them into the target stream.
    /// </summary>
    /// <param name="sourceStream">Source stream</param>
    /// <param name="targetStream">Target stream</param>
    /// <param name="bytesToCopy">Bytes to copy</param>
    /// <param name="availableForReading">Bytes which can be read from the source stream (if known).</param>
    /// <param name="cancelToken">Context of the wrapping operation.</param>
    /// <returns>Number of bytes copied</returns>
    public static long CopyBytes(Stream sourceStream, Stream targetStream, long bytesToCopy, Int64 availableForReading, CancelToken cancelToken)
    {
        // The copy works through a 64 KB buffer and stops early if a read returns 0. The return
        // value can therefore be less than bytesToCopy.
        var buff = new byte[65536];
        long bytesRead = 0;
        if (bytesToCopy <= 0) { throw new Exception(Resources.strByteCountMustBeMoreZero); }
        // On seekable sources both limits are clamped to the bytes left. For example, with Length
        // 100 and Position 90, asking for 50 copies 10.
        if (sourceStream.CanSeek)
        {
            Int64 availableToRead = sourceStream.Length - sourceStream.Position;
            if (availableForReading > availableToRead)
            {
                availableForReading = availableToRead;
            }
            if (bytesToCopy > availableToRead)
            {
                bytesToCopy = availableToRead;
            }
        }

        long bytesToRead = (availableForReading > 0 && bytesToCopy > availableForReading) ? availableForReading : bytesToCopy;
        while (bytesToRead > 0)
        {
            var allowedBytesToRead = (int)(bytesToRead < buff.Length ? bytesToRead : buff.Length); //Limits the maximum read bytes to 65536
            var bytesReadTemp = sourceStream.Read(buff, 0, allowedBytesToRead);
            if (bytesReadTemp == 0) { break; }
            bytesToRead -= bytesReadTemp;
            targetStream.Write(buff, 0, bytesReadTemp);
            bytesRead += bytesReadTemp;
        }
        return bytesRead;
    }

    /// <summary>
    /// Method creates the new Memory chunk and adds it to the list of the Memory streams (if it's needed).
    /// </summary>
    private Stream createNewChunk()
    {
        Stream stream = getLastChunk();
        if (stream == null)
        {   // need to create new stream
            MemoryStream newStream = new MemoryStream((int)m_chunkSize);
            m_streams.Add(newStream);
            m_blockOffset = 0;
            stream = newStream;
        }
        else
        {
            // A partly filled last chunk is appended to at the offset recorded by the previous
            // Distribute.
            stream.Position = m_blockOffset;
        }
        return stream;

    }

    /// <summary>
    /// Method reads the data from the source stream and splits it between fixed length parts which will
    /// be writen new separate memory streams.
    /// </summary>
    public void Distribute()
    {
        // Only the bytes written to the source since the last call are distributed. The source
        // must not move backwards, and a position difference beyond int range does not fit this
        // cast.
        int bytesToCopy = (int)(m_source.Position - m_sourceStreamPos);

        if (bytesToCopy < 0)
        {
            throw new Exception(Resources.strStreamWasRewinded);
        }
        
        // seek on a range start
        m_source.Position = m_sourceStreamPos;

        while (bytesToCopy > 0)
        {
            var block = createNewChunk();
            // Each block is filled up to m_reqSize. The remainder spills into a new block created
            // on the next pass.
            int availableSize = (int)(m_reqSize - block.Length);
            int sizeToReadFromSource = bytesToCopy < availableSize ? bytesToCopy : availableSize;
            
            CopyBytes(m_source, block, sizeToReadFromSource);
            bytesToCopy -= sizeToReadFromSource;
        }
        // The end offset of the last block and the source position are saved so the next call
        // continues where this one stopped.
        m_blockOffset = m_streams.Count == 0 ? 0 : m_streams[m_streams.Count - 1].Position;
        m_sourceStreamPos = m_source.Position;
    }

    /// <summary>
    /// Method return the last created chunk from the list of chunks
    /// </summary>
    /// <returns>Last chunk or null if there is no chunks or it already have maximum allowed length</returns>
    private Stream getLastChunk()
    {
        if (m_streams.Count == 0 || m_streams[m_streams.Count - 1].Length == m_reqSize)
        {
            return null;
        }
        return m_streams[m_streams.Count - 1];
    }
    /// <summary>
    /// Method seek to the begining of the last memory chunk and return it.
    /// </summary>
    /// <returns>The last memory chunk in the list or null if the last memory chunk has max length already</returns>
    public Stream GetLastStreamAtStart()
    {
        Stream chunk = getLastChunk();
        if (chunk != null)
        {
            chunk.Position = 0;
        }
        return chunk;
    }

    /// <summary>
    /// Removes all the filled memory chunks from the list.
    /// </summary>
    public void RemoveFullStreams()
    {
        for (int i = m_streams.Count - 1; i >= 0; i--)
        {
            if (needRestartStream(m_streams[i]))
            {
                if (m_streams[i] != null)
                {
                    m_streams[i].Dispose();
                }
                m_streams.RemoveAt(i);
            }
        }
        // Truncates the source buffer. All of its data has already been copied into chunks, so the
        // next Distribute starts again at position 0.
        m_source.SetLength(0);
        m_sourceStreamPos = 0;
    }
    /// <summary>
    /// Clears the spanning stream for future use.
    /// </summary>
    public void Reset()
    {
        for (int i = m_streams.Count - 1; i >= 0; i--)
        {
            if (m_streams[i] != null)
            {
                m_streams[i].Dispose();
            }
            m_streams.RemoveAt(i);
        }
        m_source.SetLength(0);
        m_sourceStreamPos = 0;
    }

    /// <summary>
    /// Method checks if the memory chunk have maximum allowed length and may not be used anymore.
    /// </summary>
    /// <param name="stream">Memory chunk to test</param>
    /// <returns>True if stream can not be used anymore, False otherwise</returns>
    private bool needRestartStream(Stream stream)
    {
        // A chunk counts as full only at exactly m_reqSize bytes, a size Distribute never exceeds.
        if (stream.Length == m_reqSize)
        {
            return true;
        }

        return false;
    }
    public long GetChunkSize()
    {
        return m_reqSize;
    }

    public void Dispose()
    {
        foreach (Stream stream in m_streams)
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
}
