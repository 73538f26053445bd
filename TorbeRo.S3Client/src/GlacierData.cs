using ByteRange = ChunkRange;
using DataReader = JsonObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TorbeRo.Base.Json;
using TorbeRo.S3Client.Glacier.Jobs;
using TorbeRo.S3Client.Properties;

/// <summary>
/// What an archive's stored content is, as the local store keeps it with the archive.
/// </summary>
[Flags]
public enum ArchiveFlags
{
    None = 0,
}

/// <summary>
/// An archive's description as the vault keeps it. A description written by this client carries
/// the archive's metadata as a JSON object: the file's path, its modification time (UTC), flags
/// and original size; any other text is a plain description without metadata. The vault accepts
/// at most 1024 characters of printable ASCII, so the path is kept URI-escaped.
/// </summary>
public class ArchiveChecksum
{
    /// <summary>The longest description a vault accepts.</summary>
    public const int MaxLength = 1024;

    private const string PathField = "Path";
    private const string ModifiedField = "Modified";
    private const string FlagsField = "Flags";
    private const string SizeField = "Size";

    private readonly string text;
    private readonly string path;
    private readonly DateTime? modifiedUtc;
    private readonly ArchiveFlags flags;
    private readonly long? originalSize;
    private readonly bool hasMetadata;

    /// <summary>A description as stored: its metadata is read when it carries any.</summary>
    public ArchiveChecksum(string text)
    {
        this.text = text ?? string.Empty;
        DataReader data = ReadMetadata(this.text);
        if (data != null)
        {
            hasMetadata = true;
            path = Uri.UnescapeDataString(data.Get<string>(PathField));
            if (data.Contains(ModifiedField) && !string.IsNullOrEmpty(data.Get<string>(ModifiedField)))
            {
                modifiedUtc = DateTime.ParseExact(data.Get<string>(ModifiedField), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToUniversalTime();
            }
            if (data.Contains(FlagsField))
            {
                flags = (ArchiveFlags)data.Get<long>(FlagsField);
            }
            if (data.Contains(SizeField))
            {
                originalSize = data.Get<long>(SizeField);
            }
        }
    }

    /// <summary>The description of a file: its path, modification time, flags and original size.</summary>
    public ArchiveChecksum(string path, DateTime? modifiedUtc, ArchiveFlags flags, long? originalSize)
    {
        this.path = path;
        this.modifiedUtc = modifiedUtc.HasValue ? (DateTime?)modifiedUtc.Value.ToUniversalTime() : null;
        this.flags = flags;
        this.originalSize = originalSize;
        hasMetadata = true;
        text = WriteMetadata();
    }

    /// <summary>The description read from stored text; null for no text.</summary>
    public static ArchiveChecksum Parse(string text)
    {
        return text == null ? null : new ArchiveChecksum(text);
    }

    public bool HasMetadata()
    {
        return hasMetadata;
    }

    public string GetPath()
    {
        return path;
    }

    public DateTime? GetModifiedUtc()
    {
        return modifiedUtc;
    }

    public uint GetFlags()
    {
        return (uint)flags;
    }

    public long? GetOriginalSize()
    {
        return originalSize;
    }

    public string GetDescription()
    {
        return text;
    }

    /// <summary>The description as it is sent with an upload; longer than a vault accepts, it throws.</summary>
    public string D()
    {
        if (text.Length > MaxLength)
        {
            throw new ArgumentException(string.Format(Resources.strGlacierArchiveDescriptionTooLong, text));
        }
        return text;
    }

    public override string ToString()
    {
        return text;
    }

    private string WriteMetadata()
    {
        JsonBuilder json = new JsonBuilder();
        using (json.BeginObject())
        {
            json.WriteProperty(PathField, Uri.EscapeDataString(path ?? string.Empty));
            json.WriteProperty(ModifiedField, modifiedUtc.HasValue ? modifiedUtc.Value.ToString("o", CultureInfo.InvariantCulture) : string.Empty);
            json.WriteProperty(FlagsField, (long)flags);
            if (originalSize.HasValue)
            {
                json.WriteProperty(SizeField, originalSize.Value);
            }
        }
        return json.ToString();
    }

    /// <summary>The metadata object, or null when the text is no JSON object with a path.</summary>
    private static DataReader ReadMetadata(string text)
    {
        if (!text.StartsWith("{", StringComparison.Ordinal))
        {
            return null;
        }
        try
        {
            using (JsonReader reader = new JsonReader(new StringReader(text)))
            {
                DataReader data = new DataReader(reader);
                return data.Contains(PathField) ? data : null;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
}

/// <summary>
/// The parameters of a job a vault is asked to run (the body of the job request): an inventory
/// of the vault, or the retrieval of an archive or of a byte range of it.
/// </summary>
public class ArchiveDescription
{
    private readonly string type;
    private readonly string archiveId;
    private readonly string description;
    private readonly string snsTopic;
    private readonly ByteRange range;
    private readonly int limit;
    private readonly string marker;

    private ArchiveDescription(string type, string archiveId, string description, string snsTopic, ByteRange range, int limit, string marker)
    {
        this.type = type;
        this.archiveId = archiveId;
        this.description = description;
        this.snsTopic = snsTopic;
        this.range = range;
        this.limit = limit;
        this.marker = marker;
    }

    /// <summary>An inventory of the vault in the format the client reads, from the marker on.</summary>
    public static ArchiveDescription ForInventory(int limit, string marker)
    {
        return new ArchiveDescription("inventory-retrieval", null, null, null, null, limit, marker);
    }

    /// <summary>The retrieval of an archive, or of the byte range of it when one is given.</summary>
    public static ArchiveDescription ForArchive(string archiveId, string description, string snsTopic, ByteRange range)
    {
        return new ArchiveDescription("archive-retrieval", archiveId, description, snsTopic, range, 0, null);
    }

    /// <summary>Writes the job request.</summary>
    public void Ei(JsonBuilder json)
    {
        using (json.BeginObject())
        {
            json.WriteProperty("Type", type);
            if (archiveId != null)
            {
                json.WriteProperty("ArchiveId", archiveId);
            }
            if (description != null)
            {
                json.WriteProperty("Description", description);
            }
            if (snsTopic != null)
            {
                json.WriteProperty("SNSTopic", snsTopic);
            }
            if (range != null)
            {
                json.WriteProperty("RetrievalByteRange", range.C());
            }
            if (archiveId == null)
            {
                json.WriteProperty("Format", App.Strings.StringTable.GetString591());
                if (limit > 0 || marker != null)
                {
                    json.WriteName("InventoryRetrievalParameters");
                    using (json.BeginObject())
                    {
                        if (limit > 0)
                        {
                            json.WriteProperty("Limit", limit.ToString(CultureInfo.InvariantCulture));
                        }
                        if (marker != null)
                        {
                            json.WriteProperty("Marker", marker);
                        }
                    }
                }
            }
        }
    }
}

/// <summary>An archive as the vault reports it stored: its id, tree hash and location.</summary>
public class ArchiveUploadResult
{
    private readonly string key;
    private readonly string checksum;
    private readonly string location;

    public ArchiveUploadResult(string key, string checksum, string location)
    {
        this.key = key;
        this.checksum = checksum;
        this.location = location;
    }

    public string GetKey()
    {
        return key;
    }

    public string GetChecksum()
    {
        return checksum;
    }

    public string GetLocation()
    {
        return location;
    }
}

/// <summary>An uploaded archive: its id, tree hash, location and the bytes sent.</summary>
public class UploadResult : ArchiveUploadResult
{
    private readonly long length;

    public UploadResult(string key, string checksum, string location, long length)
        : base(key, checksum, location)
    {
        this.length = length;
    }

    public long GetLength()
    {
        return length;
    }
}

/// <summary>One uploaded part of a multipart upload: its byte range and tree hash.</summary>
public class GlacierPart
{
    private readonly ByteRange range;
    private readonly string checksum;

    public GlacierPart(ByteRange range, string checksum)
    {
        this.range = range;
        this.checksum = checksum;
    }

    public ByteRange GetRange()
    {
        return range;
    }

    public string GetChecksum()
    {
        return checksum;
    }
}

/// <summary>The parts a multipart upload holds so far, with the part size it was started with.</summary>
public class PartList
{
    private readonly long partSize;
    private readonly List<GlacierPart> parts = new List<GlacierPart>();

    private PartList(long partSize)
    {
        this.partSize = partSize;
    }

    /// <summary>The list from the first page of the reply (its part size).</summary>
    public static PartList A(DataReader page)
    {
        return new PartList(page.Get<long>("PartSizeInBytes"));
    }

    /// <summary>Adds the parts of one page ("first-last" ranges and tree hashes).</summary>
    public void A(JsonArray page)
    {
        if (page == null)
        {
            return;
        }
        foreach (object item in page)
        {
            DataReader part = (DataReader)item;
            parts.Add(new GlacierPart(ByteRange.Parse(part.Get<string>("RangeInBytes")), part.Get<string>("SHA256TreeHash")));
        }
    }

    public long GetPartSize()
    {
        return partSize;
    }

    public List<GlacierPart> Parts
    {
        get { return parts; }
    }
}

/// <summary>
/// The resumable state of an archive upload its command keeps: the id of the multipart upload, so
/// that an interrupted upload goes on where it stopped.
/// </summary>
public class ProgressTracker : OperationState
{
    private string uploadId;

    public string GetUploadId()
    {
        return uploadId;
    }

    public void SetUploadId(string value)
    {
        uploadId = value;
    }
}

/// <summary>A job's status code as the vault writes it (the status names).</summary>
internal static class GlacierStatusParser
{
    public static GlacierJobStatus Parse(string statusCode)
    {
        return (GlacierJobStatus)Enum.Parse(typeof(GlacierJobStatus), statusCode, false);
    }
}
