/*
 * Turns an input stream into numbered output chunks of at most _maxChunkSize, optionally passing
 * the data through encryption and a checksum layer, and hands each chunk to listeners as a
 * StreamChunk. TryStart drives the work: data goes through the pipeline into a temporary stream,
 * and BufferData moves that output into chunk buffers filled up to _maxChunkSize. Full buffers are
 * raised as events, and the last partial buffer is raised when the input ends. A resume offset and
 * a starting chunk number let a run continue after output that was already delivered.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Properties;

#endregion

public class EncryptedChunkWriter : IStreamTransfer, IDisposable
{
    #region Classes

    /// <summary>
    /// Pairs a buffer stream with a flag. Buffers start flagged, TryStart clears the flag when a
    /// listener cancels the event for that buffer, and the flush methods dispose only flagged
    /// buffers.
    /// </summary>
    private class ChunkBuffer 
    {
        #region Vars

        private Stream _stream;
        private bool _ready;

        #endregion

        #region Properties

        public Stream Stream() { return _stream; }
        private void SetStream(Stream stream)
        {
            _stream = stream;
        }

        public bool Finalized() { return _ready; }
        public void SetFinalized(bool ready)
        {
            _ready = ready;
        }

        #endregion

        #region Constructors

        public ChunkBuffer(Stream stream)
            : this(stream, true)
        {
        }

        public ChunkBuffer(Stream inputStream, bool ready)
        {
            SetStream(inputStream);
            SetFinalized(ready);
        }

        #endregion

    }

    #endregion

    #region EH Provider

    private System.EventHandler<ChunkEventArgs> chunkedBytesTranferEvent;

    /// <summary>
    /// _encPass fills the transform's header slot, so it holds the IV only after TryStart has set
    /// it or when one was passed to the constructor.
    /// </summary>
    public ChunkBase Stream()
    {
        EncryptionTransform anum = new EncryptionTransform(_maxChunkSize, _encSettings, _compress, _isHeaderWrited, _encPass);
        return anum;
    }

    public void AddTransferProgressListener(System.EventHandler<ChunkEventArgs> value)
    {
        System.EventHandler<ChunkEventArgs> current = chunkedBytesTranferEvent;
        System.EventHandler<ChunkEventArgs> oldEvent;
        do
        {
            oldEvent = current;
            System.EventHandler<ChunkEventArgs> newEvent = (System.EventHandler<ChunkEventArgs>) global::System.Delegate.Combine(oldEvent, value);
            current = System.Threading.Interlocked.CompareExchange(ref chunkedBytesTranferEvent, newEvent, oldEvent);
        } while (!ReferenceEquals(current, oldEvent));
    }

    public void RemoveTransferProgressListener(System.EventHandler<ChunkEventArgs> value)
    {
        System.EventHandler<ChunkEventArgs> current = chunkedBytesTranferEvent;
        System.EventHandler<ChunkEventArgs> oldEvent;
        do
        {
            oldEvent = current;
            System.EventHandler<ChunkEventArgs> newEvent = (System.EventHandler<ChunkEventArgs>) global::System.Delegate.Remove(oldEvent, value);
            current = System.Threading.Interlocked.CompareExchange(ref chunkedBytesTranferEvent, newEvent, oldEvent);
        } while (!ReferenceEquals(current, oldEvent));
    }

    #endregion

    #region Vars

    /// <summary>
    /// 64 KiB: the read size of each main-loop copy and the scratch buffer size inside
    /// CopyStreamRange.
    /// </summary>
    private static int BUFFER_SIZE = (64 * 1024);

    private Stream _inputStream;        
    private long _fileLength;
    private long _maxChunkSize;
    private bool _compress;
                           
    private Stream _chunkStream;
    /// <summary>
    /// Marks where not-yet-buffered output starts in the temp stream; _usedMemoryPosition below
    /// keeps the write position in the last, partly filled buffer.
    /// </summary>
    private long _chunkStreamIntialPosition;
    private IList<ChunkBuffer> _chunks;
    private long _usedMemoryPosition;
    /// <summary>
    /// Output bytes delivered before this run. It is both the replay target and the base for each
    /// emitted chunk's offset.
    /// </summary>
    private long _byteTransferedToContext;
    /// <summary>
    /// Size requested for each new buffer stream, set by MakeChunkStream.
    /// </summary>
    private long _boundMaxChunk;
    private long _initialPosition;

    private uint _chunkNumber;
    private byte[] _encPass;
    private bool _isHeaderWrited;

    private EncryptionSettings _encSettings;

    #endregion                      

    #region Constructors

    public EncryptedChunkWriter(Stream inputStream, long fileLength, long maxChunkSize, EncryptionSettings encSettings, bool compress)
        : this(inputStream, fileLength, maxChunkSize, encSettings, compress, null, 0)
    {
    }

    public EncryptedChunkWriter(Stream inputStream, long fileLength, long maxChunkSize, EncryptionSettings encSettings, bool compress, byte[] encPass, long byteTransferedToContext)
        : this(inputStream, fileLength, maxChunkSize, encSettings, compress, encPass, byteTransferedToContext, 1)
    {
    }

    public EncryptedChunkWriter(Stream inputStream, long fileLength, long maxChunkSize, EncryptionSettings encSettings, bool compress, byte[] encPass, long byteTransferedToContext, uint chunkNumber)
        : this(inputStream, fileLength, maxChunkSize, encSettings, compress, encPass, byteTransferedToContext, chunkNumber, 0)
    {
        
    }

    /// <summary>
    /// Settings are cloned so later changes by the caller do not reach this writer, and null
    /// settings become a default instance. encPass is later handed to EncryptingStream as its IV,
    /// and a non-null value marks the header as already written.
    /// </summary>
    public EncryptedChunkWriter(Stream inputStream, long fileLength, long maxChunkSize, EncryptionSettings encSettings, bool compress, byte[] encPass, long byteTransferedToContext, uint chunkNumber, long initialPosition)
    {
        _inputStream = inputStream;
        _fileLength = fileLength;

        if (encSettings == null)
        {
            _encSettings = new EncryptionSettings();
        }
        else
        {
            _encSettings = encSettings.Clone();
        }
        
        _compress = compress;

        _encPass = encPass;
        if (_encPass != null)
        {
            _isHeaderWrited = true;
        }
        _byteTransferedToContext = byteTransferedToContext;
        _initialPosition = initialPosition;

        _maxChunkSize = maxChunkSize;
        _chunkNumber = chunkNumber;
    }

    #endregion

    #region IBytesTransferDelegate Members
   
    /// <summary>
    /// Returns false when the input cannot reproduce the resume offset or yields more than
    /// _fileLength bytes during replay; otherwise it returns true, including when a listener stops
    /// the run. Cancellation through abortFlag surfaces as OperationCanceledException from the copy
    /// helpers.
    /// </summary>
    public bool TryStart(CancelToken abortFlag)
    {
       
        uint updNumber = _chunkNumber;
        
        long flushedBytes = 0;
        long uploadedBytes = 0;            
        long removeFromBytes = 0;

        long bytesToUpload = _fileLength;

        
        Stream outputStream = null;
        Stream _outputStream = null;  
        long _usedUpStreams = 3 * BUFFER_SIZE;
        // TempStreamFactory.A().A receives 3 × BUFFER_SIZE, which is 196608. This stream collects
        // pipeline output until BufferData moves it into chunk buffers.
        using (Stream _tempStream = TempStreamFactory.A().A(_usedUpStreams))
        {
            MakeChunkStream(_tempStream, _fileLength);

            ChecksumStream _checksumStream = null;
            EncryptingStream _encryptionStream = null;
            try
            {
                // If no IV was given, the encrypting stream's own IV is kept in _encPass, which
                // Stream() then reports.
                if (_encSettings.UseEncryption)
                {                
                    _encryptionStream = new EncryptingStream(_tempStream, 
                        _encSettings.Algorithm, _encSettings.Key, _encPass, null);

                    if (_encPass == null)
                    {
                        _encPass = _encryptionStream.GetIv();
                    }

                    outputStream = _encryptionStream;
                }
                else
                {
                    outputStream = _tempStream;
                }

                _isHeaderWrited = true;

                // The checksum layer sits above encryption, so data passes through it first. Its
                // Finish therefore comes before FinishEncryption in both finish blocks below.
                if (_compress)
                {
                    _checksumStream = new ChecksumStream(outputStream);
                    
                    _outputStream = _checksumStream;                
                }
                else
                {
                    _outputStream = outputStream;
                }

                // Replay: input is pushed through the pipeline again, and each pass overwrites the
                // temp stream from position 0, so only the last pass's output survives. Passes
                // continue until the produced output reaches _byteTransferedToContext. Example: a
                // target of 100000 with 70000 output bytes per pass ends at -40000 after two
                // passes.
                long localDataToUpload = _byteTransferedToContext;
                long bufferSize = 64 * 1024;
                if (bufferSize > _maxChunkSize)
                {
                    bufferSize = _maxChunkSize;
                }
                long needToWrited = 0;
                long copied;
                while (localDataToUpload > 0)
                {
                    _tempStream.Position = 0;
                    copied = CopyStream(_inputStream, _outputStream, bufferSize, abortFlag);
                    needToWrited += copied;
                    if (needToWrited == _fileLength)
                    {
                        if (_compress)
                        {
                            if (_checksumStream != null) _checksumStream.Finish();
                        }
                        if (_encSettings.UseEncryption)
                        {
                            if (_encryptionStream != null) _encryptionStream.FinishEncryption();
                        }
                    }

                    localDataToUpload -= _tempStream.Position;
                    // Also gives up when all input is consumed but the target is still not
                    // reached, since the finished pipeline produces nothing more.
                    if (localDataToUpload > 0 && (copied == 0 || needToWrited == _fileLength)) return false;
                }

                bytesToUpload -= needToWrited;
                uploadedBytes += needToWrited;

                if (needToWrited > 0)
                {
                    Logger.A(Resources2.StringTable.GetString55(), needToWrited, bytesToUpload);
                }

                if (bytesToUpload < 0)
                {
                    Logger.b(Resources2.StringTable.GetString56(), 0 - bytesToUpload);
                    return false;
                }


                // The overshoot of the last replay pass. In the example, 40000 bytes at the end of
                // the temp stream were not delivered before, so their start (Position − 40000), 0
                // and the count go to Base64Helper.A. With no resume offset this is 0.
                removeFromBytes = 0 - localDataToUpload;

                Logger.A(Resources2.StringTable.GetString57(), removeFromBytes);
                Base64Helper.A(_tempStream, _tempStream.Position - removeFromBytes, 0, removeFromBytes, abortFlag);
                // The loop below always runs at least once, so an empty file still emits one
                // empty chunk and output left over from the replay is still sent.
                bool replayedAll = bytesToUpload == 0 && _fileLength > 0;
                bool isFinalChunk = false;

                bool isCancelled = false;
                while (!isFinalChunk && !isCancelled)
                {
                    // replayedAll means the replay already consumed every input byte and finished
                    // the layers, so nothing is read or finished again. Otherwise at most
                    // BUFFER_SIZE and never more than bytesToUpload is read, and a zero read marks
                    // the end of input.
                    long currentRead = replayedAll ? 0 : CopyStreamRange(_inputStream, _outputStream, BUFFER_SIZE, bytesToUpload, abortFlag);
                    if (currentRead == 0 && !replayedAll)
                    {
                        isFinalChunk = true;
                        Logger.a(String.Format(Resources2.StringTable.GetString58(), uploadedBytes, bytesToUpload));
                    }
                    
                    bytesToUpload -= currentRead;
                    uploadedBytes += currentRead;
                    
                    if (bytesToUpload <= 0)
                    {
                        isFinalChunk = true;
                    }

                    if (isFinalChunk && !replayedAll)
                    {
                        if (_compress)
                        {
                            if (_checksumStream != null) _checksumStream.Finish();
                        }
                        if (_encSettings.UseEncryption)
                        {
                            if (_encryptionStream != null) _encryptionStream.FinishEncryption();
                        }
                    }

                    // Runs on every pass so output does not pile up in the temp stream; a
                    // non-final pass with no full buffer goes back to reading.
                    BufferData(abortFlag);

                    List<ChunkBuffer> readys = GetReadyChunks();
                    if (!isFinalChunk && readys.Count == 0) continue;

                    if (isFinalChunk)
                    {
                        // At the end the last partly filled buffer is added too. An empty one is
                        // added only when the next chunk number is 1, and a placeholder without a
                        // stream is never added.
                        ChunkBuffer lastChunk = ReleaseInternalStreams();
                        if (
                            (lastChunk.Stream() != null) &&
                            ((updNumber == 1 || lastChunk.Stream().Length > 0))
                            )
                            readys.Add(lastChunk);
                    }
                    
                    long que = 0;

                    foreach (var buffi in readys)
                    {                           
                        que += buffi.Stream().Length;
                    }


                    // Offsets are flushedBytes + _byteTransferedToContext, so numbering and
                    // offsets continue from the resume point. Resuming at 100000 with 50000-byte
                    // chunks, the first emitted chunk has offset 100000 and the next 150000. Only
                    // the last buffer of the final pass is marked final.
                    for (int i = 0; i < readys.Count; ++i)
                    {
                        if (readys[i].Stream().Length == 0 && updNumber != 1) break;
                        long hereLen = readys[i].Stream().Length;
                        var hereStream = readys[i].Stream();
                        StreamChunk thue = new StreamChunk(updNumber, hereStream.Length, flushedBytes + _byteTransferedToContext,
                            (isFinalChunk && i == readys.Count - 1), hereStream);
                        ChunkEventArgs simpleEb = new ChunkEventArgs(thue);

                        Logger.A(Resources2.StringTable.GetString59(), updNumber, thue.Offset);
                        FireChunkedBytesTranferEvent(simpleEb);
                        updNumber++;
                        // A cancelled event clears the buffer's flag, so the flush methods drop it
                        // without disposing it. IsCompleted ends both loops before flushedBytes
                        // counts that chunk.
                        readys[i].SetFinalized(!simpleEb.IsCancelled());
                        if (simpleEb.IsCompleted())
                        {
                            isCancelled = true;
                            break;
                        }
                        flushedBytes += hereLen;
                    }
                    // On the final pass every buffer is removed; otherwise only emitted full
                    // buffers and unflagged ones are dropped, and the partial buffer stays to
                    // receive more data.
                    if (isFinalChunk)
                    {
                        ClearBuffers();
                    }
                    else
                    {
                        DiscardIncomplete();
                    }
                }

            } 
            catch (Exception) 
            {
                throw;
            }
            finally
            {
                if (_checksumStream != null) _checksumStream.Dispose();
                if (_encryptionStream != null) _encryptionStream.Dispose();
            }
        }

        return true;
    }
    private static void StopIt()
    {
        throw new OperationCanceledException(Resources2.StringTable.GetString60());
    }

    #endregion

    #region Inner

    private Stream NewStream()
    {
        return TempStreamFactory.A().A(_boundMaxChunk);
    }

    #endregion                                       

    #region Private - IBytesTransferDelegate Members  
    private void FireChunkedBytesTranferEvent(ChunkEventArgs e)
    {
        if (chunkedBytesTranferEvent != null)
        {
            chunkedBytesTranferEvent(this,e);
        }
    }

    #endregion                              

    #region DoIt

    public static long CopyStream(Stream inputStream, Stream outputStream, long bytesToRead, CancelToken token)
    {
        return CopyStreamRange(inputStream, outputStream, bytesToRead, 0, token);
    }

    /// <summary>
    /// Returns the number of bytes copied; 0 returns at once and a negative count throws. A
    /// seekable input caps both counts at the bytes it has left, and a positive bytesInStream caps
    /// the copy further: bytesToRead 100000, bytesInStream 30000 and 50000 bytes left copy 30000.
    /// The token is checked before every read and every write, and a short stream ends early. With
    /// either stream null, nothing is read and the remaining count is returned as if it had been
    /// copied.
    /// </summary>
    public static long CopyStreamRange(Stream inputStream, Stream outputStream, 
        long bytesToRead, long bytesInStream, CancelToken token)
    {
        long readBytes = 0;
        long bytesRemained;

        if (bytesToRead == 0) return 0;
        if (bytesToRead < 0)
        {
            throw new Exception(Resources.strByteCountMustBeMoreZero);
        }

        if (inputStream != null && inputStream.CanSeek)
        {
            long byteToEnd = (inputStream.Length - inputStream.Position);
            if (bytesInStream > byteToEnd)
            {
                bytesInStream = byteToEnd;
            }
            if (bytesToRead > byteToEnd)
            {
                bytesToRead = byteToEnd;
            }
        }

        if (bytesInStream > 0)
        {
            bytesRemained = bytesToRead < bytesInStream ? bytesToRead : (int)bytesInStream;
        } else
        {
            bytesRemained = bytesToRead;
        }

        byte[] buffer = new byte[BUFFER_SIZE];
        while(bytesRemained > 0)
        {
            if (token != null && token.IsCancelled()) throw new OperationCanceledException();
            int currentBytesToRead = (int) (bytesRemained < buffer.Length ? bytesRemained : buffer.Length);
            if (inputStream!=null && outputStream!=null)
            {
                int len = inputStream.Read(buffer, 0, currentBytesToRead);
                if (len == 0) break;
                bytesRemained -= len;

                if (token != null && token.IsCancelled()) throw new OperationCanceledException();
                outputStream.Write(buffer, 0, len);
                readBytes += len;
            }
            else
            {
                readBytes = bytesRemained;
                bytesRemained = 0;
            }
        }
        return readBytes;
    }

    /// <summary>
    /// A file smaller than one chunk gets a margin for output growth; anything larger uses
    /// _maxChunkSize. Example: 50000 bytes with compression and encryption give 50025, then +100
    /// since that is under 100000, then +256, so 50381 when _maxChunkSize is larger. A computed 0
    /// falls back to BUFFER_SIZE, and an overflow in the conversion keeps the raw size. The method
    /// also resets the buffer list and marks the temp stream's current position.
    /// </summary>
    private void MakeChunkStream(Stream initialStream, long roughChunkSize)
    {
        if (roughChunkSize < _maxChunkSize)
        {
            long tmpSize = roughChunkSize;
            try
            {
                if (_compress)
                {
                    tmpSize = Convert.ToInt64(1.0005 * tmpSize);
                    if (tmpSize < 100000)//for compressed small chunks (with big buffers)
                        tmpSize = tmpSize + 100;
                }

                if (_encSettings.UseEncryption)
                {
                    tmpSize = tmpSize + 256;//plus headers for big buffers
                }

            } catch (OverflowException)
            {
                tmpSize = roughChunkSize;
            }

            if (tmpSize < _maxChunkSize)
            {
                _boundMaxChunk = tmpSize == 0 ? BUFFER_SIZE : tmpSize;
            }
            else
            {
                _boundMaxChunk = _maxChunkSize;
            }
        }
        else
        {
            _boundMaxChunk = _maxChunkSize;
        }

        if (_maxChunkSize <= 0)
        {
            throw new Exception(Resources.strChunkSizeMustBeMoreZero);
        }
        
        _chunks = new List<ChunkBuffer>();
        _chunkStream = initialStream;
        _chunkStreamIntialPosition = initialStream.Position;
    }

    /// <summary>
    /// With a 100-byte chunk size, a buffer holding 70 bytes and 50 new bytes get 30 bytes topped
    /// up there and 20 in a new buffer. A position behind the marker throws. The do-while always
    /// runs once, so a buffer exists even when nothing was written. Afterwards the temp stream is
    /// emptied, the marker is reset and the last buffer's write position is saved.
    /// </summary>
    public void BufferData(CancelToken abortFlag)
    {
        
        long relativeLength = _chunkStream.Position - _chunkStreamIntialPosition;
        if (relativeLength < 0)
        {
            throw new Exception(Resources.strStreamWasRewinded);
        }
        _chunkStream.Position = _chunkStreamIntialPosition;

        do
        {
            Stream stream = UsageStream();
            long remaind = _maxChunkSize - stream.Length;
            long _bytesToWrite = (relativeLength < remaind) ? relativeLength : remaind;
            CopyStream(_chunkStream, stream, _bytesToWrite, abortFlag);
            relativeLength -= _bytesToWrite;

        } while (relativeLength > 0);            
        

        _usedMemoryPosition = (_chunks.Count == 0) ? 0 : _chunks[_chunks.Count - 1].Stream().Position;

        _chunkStream.SetLength(0);
        _chunkStreamIntialPosition = 0;
    }

    /// <summary>
    /// Uses the last buffer if it is not yet full, restoring its saved write position; otherwise it
    /// creates a new stream and adds it as a new flagged buffer.
    /// </summary>
    private Stream UsageStream()
    {
        ChunkBuffer buffi = CurrentBuffer();
        if (buffi.Stream() == null)
        {
            Stream stream = NewStream();
            buffi = new ChunkBuffer(stream);
            _chunks.Add(new ChunkBuffer(stream));
            _usedMemoryPosition = 0;
        }
        else
        {
            buffi.Stream().Position = _usedMemoryPosition;
        }
        return buffi.Stream();
    }

    /// <summary>
    /// A full or missing last buffer is reported as a placeholder with a null stream, which callers
    /// test for.
    /// </summary>
    private ChunkBuffer CurrentBuffer()
    {
        if (_chunks.Count == 0 || _chunks[_chunks.Count - 1].Stream().Length == _maxChunkSize)
        {
            return new ChunkBuffer(null);
        }

        return _chunks[_chunks.Count - 1];
    }

    /// <summary>
    /// Rewinds the last partly filled buffer to 0 for reading, or returns the placeholder when
    /// there is none.
    /// </summary>
    private ChunkBuffer ReleaseInternalStreams()
    {
        ChunkBuffer buffi = CurrentBuffer();
        if (buffi.Stream() != null)
        {
            buffi.Stream().Position = 0;
        }
        return buffi;
    }

    #region Flush buffers
            
    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries still to be visited. Emitted full buffers
    /// are disposed and removed, buffers with a cleared flag are removed without disposing, and the
    /// flagged partial buffer is kept.
    /// </summary>
    public void DiscardIncomplete()
    {
        for (int i = _chunks.Count - 1; i >= 0; --i)
        {
            if (_chunks[i].Stream() != null )
            {
                if (_chunks[i].Finalized())
                {
                    if (IsLength(_chunks[i].Stream()))
                    {
                        _chunks[i].Stream().Dispose();
                        _chunks.RemoveAt(i);
                    }
                } else
                {
                    _chunks.RemoveAt(i);
                }
            }                
        }
        _chunkStream.SetLength(0);
        _chunkStreamIntialPosition = 0;
    }

    /// <summary>
    /// Removes every buffer but disposes only those still flagged; both flush methods also empty
    /// the temp stream.
    /// </summary>
    public void ClearBuffers()
    {
        for (int i = _chunks.Count - 1; i >= 0; --i)
        {
            if (_chunks[i].Stream() != null)
            {
                if (_chunks[i].Finalized())
                {
                    _chunks[i].Stream().Dispose();
                }
            }
            _chunks.RemoveAt(i);                
        }
        _chunkStream.SetLength(0);
        _chunkStreamIntialPosition = 0;
    }
    #endregion                                    

    /// <summary>
    /// Returns a new list of the full buffers, each rewound to 0, so TryStart can append the last
    /// buffer without changing _chunks.
    /// </summary>
    private List<ChunkBuffer> GetReadyChunks()
    {
        List<ChunkBuffer> copy = new List<ChunkBuffer>(_chunks.Count);
        foreach (var chunk in _chunks)
        {   
            if (IsLength(chunk.Stream()))
            {
                chunk.Stream().Position = 0;
                copy.Add(chunk);
            }
        }
        return copy;
    }

    /// <summary>
    /// Exact equality suffices because BufferData never writes past _maxChunkSize.
    /// </summary>
    private bool IsLength(Stream stream)
    {
        if (stream.Length == _maxChunkSize)
        {
            return true;
        }
        return false;
    }


    #endregion                 

    #region Dispose

    public void Dispose()
    {
        if (_chunks != null)
        {
            foreach (var chunk in _chunks)
            {
                if (chunk.Stream() != null)
                {
                    chunk.Stream().Dispose();
                }
            }
        }
       
    }

    #endregion                   

}
