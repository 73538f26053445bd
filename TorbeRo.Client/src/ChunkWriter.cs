using System;
using System.IO;
using TorbeRo.Base.Encryption;

/// <summary>
/// Reads the source in segments of a fixed plain size and gives each one compressed and then
/// encrypted (with the settings' derived key, the IV first), as a block container's reader takes
/// them apart again. BytesWrote tells each segment's stored length, for the container's block map.
/// </summary>
public class ChunkWriter : Stream
{
    private readonly Stream source;
    private readonly EncryptionSettings settings;
    private readonly bool compress;
    private readonly byte[] plain;
    private MemoryStream current;
    private int index;
    private long position;
    private bool finished;

    public event EventHandler<SegmentEventArgs> BytesWrote;

    public ChunkWriter(Stream source, EncryptionSettings settings, bool compress, int size)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        this.source = source;
        this.settings = settings;
        this.compress = compress;
        plain = new byte[size];
    }

    /// <summary>
    /// Encodes the next segment; false once the source is exhausted.
    /// </summary>
    private bool NextSegment()
    {
        int count = Base64Helper.ReadFully(source, plain, 0, plain.Length);
        if (count <= 0)
        {
            return false;
        }
        MemoryStream encoded = new MemoryStream();
        EncryptingStream cipher = null;
        Stream output = new NonClosingStream(encoded);
        if (EncryptionSettings.IsEncryptionUsed(settings))
        {
            cipher = new EncryptingStream(output, settings.Algorithm, settings.KeyAdvanced.GetKey(), null, false, true);
            output = cipher;
        }
        ChecksumStream zip = null;
        if (compress)
        {
            zip = new ChecksumStream(output);
            output = zip;
        }
        output.Write(plain, 0, count);
        if (zip != null)
        {
            zip.Finish();
        }
        if (cipher != null)
        {
            cipher.FinishEncryption();
        }
        encoded.Position = 0;
        current = encoded;
        if (BytesWrote != null)
        {
            BytesWrote(this, new SegmentEventArgs(index, encoded.Length));
        }
        index++;
        return true;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        while (!finished)
        {
            if (current != null)
            {
                int n = current.Read(buffer, offset, count);
                if (n > 0)
                {
                    position += n;
                    return n;
                }
                current = null;
            }
            if (!NextSegment())
            {
                finished = true;
            }
        }
        return 0;
    }

    public override bool CanRead { get { return true; } }

    public override bool CanSeek { get { return false; } }

    public override bool CanWrite { get { return false; } }

    public override long Length { get { throw new NotSupportedException(); } }

    public override long Position
    {
        get { return position; }
        set { throw new NotSupportedException(); }
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// One encoded segment: its number and stored length.
/// </summary>
public class SegmentEventArgs : EventArgs
{
    public SegmentEventArgs(int index, long length)
    {
        Index = index;
        Length = length;
    }

    public int Index { get; private set; }

    public long Length { get; private set; }
}
