/*
 * Rebuilds a restored file from numbered chunk files and works out which byte ranges of a file are
 * still missing. FillGaps first rejects completed ranges that fail the record-alignment test or
 * that EnsureNoOverlap flags. It then walks those ranges in sorted order to collect the gaps and
 * cuts each gap with SplitRange. Instance use is ordered: chunks are registered through AddChunk
 * under their owner numbers, and Assemble requires those keys to run 1..n. It then writes the
 * restored file either from the chunk files directly or through a ChunkSequenceStream with
 * decryption and GZip decompression.
 */
using ICSharpCode.SharpZipLib.GZip;
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Properties;

#endregion

public class ChunkAssembler
{
    #region Variables

    private SortedList<int, UploadStatus> chunks;
    private StorageFolder _destinationSG;
    private IOFile _context;
    private CancelToken _anyStream;
    private string _backupsetPassword;

    #endregion

    #region Constructor

    public ChunkAssembler(IOFile context, LocalFolder destinationSG, string backupsetPassword, CancelToken anyStream)
    {
        chunks = new SortedList<int, UploadStatus>();
        _destinationSG = destinationSG;
        _context = context;
        _backupsetPassword = backupsetPassword;
        _anyStream = anyStream;
    }

    #endregion

    #region Private Statics

    //return true - block has correct size
    //return false - block must be divided into correct recordSized blocks
    public static bool IsChunkAligned(ChunkRange rra, long recordSize, long totalBytes)
    {
        //alignmend by recordSize
        if (rra.A()%recordSize != 0) return false;

        //correct block. last record. can contains any size
        if (rra.a() + 1 == totalBytes && recordSize > rra.b()) return true; 

        //alignmend by recordSize
        if (rra.b()%recordSize != 0) return false;

        // Reached only when A() and b() are both multiples of recordSize. With recordSize 4 and
        // totalBytes 10, a range with A() 8, a() 9 and b() 2 returns true earlier at the
        // last-record test. A recordSize of 0 makes the first modulo throw DivideByZeroException.
        return true;
    }

    /// <summary>
    /// Throws InvalidOperationException at the first range that fails IsChunkAligned, with that
    /// range's text appended to the message; an empty list passes.
    /// </summary>
    internal static void ValidateChunkAlignment(List<ChunkRange> rraList, long recordSize, long totalBytes)
    {
        foreach (ChunkRange rra in rraList)
        {
            if (!IsChunkAligned(rra, recordSize, totalBytes))
            {
                throw new InvalidOperationException(Resources2.StringTable.GetString47() + rra);
            }
        }
    }


    /// <summary>
    /// Tests each pair once: the head of a working copy is checked with A() against every later
    /// entry and then dropped, so n ranges cost n(n-1)/2 calls and the caller's list is left as it
    /// was.
    /// </summary>
    internal static void EnsureNoOverlap(List<ChunkRange> done)
    {
        List<ChunkRange> toCheck = new List<ChunkRange>(done);

        while (toCheck.Count > 1)
        {
            for (int i = 1; i < toCheck.Count; ++i)
            {
                if (toCheck[0].A(toCheck[i]))
                {
                    StringBuilder sb = new StringBuilder(Resources2.StringTable.GetString48());
                    foreach (ChunkRange rra in done)
                    {
                        sb.Append(rra).Append(Resources2.StringTable.GetString49());
                    }
                    
                    Logger.b(sb.ToString());
                    throw new Exception(Resources2.StringTable.GetString50());
                }
            }

            toCheck.RemoveAt(0);
        }
    }

    /// <summary>
    /// The quotient, plus one for any remainder, is the piece count, and the average piece size is
    /// rounded up to a multiple of maxBlockSize. Pieces then run from A() until start passes a(),
    /// the last one cut to end at A()+b(). Example: b() 10 and maxBlockSize 4 give 3 pieces
    /// averaging 3.33, rounded to 4, so the sizes are 4, 4 and 2.
    /// </summary>
    internal static List<ChunkRange> SplitRange(ChunkRange rra, long maxBlockSize)
    {
        long wholeBlockLength = rra.b();
        long nOfBlocks = wholeBlockLength%maxBlockSize;
        long justBlockSize = wholeBlockLength/maxBlockSize;
        if (nOfBlocks != 0) justBlockSize += 1;
        double dblSize = wholeBlockLength/(double) justBlockSize;
        if (maxBlockSize != 0)
        {
            dblSize = Math.Ceiling(dblSize/maxBlockSize)*maxBlockSize;
        }
        else
        {
            dblSize = Math.Ceiling(dblSize);
        }

        long realSize = (long) dblSize;

        long start = rra.A();

        List<ChunkRange> answer = new List<ChunkRange>();

        while (start <= rra.a())
        {
            long blockSize = Math.Min(realSize, rra.A() + wholeBlockLength - start);
            answer.Add(ChunkRange.A(start, blockSize));
            start += blockSize;
        }

        return answer;
    }

    /// <summary>
    /// Example: fullLength 10, recordSize 2 and one done range with A() 4 and b() 2 give 4-byte
    /// gaps at 0 and 6, each split into 2-byte pieces. No done ranges yield one gap over the whole
    /// length; fullLength 0 yields an empty list.
    /// </summary>
    public static List<ChunkRange> FillGaps(long fullLength, List<ChunkRange> realDone, long recordSize)
    {
        ValidateChunkAlignment(realDone, recordSize, fullLength);
        EnsureNoOverlap(realDone);

        List<ChunkRange> done = new List<ChunkRange>(realDone);
        done.Sort(ChunkRange.a);

        long position = 0;
        List<ChunkRange> gapsRangeList = new List<ChunkRange>();
        while (position<fullLength)
        {
            if (done.Count>0)
            {
                long byteCount = done[0].b();
                if (position<done[0].A())
                {
                    gapsRangeList.Add(ChunkRange.A(position, (done[0].A() - position)));
                }
                position = done[0].A()+byteCount;
                done.RemoveAt(0);
            }
            else
            {
                gapsRangeList.Add(ChunkRange.A(position, (fullLength-position)));
                break;
            }
        }


        List<ChunkRange> rangeList = new List<ChunkRange>();
        foreach (ChunkRange rra in gapsRangeList)
        {
            rangeList.AddRange(SplitRange(rra, recordSize));
        }
        return rangeList;
    }

    #endregion

    
    /// <summary>
    /// The lock lets chunks be added from several threads; SortedList.Add throws ArgumentException
    /// when two chunks share an owner number. The other methods read the list without locking.
    /// </summary>
    public void AddChunk(UploadStatus chunk)
    {
        lock (chunks)
        {
            chunks.Add(chunk.GetUploadInfo().GetOwner(), chunk);                
        }
    }


    public void CommitChunks()
    {
        // chunks[i] looks up by key, not by index, so keys 1..Count must all exist or
        // KeyNotFoundException is thrown. The as cast passes null when the token is not a
        // ResumableRangeTracker.
        for (int i = 1; i <= chunks.Count; ++i)
        {
            IOFile destinationContext = _destinationSG.GetFile(chunks[i].ToText());
            destinationContext.RemoveWith(_anyStream as ResumableRangeTracker);
        }
    }


    public void Assemble()
    {
        for (int i = 1; i <= chunks.Count; ++i)
        {
            if (chunks[i].GetUploadInfo().GetOwner()!=i) throw new InvalidOperationException(Resources2.StringTable.GetString51());
        }

        LocalFile restoredContext = (LocalFile)_destinationSG.GetFile(_context.Path);

        LocalFileStream restoredFs=null;
        try
        {
            // Neither compressed nor encrypted: the first chunk file's path and the restored path
            // go to FileOperations.B. Each later chunk is then handed in key order to
            // Base64Helper.A, together with a stream opened on the restored file in Append mode.
            bool needEncOrComp = _context.IsCompressed() || _context.IsEncrypted();
            if (!needEncOrComp)
            {
                FileOperations.b(restoredContext.FullPath);
                FileOperations.B(ChunkPathBuilder.a(_destinationSG.FullPath, chunks[1].ToText()), restoredContext.FullPath);

                restoredFs = new LocalFileStream(restoredContext.FullPath, FileMode.Append, FileAccess.Write);

                for (int i = 2; i <= chunks.Count; ++i)
                {
                    string chunkFilePath = ChunkPathBuilder.a(_destinationSG.FullPath, chunks[i].ToText());
                    using(LocalFileStream chunkFs = new LocalFileStream(chunkFilePath, FileMode.Open))
                    {
                        restoredFs.SetLength(restoredFs.Length + chunkFs.Length);
                        Base64Helper.A(chunkFs, restoredFs, _anyStream, false);
                    }
                    FileOperations.b(chunkFilePath);
                }

            } else
            {

                // The chunk files are read in key order as one stream. Each wrapper below reads
                // from the one before it, so decryption sits under GZip decompression and the
                // decompressor receives decrypted bytes.
                Stream chunkStream = new ChunkSequenceStream(chunks, _destinationSG.FullPath, _context.GetBaseSize());
                Stream stream = chunkStream;
                try
                {
                    stream = _context.WrapStream(stream);
                    IContextProvider _fs = _context as IContextProvider;
                    if (_fs != null)
                    {
                        if (_context.IsEncrypted())
                        {
                            EncryptionParameters encryptionSettings = _fs.Context();
                            // The key is derived from the backup-set password at the stored key
                            // size and paired with the stored IV.
                            byte[] genPass = CryptoHelper.DeriveKey(_backupsetPassword, encryptionSettings.GetKeySize());
                            stream = new DecryptingStream(stream, encryptionSettings.GetAlgorithm(), genPass, encryptionSettings.GetIv());
                        }
                        if (_context.IsCompressed())
                        {
                            stream = new GZipInputStream(stream);
                        }
                    }
                    else if(_context.IsEncrypted())
                    {
                        ContainerStream container;
                        stream = ContainerStream.OpenDecrypted(stream, out container);
                    }
                    else if(_context.IsCompressed())
                    {
                        stream = new GZipInputStream(stream);
                    }

                    restoredFs = new LocalFileStream(restoredContext.FullPath, FileMode.Append, FileAccess.Write);

                    Base64Helper.A(stream, restoredFs, _anyStream, false);
                } finally
                {
                    if (chunkStream!=null) chunkStream.Dispose();
                }
            }

            // 1601-01-01 UTC is the Windows file-time epoch. A last-write time before it, in local
            // time, is replaced by the current time. A time rejected with
            // ArgumentOutOfRangeException is logged and also replaced by now.
            DateTime zero = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            if (_context.GetLastWriteTime() < zero.ToLocalTime())
            {
                FileOperations.A(restoredContext.Key, restoredFs.d(), DateTime.Now);
            }
            else
            {
                try
                {
                    FileOperations.A(restoredContext.Key, restoredFs.d(), _context.GetLastWriteTime());
                } catch(ArgumentOutOfRangeException)
                {
                    string fileName = restoredContext.Key;
                    Logger.B(Resources2.StringTable.GetString52(), _context.GetLastWriteTime(), fileName);
                    FileOperations.A(fileName, restoredFs.d(), DateTime.Now);
                }
            }
        } finally
        {
            if (restoredFs!=null) restoredFs.Close();
        }
    }
}
