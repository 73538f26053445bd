/*
 * Builds, writes and parses the header of a data container that may be gzip-compressed and
 * password-encrypted, and opens a reading stream over the content that follows it. The header is a
 * signature record, then a flags word, a zero word and the data length, then an optional
 * compression record and an optional encryption record whose presence the DataCompressed and
 * DataEncrypted flags record. The constructor sets those flags through private setters while
 * filling the records. Read rebuilds an instance from a stream whose signature the caller has
 * already parsed, and OpenContentStream chains decryption and then decompression according to the
 * same flags.
 */
using ICSharpCode.SharpZipLib.GZip;
using System;
using System.IO;
using System.Security.Cryptography;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.IO.Containers;
using Resources2;

public class ContainerHeader2 : IEncryptionSettings, IRetryable, IVersionInfo
{
    public const string Signature = "TordaFenData  ";

    public const int FormatVersion = 1;

    private const ContainerHeaderFlags PASSWORD_BASED_ENCRYPTION = ContainerHeaderFlags.DataCompressed |
                                                                   ContainerHeaderFlags.DataEncrypted;
    private ContainerHeader _signature;
    private ContainerHeaderFlags _header;
    /// <summary>
    /// Filled only by Read; WriteTo writes a literal 0 in this slot whatever it holds.
    /// </summary>
    private uint _zero;
    /// <summary>
    /// Data length as given to the constructor, with a constructor argument of -1 stored as
    /// ulong.MaxValue.
    /// </summary>
    private ulong _encDataLen;
    private FlagRecord _compressionInfo; 
    private EncryptionHeader _encryptionInfo;

    public EncryptionAlgorithm Algorithm
    {
        // Reports None when no encryption record exists; the other encryption getters read the
        // record directly and need it present.
        get
        {
            return _encryptionInfo != null ? _encryptionInfo.Algorithm : EncryptionAlgorithm.None;
        }
        // Keeps the DataEncrypted flag in step with the algorithm: None clears it and any other
        // value sets it.
        private set
        {
            _encryptionInfo.SetAlgorithm(value);
            if (value == EncryptionAlgorithm.None)
                _header &= ~(ContainerHeaderFlags.DataEncrypted);
            else
                _header |= ContainerHeaderFlags.DataEncrypted;
        }
    }

    public CipherMode Mode
    {
        get
        {
            return _encryptionInfo.Mode;
        }
        private set
        {
            _encryptionInfo.SetCipherMode(value);
        }
    }

    public PaddingMode Padding
    {
        get
        {
            return _encryptionInfo.Padding;
        }
        private set
        {
            _encryptionInfo.SetPaddingMode(value);
        }
    }

    public ushort BlockSize
    {
        get
        {
            return _encryptionInfo.BlockSize;
        }
        private set
        {
            _encryptionInfo.SetIterations(value);
        }
    }

    public byte Rounds
    {
        get
        {
            return _encryptionInfo.Rounds;
        }
        private set
        {
            _encryptionInfo.SetVersion(value);
        }
    }

    public int KeySize
    {
        get
        {
            return _encryptionInfo.KeySize;
        }
        private set
        {
            _encryptionInfo.SetIvLength(value);
        }
    }

    public byte [] Salt
    {
        get
        {
            return _encryptionInfo.Salt;
        }
        private set
        {
            _encryptionInfo.SetSalt(value);
        }
    }

    public bool CanRetry
    {
        get
        {
            return _compressionInfo != null && _compressionInfo.CanRetry;
        }
        // Keeps the DataCompressed flag in step with the record; the getter gives false when no
        // compression record exists.
        private set
        {
            _compressionInfo.SetFlag(value);
            if (value)
                _header |= ContainerHeaderFlags.DataCompressed;
            else
                _header &= ~(ContainerHeaderFlags.DataCompressed);
        }
    }

    public string VersionName()
    {
        return StringTable.GetString321();
    }

    public uint VersionNumber()
    {
        return FormatVersion;
    }

    public ContainerHeaderFlags Flags { get { return _header; } }

    public ulong OriginalSize { get { return _encDataLen; } }

    public bool HasCrc
    {
        get { return ((_header & ContainerHeaderFlags.Crc) != 0); }
    }

    public void SetHasCrc(bool value)
    {
        if (value)
            _header |= ContainerHeaderFlags.Crc;
        else
            _header &= ~(ContainerHeaderFlags.Crc);
    }

    private ContainerHeader2()
    {
        // Every instance, including those built by Read, starts with the signature text from
        // StringTable.GetString321 and payload id FormatVersion, the pair Read later demands.
        _signature = new ContainerHeader(StringTable.GetString321(), FormatVersion);
    }

    public ContainerHeader2(EncryptionSettings encSettings, byte[] encodedSaltedHashedKey, bool doCompress, long datalen)
        : this()
    {
        // A newly built header never claims a CRC.
        SetHasCrc(false);
        if (doCompress)
        {
            _compressionInfo = new FlagRecord();
            this.CanRetry = true;
        }

        // -1 is accepted and stored as ulong.MaxValue; datalen 500 is stored as 500, while -2
        // throws ArgumentOutOfRangeException.
        if (datalen < -1)
            throw new ArgumentOutOfRangeException(StringTable.GetString339(), StringTable.GetString340());

        if (datalen == -1)
            _encDataLen = ulong.MaxValue;
        else
            _encDataLen = (ulong)datalen;

        if (EncryptionSettings.IsEncryptionUsed(encSettings))
        {
            _encryptionInfo = new EncryptionHeader();
            Algorithm = encSettings.Algorithm;
            // checked makes a key size above 65535 throw OverflowException instead of wrapping.
            BlockSize = checked((ushort) encSettings.KeySize);

            // Cipher mode and padding are fixed for new headers; only the algorithm, sizes,
            // iteration count and salt come from the arguments.
            Mode = System.Security.Cryptography.CipherMode.CBC;
            Padding = PaddingMode.PKCS7;

            Rounds = 1;
            KeySize = encSettings.KeyAdvanced.GetIterationCount();
            Salt = encodedSaltedHashedKey;
        }
    }

    /// <summary>
    /// Сalculates the container header bytes count .
    /// </summary>
    /// <returns>number of bytes</returns>
    public int HeaderSize()
    {
        // The 16 fixed bytes are the 4-byte flags, 4-byte zero and 8-byte length that WriteTo
        // writes after the signature, and each optional record adds its own GetSize; with
        // compression only, the result is 16 plus the compression record's size.
        int headerSize =checked(16 + (this.CanRetry?this._compressionInfo.GetSize():0) + ((this._header & ContainerHeaderFlags.DataEncrypted) != 0 ? this._encryptionInfo.GetSize() : 0));

        return headerSize;
    }

    public void WriteTo(Stream dest)
    {
        if(dest == null)
            throw new ArgumentNullException(StringTable.GetString319());

        // The signature goes first, straight to dest, ahead of the fixed fields.
        this._signature.WriteHeader(dest);

        using (var writer = new BinaryWriter(new NonClosingStream(dest)))
        {
            writer.Write((uint)_header);
            writer.Write(0);
            writer.Write(_encDataLen);
        }

        // The optional records follow in the order Read expects them: compression, then
        // encryption.
        if ((_header & ContainerHeaderFlags.DataCompressed) != 0)
            this._compressionInfo.WriteTo(dest);

        if ((_header & ContainerHeaderFlags.DataEncrypted) != 0)
            this._encryptionInfo.WriteTo(dest);
    }

    public static ContainerHeader2 Read(Stream stream, ContainerHeader signature)
    {
        if (!BitConverter.IsLittleEndian)
            throw new ApplicationException(StringTable.GetString237());

        if (signature == null)
            throw new ArgumentNullException(StringTable.GetString341());

        if (signature.GetPayloadId() != FormatVersion || signature.GetSignature() != StringTable.GetString321())
            throw new ArgumentException(string.Format(StringTable.GetString342(), signature.GetSignature(), signature.GetPayloadId()));

        var container = new ContainerHeader2();

        using (var reader = new BinaryReader(new NonClosingStream(stream)))
        {
            try
            {
                var flags = reader.ReadUInt32();

                // Only bits inside the value 6 are allowed: flags 4 gives 4|6 == 6 and passes,
                // while flags 1 gives 7 and throws ContainerFormatException.
                if ((flags | 6) != 6)
                    throw new ContainerFormatException(string.Format(StringTable.GetString343(), flags));

                container._header = (ContainerHeaderFlags)flags;
                container._zero = reader.ReadUInt32();
                container._encDataLen = reader.ReadUInt64();

                // The records are read in the order WriteTo writes them, and a missing one leaves
                // its field null.
                if ((container._header & ContainerHeaderFlags.DataCompressed) != 0)
                    container._compressionInfo = FlagRecord.ReadFrom(stream);
                else
                    container._compressionInfo = null;

                if ((container._header & ContainerHeaderFlags.DataEncrypted) != 0)
                    container._encryptionInfo = EncryptionHeader.ReadFrom(stream);
                else
                    container._encryptionInfo = null;
            }
            catch (EndOfStreamException exc)
            {
                // A stream that ends inside the header is reported as a format error rather than a
                // plain end of stream.
                throw new ContainerFormatException(StringTable.GetString344(), exc);
            }
        }

        return container;
    }
    
    public Stream OpenContentStream(Stream sourceStream, string plainTextPassword)
    {
        if (sourceStream == null)
            throw new ArgumentNullException(StringTable.GetString210());
        
        Stream retStream = sourceStream; 

        if ((_header & ContainerHeaderFlags.DataEncrypted) != 0)
        {
            // Only one round is accepted for decryption; any other stored value throws before a
            // key is derived.
            if (Rounds != 1)
                throw new ContainerException2(
                    string.Format(
                        StringTable.GetString345(), this.Rounds));

            // The key comes from the password with the stored BlockSize, Salt and KeySize values
            // as arguments.
            var key = CryptoHelper.DeriveKey(plainTextPassword, (int)BlockSize, Salt, KeySize);

            retStream = new DecryptingStream(retStream, this.Algorithm, key, null);
        }

        // Decompression wraps the decrypting stream, so content is decrypted first and then
        // gunzipped; with neither flag set, sourceStream itself is returned.
        if ((_header & ContainerHeaderFlags.DataCompressed) != 0)
            retStream = new GZipInputStream(retStream);

        return retStream;
    }
}
