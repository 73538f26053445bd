using System;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// The compressing write stream of an upload: everything written is gzip-compressed on to the
/// inner stream (the format the readers' GZip streams and the "compressed" headers expect), and
/// the MD5 of the plain data is kept. Finish (or CompleteFileOperation) writes the gzip trailer,
/// ends the hash and flushes the inner stream, which stays open.
/// </summary>
public class ChecksumStream : StreamWrapper
{
    private readonly MD5 hash = MD5.Create();
    private readonly GZipOutputStream zip;
    private byte[] checksum;

    public ChecksumStream(Stream inner)
        : base(inner)
    {
        zip = new GZipOutputStream(inner);
        zip.IsStreamOwner = false;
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
        zip.Write(buffer, offset, count);
    }

    public void Finish()
    {
        if (checksum == null)
        {
            zip.Finish();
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
    /// The MD5 of the plain data written; null before Finish.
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
