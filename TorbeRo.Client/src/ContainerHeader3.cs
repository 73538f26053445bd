/*
 * Describes a container's binary header: a 52-byte little-endian fixed part, an optional
 * compression byte, optional encryption parameters, and a block table in which each block is a
 * 32-bit offset followed by up to EntriesPerBlock 32-bit entries. The constructor fills the
 * encryption fields from EncryptionSettings and sets the compression flag. Read parses a stream in
 * the same field order Serialize writes, checking signature, version, cipher settings and, when
 * flagged, the CRC. TotalLength and HeaderSize are computed once from Blocks and then cached,
 * while Read sets both directly from the stored values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using TorbeRo.Base.Encryption;
using TorbeRo.Client.IO.Containers;
using Resources2;

public class ContainerHeader3
{
    /// <summary>
    /// The only format version Read parses and HeaderLength can size.
    /// </summary>
    const UInt32 _ContainerVersion = 0x01;
    /// <summary>
    /// The only hash version the KeyFormat setter accepts.
    /// </summary>
    const byte _HashVersionHmacSha512 = 0x01;
    /// <summary>
    /// 16 signature + 4 version + 4 flags + 4 header size + 4 CRC + 8 file size + 2 chunk size + 2
    /// entries per block + 4 total length + 4 trailer bytes = 52.
    /// </summary>
    const Int64 _HeaderFixedLength = 52;

    /// <summary>
    /// Sixteen characters, as the fixed header layout and Read expect.
    /// </summary>
    const string _Signature = "TordaFenDiff    ";

    /// <summary>
    /// Never assigned in this class, so it holds 0; Serialize writes it in the CRC slot when no CRC
    /// is computed.
    /// </summary>
    static UInt32 _Reserved;

    public readonly String Signature;

    UInt32 _Version;

    public ContainerHeaderFlags Flags;

    /// <summary>
    /// Cached header size; the flag below marks it valid so HeaderSize returns it without
    /// recomputing.
    /// </summary>
    UInt32 _HeaderTotalLength;
    bool _HeaderTotalLengthCalculated;

    UInt32 _Crc;
    public UInt64 fileSize;

    /// <summary>
    /// Block size counted in 512-byte units, as BlockSize stores it.
    /// </summary>
    UInt16 _ChunkSizeIn512;
    UInt16 _EntriesPerBlock;
    /// <summary>
    /// Entry count across all blocks, cached the same way as the header size.
    /// </summary>
    UInt32 _TotalLength;
    bool _TotalLengthCalculated;
    UInt32 _Trailer;

    /// <summary>
    /// 0 or 1 when set by this class; IsCompressed rejects any other value that Read brings in.
    /// </summary>
    byte _DataCompressed;

    byte _EncryptionAlgorithm;
    byte _EncryptionMode;
    byte _PaddingMode;
    byte _HashVersion;
    int _HashIterations;
    byte[] _Salt;

    /// <summary>
    /// Set this before the first read of TotalLength or HeaderSize: both are cached on first use,
    /// and later changes to Blocks are not reflected.
    /// </summary>
    public Block[] Blocks;

    UInt16 _EncryptionKeySize;

    public UInt32 Crc
    {
        get { return _Crc; }
    }

    public UInt16 EntriesPerBlock
    {
        get { return _EntriesPerBlock; }
        set { _EntriesPerBlock = value; }
    }

    public UInt32 Trailer
    {
        get { return _Trailer; }
        set { _Trailer = value; }
    }

    public UInt32 TotalLength
    {
        get
        {
            if (!_TotalLengthCalculated)
            {
                // Every block except the last counts as holding EntriesPerBlock entries: 100 per
                // block and three blocks ending with 20 entries give 2 * 100 + 20 = 220.
                if (Blocks == null || Blocks.Length == 0)
                    _TotalLength = 0;
                else
                    _TotalLength = checked((UInt32)((Blocks.Length - 1) * (long)EntriesPerBlock
                                                    + Blocks[Blocks.Length - 1].Entries.Length));
                _TotalLengthCalculated = true;
            }
            return _TotalLength;
        }
    }

    public UInt32 BlockSize
    {
        // Stored as a count of 512-byte units, so 65536 bytes is kept as 128.
        get { return checked(_ChunkSizeIn512 * 512u); }
        set
        {
            // Sizes that are not a multiple of 512, or above 65535 * 512 (too many units for 16
            // bits), are rejected.
            if ((value % 512) != 0)
                throw new ArgumentException("Chunk size must be multiple of 512 bytes", "size");
            if (value > UInt16.MaxValue * 512u)
                throw new ArgumentOutOfRangeException("size");
            _ChunkSizeIn512 = checked((UInt16)(value / 512));
        }
    }

    public UInt16 KeySize
    {
        get { return _EncryptionKeySize; }
        private set { _EncryptionKeySize = value; }
    }

    public UInt32 Version
    {
        get { return _Version; }
    }

    public EncryptionAlgorithm Algorithm
    {
        get { return (EncryptionAlgorithm)_EncryptionAlgorithm; }
    }

    public UInt32 HeaderSize
    {
        get
        {
            if (!_HeaderTotalLengthCalculated)
            {
                // Starts from the fixed and optional fields, then adds the block table.
                _HeaderTotalLength = checked((UInt32)HeaderLength);
                if (TotalLength > 0)
                {
                    // Each full block takes 4 bytes of offset plus 4 per entry; the last block is
                    // sized by its own entries. With 100 per block and three blocks ending with 20
                    // entries: 2 * 101 * 4 = 808, plus 21 * 4 = 84, plus the fixed part.
                    UInt32 data1 = checked((UInt32)((Blocks.Length - 1) * (1 + EntriesPerBlock) * 4));
                    UInt32 data2 = checked((UInt32)((1 + Blocks[Blocks.Length - 1].Entries.Length) * 4));
                    _HeaderTotalLength = checked(_HeaderTotalLength + (data1 + data2));
                }
                _HeaderTotalLengthCalculated = true;
            }
            return _HeaderTotalLength;
        }
    }

    public CipherMode Mode
    {
        get { return (CipherMode)_EncryptionMode; }
        private set
        {
            // CBC is the only mode accepted, here and in Read.
            if (value != CipherMode.CBC)
                throw new ArgumentOutOfRangeException("value");
            _EncryptionMode = checked((byte)value);
        }
    }

    public PaddingMode Padding
    {
        get { return (PaddingMode)_PaddingMode; }
        private set
        {
            // PKCS7 is the only padding accepted, here and in Read.
            if (value != PaddingMode.PKCS7)
                throw new ArgumentOutOfRangeException("value");
            _PaddingMode = checked((byte)value);
        }
    }

    public byte KeyFormat
    {
        get { return _HashVersion; }
        private set
        {
            if (value != _HashVersionHmacSha512)
                throw new ArgumentOutOfRangeException("value",
                    String.Format("Unknown value: {0}", value));
            _HashVersion = value;
        }
    }

    public int KeyIterations
    {
        get { return _HashIterations; }
        private set
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException("value",
                    "Value must be greater than zero");
            _HashIterations = value;
        }
    }

    public byte[] Salt
    {
        get { return _Salt; }
        private set
        {
            if (value == null)
                throw new ArgumentNullException("EncryptionHash");
            // The header carries the salt size in a single byte, so the salt is capped at 255
            // bytes; at least 8 are required.
            if (value.Length < 8 || value.Length > 255)
                throw new ArgumentOutOfRangeException("EncryptionHash",
                    "EncryptionHash size must be no less than 8 and no greater than 255 bytes");
            _Salt = value;
        }
    }

    public bool IsCompressed
    {
        get
        {
            // Read stores this byte only when the DataCompressed flag is set; otherwise it stays
            // 0.
            switch (_DataCompressed)
            {
                case (byte)0:
                    return false;
                case (byte)1:
                    return true;
                default:
                    throw new NotSupportedException(StringTable.GetString235());
            }
        }
        private set
        {
            // Flag and byte are kept in step, so HeaderLength, Serialize and Read agree on whether
            // the compression byte is present.
            if (value)
            {
                Flags |= ContainerHeaderFlags.DataCompressed;
                _DataCompressed = 0x01;
            }
            else
            {
                Flags &= ~ContainerHeaderFlags.DataCompressed;
                _DataCompressed = 0x00;
            }
        }
    }

    public bool HasCrc
    {
        get { return !((Flags & ContainerHeaderFlags.Crc) == 0); }
        set
        {
            if (value)
                Flags |= ContainerHeaderFlags.Crc;
            else
                Flags &= ~ContainerHeaderFlags.Crc;
        }
    }

    /// <summary>
    /// Used by Read, which then overwrites the fields it reads from the stream.
    /// </summary>
    public ContainerHeader3() : this(null, false) { }
    public ContainerHeader3(EncryptionSettings settings, bool compression)
    {
        _Version = _ContainerVersion;
        Signature = _Signature;

        // The setters used here validate their values, so an unsupported mode, padding, key
        // format, iteration count or salt size throws during construction.
        if (EncryptionSettings.IsEncryptionUsed(settings))
        {
            Mode = CipherMode.CBC;
            Padding = PaddingMode.PKCS7;
            _EncryptionAlgorithm = (Byte)(settings.Algorithm);
            // Serialize and Read write and read the encryption fields only under this flag.
            Flags |= ContainerHeaderFlags.DataEncrypted;
            KeySize = checked((UInt16)settings.KeySize);
            KeyFormat = _HashVersionHmacSha512;
            KeyIterations = settings.KeyAdvanced.GetIterationCount();
            Salt = settings.KeyAdvanced.GetSalt();
        }
        // Without encryption, only the compression flag and byte are set here in addition to
        // Version and Signature.
        IsCompressed = compression;
    }

    public Stream OpenStream()
    {
        return new HeaderStream(this);
    }

    public static ContainerHeader3 Read(Stream data)
    {
        // Matches the check in Serialize, whose BitConverter output follows machine byte order.
        if (!BitConverter.IsLittleEndian)
            throw new Exception("Only little-endian supported");

        ContainerHeader3 header = new ContainerHeader3();
        // BinaryReader disposes the stream it wraps, so data is passed through NonClosingStream
        // rather than directly.
        using (BinaryReader reader = new BinaryReader(new NonClosingStream(data)))
        {
            // Reads 16 bytes; fewer means the stream ended early.
            byte[] stringBytes = reader.ReadBytes(_Signature.Length);
            if (stringBytes.Length != 16)
                throw new Exception("Can not read container 'Signature'");
            string sig = System.Text.Encoding.ASCII.GetString(stringBytes);
            if (sig != _Signature)
                throw new Exception(String.Format("Signature '{0}' does not match expected", sig));

            header._Version = reader.ReadUInt32();

            // Any version other than 1 throws in the else branch.
            if (header._Version == 0x01)
            {
                header.Flags = (ContainerHeaderFlags)reader.ReadUInt32();
                // Stored sizes are taken as read and marked computed, so HeaderSize and
                // TotalLength return them instead of recalculating from Blocks.
                header._HeaderTotalLength = reader.ReadUInt32();
                header._HeaderTotalLengthCalculated = true;

                header._Crc = reader.ReadUInt32();
                header.fileSize = reader.ReadUInt64();
                header._ChunkSizeIn512 = reader.ReadUInt16();
                header._EntriesPerBlock = reader.ReadUInt16();
                header._TotalLength = reader.ReadUInt32();
                header._TotalLengthCalculated = true;
                header._Trailer = reader.ReadUInt32();

                // The optional fields come in the order Serialize writes them: the compression
                // byte first, then the encryption fields.
                if ((header.Flags & ContainerHeaderFlags.DataCompressed) != 0)
                    header._DataCompressed = reader.ReadByte();
                if ((header.Flags & ContainerHeaderFlags.DataEncrypted) != 0)
                {
                    header._EncryptionAlgorithm = reader.ReadByte();
                    // The mode and padding bytes are assigned to the fields directly, so an
                    // unsupported value is reported by the exceptions below rather than by the
                    // setters.
                    header._EncryptionMode = reader.ReadByte();
                    if (header.Mode != CipherMode.CBC)
                        throw new Exception(
                            String.Format("Encryption method is not supported: {0}",
                                          header.Mode));
                    header._PaddingMode = reader.ReadByte();
                    if (header.Padding != PaddingMode.PKCS7)
                        throw new Exception(
                            String.Format("Padding method is not supported: {0}",
                                          header.Padding));

                    // These go through the setters, so an unknown key format or a non-positive
                    // iteration count throws ArgumentOutOfRangeException.
                    header.KeySize = reader.ReadUInt16();
                    header.KeyFormat = reader.ReadByte();
                    header.KeyIterations = reader.ReadInt32();

                    // A one-byte length comes before the salt; the Salt setter rejects fewer than
                    // 8 bytes, including a short read at end of stream.
                    byte saltLength = reader.ReadByte();
                    header.Salt = reader.ReadBytes(saltLength);
                }

                // A zero EntriesPerBlock is allowed only when the block table is empty.
                if (header.EntriesPerBlock == 0 && header.TotalLength != 0)
                    throw new Exception("Container 'EntriesPerBlock' must be greater than zero");
                UInt32 chunksCount = 0;
                UInt32 leftover = 0;
                // The block count rounds up, and leftover is the size of the last block. For
                // example, 220 entries at 100 per block give 3 blocks, the last holding 20, while
                // 200 entries give 2 blocks with leftover reset to a full 100.
                if (header.EntriesPerBlock != 0)
                {
                    chunksCount = header.TotalLength / header.EntriesPerBlock;
                    leftover = header.TotalLength % header.EntriesPerBlock;
                    if (leftover != 0)
                        chunksCount = checked(chunksCount + 1);
                    else
                        leftover = header.EntriesPerBlock;
                }
                List<Block> blocks = new List<Block>();
                for (int i = 0; i < chunksCount; i = checked(i + 1))
                {
                    Block chunk = new Block();
                    // Each block is its 32-bit offset followed by its entries; every block except
                    // the last holds EntriesPerBlock entries.
                    chunk.Offset = reader.ReadUInt32();
                    UInt32 vectorLength = (i == checked(chunksCount - 1))
                                              ? leftover
                                              : header.EntriesPerBlock;
                    chunk.Entries = new UInt32[vectorLength];
                    for (int ii = 0; ii < vectorLength; ii = checked(ii + 1))
                        chunk.Entries[ii] = reader.ReadUInt32();
                    blocks.Add(chunk);
                }
                header.Blocks = blocks.ToArray();
                // Checked only after the whole table is read, since CalcHeaderCrc recomputes the
                // value from this parsed header object.
                if ((header.Flags & ContainerHeaderFlags.Crc) != 0)
                {
                    UInt32 crc = header.CalcHeaderCrc();
                    if (header._Crc != crc)
                        throw new Exception("Signature invalid");
                }
            }
            else
            {
                throw new Exception(
                    String.Format(
                        "Can not process header version: {0}", header._Version));
            }
        }
        return header;
    }

    /// <summary>
    /// Includes a freshly computed CRC whenever the Crc flag is set.
    /// </summary>
    internal byte[] ToBytes()
    {
        return Serialize(false);
    }

    /// <summary>
    /// Produces only the fixed part and the optional compression and encryption fields,
    /// HeaderLength bytes in all; the block table is not written here, although the header size
    /// field counts it.
    /// </summary>
    internal byte[] Serialize(bool noCrc)
    {
        byte[] headerBytes = new byte[HeaderLength];

        if (!BitConverter.IsLittleEndian)
            throw new Exception("Only little-endian supported");

        Int32 total = 0;
        byte[] buffer = Encoding.ASCII.GetBytes(Signature);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        buffer = BitConverter.GetBytes(_Version);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        buffer = BitConverter.GetBytes((UInt32)Flags);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        // HeaderSize rather than HeaderLength, so the stored value also covers the block table.
        buffer = BitConverter.GetBytes(HeaderSize);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        // Computing the CRC here also updates _Crc; with noCrc, or without the Crc flag, the slot
        // holds _Reserved and no CRC is computed.
        if (!noCrc && ((Flags & ContainerHeaderFlags.Crc) != 0))
        {
            _Crc = CalcHeaderCrc();
            buffer = BitConverter.GetBytes(_Crc);
        }
        else
        {
            buffer = BitConverter.GetBytes(_Reserved);
        }
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        buffer = BitConverter.GetBytes(fileSize);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        buffer = BitConverter.GetBytes(_ChunkSizeIn512);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        // From here on, the field order and widths must match Read exactly.
        buffer = BitConverter.GetBytes(EntriesPerBlock);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        buffer = BitConverter.GetBytes(TotalLength);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        buffer = BitConverter.GetBytes(_Trailer);
        Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
        total = checked(total + buffer.Length);
        // Optional fields are written only under their flags, matching the bytes HeaderLength
        // added for them.
        if ((Flags & ContainerHeaderFlags.DataCompressed) != 0)
        {
            headerBytes[total] = _DataCompressed;
            total = checked(total + 1);
        }
        if ((Flags & ContainerHeaderFlags.DataEncrypted) != 0)
        {
            headerBytes[total] = _EncryptionAlgorithm;
            total = checked(total + 1);
            headerBytes[total] = _EncryptionMode;
            total = checked(total + 1);
            headerBytes[total] = _PaddingMode;
            total = checked(total + 1);
            buffer = BitConverter.GetBytes(KeySize);
            Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
            total = checked(total + buffer.Length);
            headerBytes[total] = _HashVersion;
            total = checked(total + 1);
            buffer = BitConverter.GetBytes(KeyIterations);
            Array.Copy(buffer, 0, headerBytes, total, buffer.Length);
            total = checked(total + buffer.Length);
            // The cast fits because the Salt setter caps the length at 255.
            headerBytes[total] = checked((byte)Salt.Length);
            total = checked(total + 1);
            Array.Copy(Salt, 0, headerBytes, total, Salt.Length);
            total = checked(total + Salt.Length);
        }
        return headerBytes;
    }

    public Int64 HeaderLength
    {
        get
        {
            // Only version 1 has a known size; any other version throws, which also makes
            // HeaderSize and Serialize throw.
            if (Version == 0x01)
            {
                Int64 headerLength = _HeaderFixedLength;
                if ((Flags & ContainerHeaderFlags.DataCompressed) != 0)
                    headerLength = checked(headerLength + 1);
                if ((Flags & ContainerHeaderFlags.DataEncrypted) != 0)
                    headerLength = checked(headerLength + (11 + Salt.Length));
                return headerLength;
            }
            throw new NotSupportedException(
                String.Format("Version not supported: {0}", Version));
        }
    }

    /// <summary>
    /// Opens a HeaderStream over this header, with true as its second argument, and returns the CRC
    /// that Base64Helper computes from it; Serialize stores the result and Read compares against
    /// it.
    /// </summary>
    UInt32 CalcHeaderCrc()
    {
        using (Stream stream = new HeaderStream(this, true))
            return Base64Helper.ComputeCrc(stream);
    }
}
