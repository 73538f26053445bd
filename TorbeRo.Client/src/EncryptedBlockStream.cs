/*
 * Presents a chosen set of fixed-size blocks of a seekable base stream as one read-only stream,
 * read in the order of the index array. The constructor also builds a container header that groups
 * the indexes into segments of EntriesPerBlock entries. SetSegmentLength fills in each segment's
 * byte count afterwards, and ValidateTotalLength checks those counts against an expected total.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using Resources2;

/// <summary>
/// Reads selected fixed-size blocks of a stream and builds the container header describing them
/// </summary>
public class EncryptedBlockStream : Stream
{
    private int blockSize;
    private Stream baseStream;
    private uint[] blockIndexes;
    private long length;
    private long position;
    private int currentBlock;
    private long blockOffset;
    private ContainerHeader3 header;

    public EncryptedBlockStream(Stream stream, int blockSize, int entriesPerBlock, uint[] blockIndexes, EncryptionSettings settings, bool compressed, bool hasCrc, int trailer)
    {
        if (stream == null)
            throw new ArgumentNullException(StringTable.GetString210());
        if (entriesPerBlock <= 0 || entriesPerBlock > 65535)
            throw new ArgumentOutOfRangeException(StringTable.GetString211(), string.Format(StringTable.GetString212(), entriesPerBlock));
        if (blockSize <= 0)
            throw new ArgumentOutOfRangeException(StringTable.GetString213(), string.Format(StringTable.GetString212(), blockSize));
        if (blockIndexes == null || blockIndexes.Length == 0)
            throw new ArgumentException(StringTable.GetString214(), StringTable.GetString215());

        baseStream = stream;
        // The last array element sets the expected length. For example, with block size 100,
        // indexes {0,2,5} and a 550-byte stream, expectedLength is 600, the gap of 50 is allowed,
        // the last block is 50 bytes, and length is 250. A 480-byte stream leaves a gap of 120,
        // which throws.
        long lastIndex = blockIndexes[blockIndexes.GetUpperBound(0)];
        long expectedLength = checked((lastIndex + 1L) * blockSize);
        if (checked(expectedLength - stream.Length) > blockSize)
            throw new ArgumentException(string.Format(StringTable.GetString216(), lastIndex, stream.Length));

        // the last block may be shorter than the others
        long lastBlockLength = stream.Length >= expectedLength ? blockSize : checked(blockSize - (expectedLength - stream.Length));
        length = checked((blockIndexes.Length - 1L) * blockSize + lastBlockLength);
        this.blockIndexes = blockIndexes;
        this.blockSize = blockSize;
        position = 0L;
        currentBlock = 0;
        blockOffset = 0L;

        header = new ContainerHeader3(settings, compressed);
        header.fileSize = checked((ulong)stream.Length);
        header.Trailer = checked((uint)trailer);
        header.EntriesPerBlock = checked((ushort)entriesPerBlock);
        header.BlockSize = checked((uint)blockSize);
        header.HasCrc = hasCrc;

        // For example, 10 indexes at 4 entries per segment give 3 segments of 4, 4 and 2 entries.
        int blockCount = checked((int)Math.Ceiling((double)blockIndexes.Length / (double)header.EntriesPerBlock));
        header.Blocks = new Block[blockCount];
        for (int i = 0; i < this.blockIndexes.Length; i = checked(i + 1))
            AddEntry(i, this.blockIndexes[i]);
    }

    /// <summary>
    /// Index 9 with 4 entries per segment lands in segment 2, slot 1. The last segment is sized 4 -
    /// (12 - 10) = 2.
    /// </summary>
    private void AddEntry(int index, uint blockNumber)
    {
        int blockNo = checked((int)Math.Floor((double)index / (double)header.EntriesPerBlock));
        int entryNo = checked(index - blockNo * header.EntriesPerBlock);
        if (header.Blocks[blockNo] == null)
        {
            header.Blocks[blockNo] = new Block();
            int count = blockNo < checked(header.Blocks.Length - 1)
                ? header.EntriesPerBlock
                : checked(header.EntriesPerBlock - (header.Blocks.Length * header.EntriesPerBlock - blockIndexes.Length));
            header.Blocks[blockNo].Entries = new uint[count];
        }
        header.Blocks[blockNo].Entries[entryNo] = blockNumber;
    }

    /// <summary>
    /// Stores the value in the segment's Offset field. On failure, for example an index past the
    /// segment count, it logs sizes and positions and then rethrows.
    /// </summary>
    public void SetSegmentLength(int index, uint value)
    {
        try
        {
            header.Blocks[index].Offset = value;
        }
        catch (Exception)
        {
            Logger.Error((object)StringTable.GetString217());
            Logger.Error(StringTable.GetString218(), blockIndexes.Length, header.EntriesPerBlock, index);
            Logger.Error(StringTable.GetString219(), Position, Length);
            Logger.Error(StringTable.GetString220(), baseStream.Position, baseStream.Length);
            if (blockIndexes.Length > 0)
                Logger.Error(StringTable.GetString221(), blockIndexes[checked(blockIndexes.Length - 1)]);
            if (blockIndexes.Length > 1)
                Logger.Error(StringTable.GetString222(), blockIndexes[checked(blockIndexes.Length - 2)]);
            throw;
        }
    }

    public override bool CanRead
    {
        get { return baseStream.CanRead; }
    }

    public override bool CanSeek
    {
        get { return baseStream.CanSeek; }
    }

    public override bool CanWrite
    {
        get { return baseStream.CanWrite; }
    }

    public override void Flush()
    {
        baseStream.Flush();
    }

    public override long Length
    {
        get { return length; }
    }

    public override long Position
    {
        get { return position; }
        // The stream only moves forward through Read; Position assignment, Seek, SetLength and
        // Write all throw NotSupportedException.
        set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Each step seeks the base stream to the selected block plus blockOffset, so the base stream
    /// must support setting Position. With block size 100, index 5 and blockOffset 30, it seeks to
    /// 530 with 70 bytes available. Reading them all moves to the next index at offset 0; a smaller
    /// request only advances blockOffset.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        int totalRead = 0;
        // The number of bytes to read is count; offset only says where in the buffer to write.
        int remaining = count;
        int writePos = offset;
        for (int blocks = checked((int)Math.Ceiling(Convert.ToDouble(remaining) / blockSize)), i = currentBlock;
             i < checked(currentBlock + blocks) && i < blockIndexes.Length;
             i = checked(i + 1))
        {
            int read = 0;
            baseStream.Position = checked((long)blockIndexes[i] * blockSize + blockOffset);
            int available = checked((int)(blockSize - blockOffset));
            if (remaining >= available)
            {
                read = Base64Helper.ReadFully(baseStream, buffer, writePos, available);
                blockOffset = 0L;
                currentBlock = checked(currentBlock + 1);
            }
            else
            {
                read = Base64Helper.ReadFully(baseStream, buffer, writePos, remaining);
                blockOffset = checked(blockOffset + read);
            }
            totalRead = checked(totalRead + read);
            writePos = checked(writePos + read);
            remaining = checked(remaining - read);
        }
        // Past the last index nothing is read, so a read at the end returns 0.
        position = checked(position + totalRead);
        return totalRead;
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

    public Stream GetInnerStream()
    {
        return header.OpenStream();
    }

    /// <summary>
    /// A zero Offset means SetSegmentLength never filled that segment. Otherwise the Offset values
    /// must sum to the expected total, matching how the block reader adds them up as byte counts.
    /// </summary>
    public bool ValidateTotalLength(long expected)
    {
        if (header.Blocks.Any(block => block.Offset == 0u))
        {
            Logger.Error(StringTable.GetString223(), new object[0]);
            return false;
        }
        if (header.Blocks.Sum(block => (long)block.Offset) != expected)
        {
            Logger.Error(StringTable.GetString224(), expected, header.Blocks.Sum(block => (long)block.Offset));
            return false;
        }
        return true;
    }
} // end of EncryptedBlockStream
