using ByteRange = ChunkRange;
using DataReader = JsonObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using App.Strings;
using TorbeRo.S3Client.Glacier.Command;
using TorbeRo.S3Client.Glacier.Jobs;

/// <summary>
/// An archive in a vault, as a file: its id, description (with the file's path and time when this
/// client wrote it), size, creation time and tree hash, as an inventory or the local store lists
/// them. An archive is read through a retrieval job: the job given (c) or a finished retrieval of
/// it; it is written by uploading a new archive. The members carry the names the archive
/// classes use.
/// </summary>
public class ArchiveRecord : ArchiveObject
{
    private string archiveId;
    private ArchiveChecksum description;
    private DateTime creationDate;
    private string treeHash;
    private string location;
    private string uploadId;
    private string jobId;

    public ArchiveRecord(VaultItem parent, string archiveId, long? size, DateTime creationDate, ArchiveChecksum description)
        : base(parent == null ? null : parent.Settings, parent, size ?? 0, creationDate)
    {
        this.archiveId = archiveId;
        this.creationDate = creationDate;
        this.description = description ?? new ArchiveChecksum(string.Empty);
    }

    /// <summary>A new archive of the folder, to be uploaded under the name.</summary>
    public ArchiveRecord(VaultItem parent, string name)
        : this(parent, null, 0, DateTime.UtcNow, new ArchiveChecksum(CombinePath(parent, name), DateTime.UtcNow, ArchiveFlags.None, null))
    {
    }

    /// <summary>
    /// One row of an inventory in CSV form (archive id, description, creation date, size, tree
    /// hash; a field may be quoted); null for a row that is no archive.
    /// </summary>
    public static ArchiveRecord D(string line)
    {
        List<string> fields = SplitCsv(line);
        if (fields.Count != 5 || string.IsNullOrEmpty(fields[0]))
        {
            return null;
        }
        DateTime created;
        long size;
        if (!DateTime.TryParse(fields[2], DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out created)
            || !long.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
        {
            return null;
        }
        ArchiveRecord record = new ArchiveRecord(null, fields[0], size, created, new ArchiveChecksum(fields[1]));
        record.treeHash = fields[4];
        return record;
    }

    /// <summary>One archive of an inventory in JSON form, under the inventory's column names.</summary>
    public static ArchiveRecord A(DataReader data)
    {
        DateTime created = DateTime.Parse(data.Get<string>(StringTable.fE()), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal);
        ArchiveRecord record = new ArchiveRecord(null, data.Get<string>(StringTable.fK()), data.Get<long>(StringTable.GetString944()), created, new ArchiveChecksum(data.Get<string>(StringTable.GetString924())));
        record.treeHash = data.Get<string>(StringTable.ff());
        return record;
    }

    /// <summary>The folder the archive is listed in.</summary>
    public new VaultItem Parent
    {
        get { return parent as VaultItem; }
        set
        {
            parent = value;
            if (value != null)
            {
                ApplySettings(value.Settings);
            }
        }
    }

    public string GetArchiveId()
    {
        return archiveId;
    }

    /// <summary>The archive id.</summary>
    public string b()
    {
        return archiveId;
    }

    public ArchiveChecksum GetChecksum()
    {
        return description;
    }

    public ArchiveChecksum GetDescription()
    {
        return description;
    }

    public DateTime GetCreationTime()
    {
        return creationDate;
    }

    public long GetSize()
    {
        return fileSize;
    }

    /// <summary>The archive's size in bytes.</summary>
    public long DG()
    {
        return fileSize;
    }

    public string GetTreeHash()
    {
        return treeHash;
    }

    public string GetLocation()
    {
        return location;
    }

    public string GetUploadId()
    {
        return uploadId;
    }

    public void SetUploadId(string value)
    {
        uploadId = value;
    }

    /// <summary>Reads the archive through the retrieval job of that id.</summary>
    public void c(string value)
    {
        jobId = value;
    }

    /// <summary>The client of the archive's account.</summary>
    public GlacierClient e()
    {
        return Parent.GetClient();
    }

    /// <summary>The archive's vault.</summary>
    public ArchiveRecordContext C()
    {
        return GetVault();
    }

    public ArchiveRecordContext GetVault()
    {
        return Parent.GetVault();
    }

    /// <summary>
    /// The archive's bytes in the range (all of them for none): from the job given, else from a
    /// finished retrieval of exactly that range (of the whole archive for none); the vault's jobs
    /// are read anew once when none is found among those read before.
    /// </summary>
    public Stream A(ByteRange range, CancelToken token)
    {
        ArchiveRecordContext vault = GetVault();
        if (!string.IsNullOrEmpty(jobId))
        {
            return e().OpenResumableDownload(vault.GetRootPath(), vault.Name, jobId, range, token);
        }
        ArchiveRetrievalJob retrieval = FindRetrieval(vault, range, token);
        if (retrieval == null)
        {
            vault.cF();
            retrieval = FindRetrieval(vault, range, token);
        }
        if (retrieval == null)
        {
            throw new InvalidOperationException(string.Format(StringTable.GetString1037(), vault));
        }
        return e().OpenResumableDownload(vault.GetRootPath(), vault.Name, retrieval.Location, null, token);
    }

    private ArchiveRetrievalJob FindRetrieval(ArchiveRecordContext vault, ByteRange range, CancelToken token)
    {
        foreach (GlacierJob job in vault.a(token))
        {
            ArchiveRetrievalJob retrieval = job as ArchiveRetrievalJob;
            if (retrieval != null && retrieval.Status == GlacierJobStatus.Succeeded && retrieval.ArchiveId == archiveId
                && (range == null ? !retrieval.IsPartial : retrieval.Range != null && retrieval.Range.A() == range.A() && retrieval.Range.a() == range.a()))
            {
                return retrieval;
            }
        }
        return null;
    }

    /// <summary>Uploads the stream as the archive, in one request.</summary>
    public void Upload(Stream data, long length, CancelToken token)
    {
        ArchiveRecordContext vault = GetVault();
        ArchiveUploadResult result = e().UploadArchive(vault.GetRootPath(), vault.Name, description, data, length, token);
        archiveId = result.GetKey();
        treeHash = result.GetChecksum();
        location = result.GetLocation();
        fileSize = length;
        creationDate = DateTime.UtcNow;
        if (e() is ChunkedGlacierClient)
        {
            ArchiveDatabase.GetInstance().AddArchive(Settings.ID, vault.GetRootPath(), vault.Name, archiveId, description.GetPath(), description.GetModifiedUtc(), creationDate, description.GetFlags(), length, description.GetDescription(), description.GetOriginalSize());
        }
    }

    protected override void UploadFrom(Stream stream, long length, CancelToken token, CommandObserver observer)
    {
        Upload(stream, length, token);
    }

    public override string GetName()
    {
        if (description.HasMetadata() && !string.IsNullOrEmpty(description.GetPath()))
        {
            string path = description.GetPath();
            return path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
        }
        return string.IsNullOrEmpty(description.GetDescription()) ? archiveId : description.GetDescription();
    }

    public override string GetKey()
    {
        return archiveId;
    }

    public override string GetETag()
    {
        return treeHash;
    }

    public override string GetFullPath()
    {
        return Parent == null ? GetName() : Base64Helper.CombinePath(Parent.FullPath, GetName());
    }

    public override bool IsFolder()
    {
        return false;
    }

    public override bool CheckExists()
    {
        return archiveId != null;
    }

    public override bool CanHaveChildren()
    {
        return false;
    }

    /// <summary>Forgets the retrieval job given, so the archive is read from a finished retrieval again.</summary>
    public override void ResetState()
    {
        jobId = null;
    }

    public override DateTime GetCustomModifyDate()
    {
        DateTime? modified = description.GetModifiedUtc();
        return modified.HasValue ? modified.Value : creationDate;
    }

    /// <summary>Archives keep no HTTP headers.</summary>
    public override ITextProvider GetTextProvider()
    {
        return null;
    }

    public override Dictionary<string, string> GetProperties()
    {
        return propertyCache ?? new Dictionary<string, string>();
    }

    public override Stream OpenReadStream(CancelToken state)
    {
        return A(null, state);
    }

    public override Stream OpenDecodedStream(CancelToken state)
    {
        return A(null, state);
    }

    public override void Delete(CancelToken token)
    {
        ArchiveRecordContext vault = GetVault();
        e().DeleteArchive(vault.GetRootPath(), vault.Name, archiveId, token);
    }

    public override void Rename(string newName, CancelToken token)
    {
        throw new NotSupportedException();
    }

    public override void TransferWith(StorageFolder folder, string name, ResumableRangeTracker options)
    {
        throw new NotSupportedException();
    }

    public override StorageProviderBase GetAccount()
    {
        return Parent.GetAccountSettings();
    }

    public override CommandExecutor GetCopyWorker()
    {
        return GlacierCommandFactory.GetInstance();
    }

    /// <summary>Archives have no access list.</summary>
    protected override void LoadAcl()
    {
        accessControl = null;
    }

    /// <summary>What a saved queue needs to find the archive again, with the retrieval job given.</summary>
    public override TorbeRo.Client.Command.CommandQueue.SaveObjects.IOBaseSaveObject CreateSaveObject()
    {
        GlacierArchiveSaveObject saved = new GlacierArchiveSaveObject();
        saved.Instance = Parent.GetAccountSettings().GetSettings().Name;
        saved.AbsolutePath = FullPath;
        saved.IsFile = true;
        saved.Size = fileSize;
        saved.JobID = jobId;
        return saved;
    }

    private static string CombinePath(VaultItem folder, string name)
    {
        ArchiveRecordContext vault = folder.GetVault();
        StringBuilder path = new StringBuilder(name);
        for (CloudNode node = folder; node != null && node != vault; node = node.Parent)
        {
            path.Insert(0, node.Name + "/");
        }
        return path.ToString();
    }

    private static List<string> SplitCsv(string line)
    {
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char ch = line[i];
            if (quoted)
            {
                if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (ch == '"')
                {
                    quoted = false;
                }
                else
                {
                    field.Append(ch);
                }
            }
            else if (ch == '"')
            {
                quoted = true;
            }
            else if (ch == ',')
            {
                fields.Add(field.ToString());
                field.Length = 0;
            }
            else
            {
                field.Append(ch);
            }
        }
        fields.Add(field.ToString());
        return fields;
    }
}
