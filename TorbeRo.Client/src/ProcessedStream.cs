/*
 * Wraps a metadata-carrying stream and uses its metadata and transfer mode to decide whether the
 * content is encrypted, compressed or both, then replaces innerStream with decrypting and gunzip
 * layers as needed. EncodingHeader supplies that decision: parsed from a header value in Secondary
 * mode, built from the compression key in Primary or Secondary mode, or plain otherwise. Length
 * then reports either the encoded or the original size.
 */
using ICSharpCode.SharpZipLib.GZip;
using System;
using System.IO;

public class ProcessedStream : MetadataStream
{
    private TransferMode transferMode;

    public bool IsCompressed
    {
        get;
        private set;
    }

    public bool IsEncrypted
    {
        get;
        private set;
    }

    public long StoredLength
    {
        get;
        private set;
    }

    public long OriginalLength
    {
        get;
        private set;
    }

    public ProcessedStream(Stream stream, CaseInsensitiveDictionary metadata, IHeaderCollection attributeHeader, TransferMode mode,
        string password = null)
        : base(stream, metadata)
    {
        if (attributeHeader == null)
            throw new ArgumentNullException("attributeHeader");

        transferMode = mode;

        // A missing key gives -1, and a non-numeric value makes Convert.ToInt64 throw.
        StoredLength = Metadata.ContainsKey(attributeHeader.ContentType()) ?
            Convert.ToInt64(Metadata[attributeHeader.ContentType()]) : -1L;

        // retrieve metadata
        string header = null;
        // The ETag() key takes priority over LastModified(), and LastModified() is consulted only
        // when it returns a key.
        if (Metadata.ContainsKey(attributeHeader.ETag()))
        {
            header = attributeHeader.ETag();
        }
        else if (attributeHeader.LastModified() != null)
        {
            if (Metadata.ContainsKey(attributeHeader.LastModified()))
            {
                header = attributeHeader.LastModified();
            }
        }

        EncodingHeader em;
        if ((header != null) && Metadata.ContainsKey(header) && (mode == TransferMode.Secondary))
        {
            em = EncodingHeader.Parse(Metadata[header]);
        }
        else if (Metadata.ContainsKey(HeaderKeys.Compression) && (mode == TransferMode.Secondary || mode == TransferMode.Primary))
        {
            em = EncodingHeader.Build(Metadata[HeaderKeys.Compression], StoredLength, base.StoredLength);
        }
        else
        {
            em = EncodingHeader.CreatePlain(base.StoredLength);
        }

        IsCompressed = em.IsCompressed;
        IsEncrypted = em.IsEncrypted;

        // Decryption wraps the raw stream first and decompression wraps that, so each read is
        // decrypted before it is gunzipped.
        Stream current = innerStream;
        if (IsEncrypted)
        {
            // An encoding header without a salt was written with the fixed-salt key.
            byte[] key = em.Encryption.Salt == null
                ? CryptoHelper.DeriveKey(password, em.Encryption.KeySize)
                : CryptoHelper.DeriveKey(password, em.Encryption.KeySize, em.Encryption.Salt, 1000);
            current = new DecryptingStream(current, em.Encryption.Algorithm, key, em.Encryption.IV);
        }
        if (IsCompressed)
        {
            current = new GZipInputStream(current);
        }
        innerStream = current;

        // base.StoredLength is MetadataStream's own value, hidden here by this class's
        // StoredLength. It becomes OriginalLength, and StoredLength is replaced by the header's
        // value only for encoded content.
        OriginalLength = base.StoredLength;
        if (IsCompressed || IsEncrypted)
            StoredLength = em.StoredLength;
    }

    public override long Length
    {
        get
        {
            // Encoded content reports StoredLength unless transferMode holds the enum's default
            // value.
            if ((IsCompressed || IsEncrypted) && transferMode != default(TransferMode))
                return StoredLength;

            return OriginalLength;
        }
    }
}
