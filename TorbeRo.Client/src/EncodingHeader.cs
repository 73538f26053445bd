/*
 * Describes how stored bytes were encoded: optional encryption parameters, a compression
 * algorithm, and the stored and original lengths. Instances come only from the three factories:
 * CreatePlain for unencoded data, Parse for a ';'-separated header string, and Build for a bare
 * compression value. ProcessedStream uses the result to decide which decoding streams to layer.
 */
using System;

using TorbeRo.Base.Encryption;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client.Properties;
using Resources2;

internal class EncodingHeader
{
    public EncryptionParams Encryption
    {
        get;
        private set;
    }

    public CompressionAlgorithm Compression
    {
        get;
        private set;
    }

    public long OriginalLength
    {
        get;
        private set;
    }

    public long StoredLength
    {
        get;
        private set;
    }

    /// <summary>
    /// A missing parameter set and an explicit None algorithm both count as unencrypted.
    /// </summary>
    public bool IsEncrypted
    {
        get { return Encryption != null && Encryption.Algorithm != EncryptionAlgorithm.None; }
    }

    public bool IsCompressed
    {
        get { return Compression != CompressionAlgorithm.None; }
    }

    private EncodingHeader()
    {
    }

    /// <summary>
    /// Both lengths equal the given length, and no encryption is set.
    /// </summary>
    public static EncodingHeader CreatePlain(long length)
    {
        EncodingHeader header = new EncodingHeader();
        header.Encryption = null;
        header.Compression = CompressionAlgorithm.None;
        header.StoredLength = length;
        header.OriginalLength = length;
        return header;
    }

    /// <summary>
    /// Expects eight ';'-separated fields: version, stored length, algorithm, key size, IV, salt
    /// (the hash slot of ChunkManifest.CreateHeaderString), compression and original length. An
    /// empty algorithm field means no encryption, and an empty compression field means no
    /// compression. Any other version throws NotSupportedException.
    /// </summary>
    public static EncodingHeader Parse(string value)
    {
        EncodingHeader header = new EncodingHeader();

        // StringSplitOptions.None keeps empty fields, so positions stay fixed and an empty field
        // can mark an absent value.
        string[] parts = value.Split(new char[] { ';' }, StringSplitOptions.None);
        // The message embeds the whole header text and is reused by every parse failure below.
        string message = string.Format(Resources.strErrFailedToParseEncryptionHeader_0, value);

        if (parts.Length < 1)
            throw new ArgumentException(message);

        string version = parts[0];
        // Only the single version string from the table is accepted, and the field count check
        // applies to that version.
        if (version == StringTable.GetString1())
        {
            if (parts.Length != 8)
                throw new ArgumentException(message);

            try
            {
                header.StoredLength = long.Parse(parts[1]);
            }
            catch (Exception e)
            {
                throw new ArgumentException(message, e);
            }

            // Enum.Parse ignores case here. Any failure in the algorithm, key size, salt or IV is
            // rethrown as ArgumentException, with the original exception kept as the inner one.
            if (!string.IsNullOrEmpty(parts[2]))
            {
                try
                {
                    EncryptionAlgorithm algorithm = (EncryptionAlgorithm)Enum.Parse(typeof(EncryptionAlgorithm), parts[2], true);
                    int keySize = int.Parse(parts[3]);

                    byte[] salt = null;
                    if (!string.IsNullOrEmpty(parts[5]))
                        salt = Base64Helper.FromBase64(parts[5]);

                    byte[] iv = null;
                    if (!string.IsNullOrEmpty(parts[4]))
                        iv = Base64Helper.FromBase64(parts[4]);

                    header.Encryption = new EncryptionParams(algorithm, keySize, salt, iv);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(message, e);
                }
            }

            // With an empty compression field, Compression is not set and OriginalLength stays 0.
            if (!string.IsNullOrEmpty(parts[6]))
            {
                try
                {
                    header.Compression = (CompressionAlgorithm)Enum.Parse(typeof(CompressionAlgorithm), parts[6], true);
                    header.OriginalLength = long.Parse(parts[7]);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(message, e);
                }
            }
        }
        else
        {
            throw new NotSupportedException(message + StringTable.GetString2());
        }

        return header;
    }

    /// <summary>
    /// Only the one table value that maps to GZip keeps the given storedLength. Any other or empty
    /// value is treated as uncompressed, both lengths become originalLength, and storedLength is
    /// ignored.
    /// </summary>
    public static EncodingHeader Build(string compression, long storedLength, long originalLength)
    {
        EncodingHeader header = new EncodingHeader();
        header.Encryption = null;

        if (string.IsNullOrEmpty(compression) || compression != StringTable.GetString3())
        {
            header.Compression = CompressionAlgorithm.None;
            header.StoredLength = originalLength;
            header.OriginalLength = originalLength;
        }
        else
        {
            header.Compression = CompressionAlgorithm.GZip;
            header.StoredLength = storedLength;
            header.OriginalLength = originalLength;
        }

        return header;
    }
}
