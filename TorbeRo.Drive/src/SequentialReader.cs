/*
 * Serves reads of one drive file by offset, keeping a single open range stream and reusing it
 * while requests run sequentially. WriteChunk fills the caller's buffer from that stream. A
 * request at the current position reads straight on, a short forward gap is skipped by reading and
 * discarding bytes, and any other request reopens the stream at the requested offset. Any failure
 * closes and drops the stream, so the next call opens a fresh one.
 */
using System;
using System.IO;
using App.Text;

class SequentialReader : IChunkWriter, IDisposable {

    /// <summary>
    /// The largest forward gap bridged by discarding bytes; it is also the scratch buffer size, so
    /// each skip read fits in that buffer.
    /// </summary>
    const int BufferSize = 16384;

    string _path;

    /// <summary>
    /// sharehandle stream info
    /// </summary>
    IDataSource _share;
    IDataHandle _item;
    Stream _rangestream;
    /// <summary>
    /// Position of the next byte the open stream will deliver, advanced by every read and skip.
    /// </summary>
    long _offset;

    /// <summary>
    /// sequential read stream from drive
    /// </summary>
    public SequentialReader(IDataSource share, string path) {
        if (share == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString89());
        }

        if (path == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString90());
        }

        _path = path;
        _share = share;
        // The file must exist and support range reads; either failure throws here, before any
        // stream is opened.
        _item = _share.GetFile(_path, true);
        if (_item == null) {
            throw new ApplicationException(String.Format(Resources.StringTable.GetString91(), path));
        }
        if (!(_item is IRangeReader)) {
            throw new NotSupportedException(Resources.StringTable.GetString92());
        }
    }

    /// <summary>
    /// Despite the name, this reads up to count bytes from the file at offset into buffer and
    /// returns how many were read. A count of zero returns 0 without opening or moving the stream.
    /// </summary>
    public int WriteChunk(byte[] buffer, int count, long offset) {
        int read = 0;
        if (count == 0) {
            return 0;
        }

        try {

            if (_rangestream == null) {
                _rangestream = Open(offset, -1);
                _offset = offset;
            }
            else if (offset != _offset) {
                // randomread
                var buff = new byte[BufferSize];
                // Example: at position 1000, a request for 5000 skips 4000 bytes, while a request
                // for 30000 (a gap of 29000) or for 500 (backward) reopens the stream instead.
                if (offset > _offset && ((offset - _offset) <= BufferSize)) {

                    // just read rest 
                    try {
                        var totalSkipped = (int) (offset - _offset);
                        var toSkip = totalSkipped;
                        int readJustNow;

                        do {
                            readJustNow = _rangestream.Read(buff, 0, toSkip);
                            _offset += readJustNow;
                            toSkip -= readJustNow;

                        } while (toSkip > 0 && readJustNow != 0);

                        Logger.Trace(Resources.StringTable.GetString106(), (totalSkipped - toSkip));

                        // The stream ended before reaching the offset; the throw is caught just
                        // below and turned into a reopen.
                        if (toSkip != 0) {
                            // if we reached eof of stream but still have something to read
                            throw new ApplicationException(String.Format(Resources.StringTable.GetString100(), _path));
                        }
                    }
                    catch (Exception exx) {
                        Logger.Trace(String.Format(Resources.StringTable.GetString107(), exx));

                        Reopen(offset, -1);
                    }
                }
                else {
                    Reopen(offset, -1);
                }
            }
            else {
                // normal sequential
                try {
                    read = CollectionHelper.ReadStream(_rangestream, buffer, 0, count);
                    _offset += read;
                    return read;
                }
                catch (Exception ex) {
                    // A failed read is retried once on a fresh stream at the same offset, by the
                    // common read below.
                    Logger.Trace(Resources.StringTable.GetString108(), ex);
                    Reopen(offset, -1);
                }
            }

            // common for new stream and chaned ranges

            if (_rangestream == null) {
                // This point is reached after opening, skipping or reopening, and each of those
                // leaves the stream positioned at offset.
                throw new ApplicationException(String.Format(Resources.StringTable.GetString109(), _path));
            }

            read = CollectionHelper.ReadStream(_rangestream, buffer, 0, count);
            _offset += read;
            return read;
        }
        catch {
            // something unpredictable and bad
            if (_rangestream != null) {
                // Dropping the stream forces the next call to open a new one at its own offset.
                _rangestream.Close();
                _rangestream = null;
            }

            throw;
        }
    }

    /// <summary>
    /// Needs to open range stream continiously
    /// </summary>
    Stream Open(long offset, long length) {
        return ((IRangeReader) _item).OpenReadStreamLocking(offset, length, null);
    }

    /// <summary>
    /// Closes the current stream before opening the replacement, and resets the position to offset;
    /// -1 is passed as the length and is logged as a fixed string.
    /// </summary>
    void Reopen(long offset, long length) {
        _rangestream.Close();
        Logger.Trace(Resources.StringTable.GetString104(), offset, length == -1L ? Resources.StringTable.GetString110() : length.ToString());

        _rangestream = Open(offset, length);
        _offset = offset;
    }

    /// <summary>
    /// Closes the stream if one is open.
    /// </summary>
    public void Dispose() {
        if (_rangestream != null) {
            _rangestream.Close();
        }
    }
}
