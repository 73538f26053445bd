using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// A write-through stream that computes the MD5 of everything written on to the inner stream;
/// Finish (or CompleteFileOperation) ends the hash and flushes the inner stream.
/// </summary>
public class ChecksumStream : StreamWrapper
{
    private readonly MD5 hash = MD5.Create();
    private byte[] checksum;

    public ChecksumStream(Stream inner)
        : base(inner)
    {
    }

    public override bool CanRead
    {
        get { return false; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (checksum != null)
        {
            throw new InvalidOperationException();
        }
        hash.TransformBlock(buffer, offset, count, null, 0);
        InnerStream.Write(buffer, offset, count);
    }

    public void Finish()
    {
        if (checksum == null)
        {
            hash.TransformFinalBlock(new byte[0], 0, 0);
            checksum = hash.Hash;
        }
        InnerStream.Flush();
    }

    public void CompleteFileOperation()
    {
        Finish();
    }

    /// <summary>
    /// The MD5 of the data written; null before Finish.
    /// </summary>
    public byte[] GetChecksum()
    {
        return checksum;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            hash.Dispose();
        }
        base.Dispose(disposing);
    }
}
