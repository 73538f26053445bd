using ByteRange = ChunkRange;
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

/// <summary>
/// A vault of an archive account, as a folder. Its archives are known from inventories: with the
/// account's local store and the folder layout, the vault shows the folders the archives' paths
/// make and the archives in them; otherwise all archives of its last inventory at its root. The
/// vault's jobs (inventories and retrievals) are read when asked for and kept until cF() drops
/// them; the members carry the names the job classes use.
/// </summary>
public class ArchiveRecordContext : VaultItem
{
    private readonly DateTime? lastInventoryDate;
    private List<GlacierJob> completedJobs;
    private List<GlacierJob> runningJobs;

    public ArchiveRecordContext(GlacierClientSettings account, StorageKey2 region, string name, DateTime? lastInventoryDate)
        : base(account, region, null, name)
    {
        this.lastInventoryDate = lastInventoryDate;
    }

    /// <summary>When the vault's last inventory was made (UTC); null before the first.</summary>
    public DateTime? GetLastInventoryDate()
    {
        return lastInventoryDate;
    }

    public override ArchiveRecordContext GetVault()
    {
        return this;
    }

    protected override CloudNode[] LoadItems(CancelToken token)
    {
        GlacierClient client = GetClient();
        if (GetAccountSettings().GetPathStrategy() is AlternateItemFactory && client is ChunkedGlacierClient)
        {
            GlacierVault root = client.GetVaultNotifications(GetRootPath(), Name, string.Empty);
            root.AttachTo(this, GetAccountSettings(), GetRootPath());
            return root.ListChildren(this, token);
        }
        List<CloudNode> archives = new List<CloudNode>();
        foreach (ArchiveRecord archive in client.ReadJobOutputRows(this, false, token))
        {
            archive.Parent = this;
            archives.Add(archive);
        }
        return archives.ToArray();
    }

    /// <summary>Deletes the vault (the vault service deletes only an empty one).</summary>
    public override void Delete(CancelToken token)
    {
        GetClient().DeleteVault(GetRootPath(), Name, token);
    }

    /// <summary>Drops the jobs read so far, so they are read anew.</summary>
    public void cF()
    {
        completedJobs = null;
        runningJobs = null;
    }

    /// <summary>The vault's completed jobs.</summary>
    public List<GlacierJob> a(CancelToken token)
    {
        if (completedJobs == null)
        {
            completedJobs = Adopt(GetClient().ListJobsByStatus(GetRootPath(), Name, null, true, token));
        }
        return new List<GlacierJob>(completedJobs);
    }

    /// <summary>The vault's jobs still running.</summary>
    public List<GlacierJob> A(CancelToken token)
    {
        if (runningJobs == null)
        {
            runningJobs = Adopt(GetClient().ListJobsByStatus(GetRootPath(), Name, null, false, token));
        }
        return new List<GlacierJob>(runningJobs);
    }

    /// <summary>The job of that id as the vault describes it now.</summary>
    public GlacierJob a(string jobId, CancelToken token)
    {
        GlacierJob job = GetClient().DescribeJob(GetRootPath(), Name, jobId, token);
        job.Parent = this;
        return job;
    }

    /// <summary>Starts an inventory of the vault (at most limit archives, from the marker on).</summary>
    public InventoryRetrievalJob A(int limit, string marker, CancelToken token)
    {
        TextPair started = GetClient().InitiateMultipartUpload(GetRootPath(), Name, ArchiveDescription.ForInventory(limit, marker), token);
        cF();
        return (InventoryRetrievalJob)a(started.Secondary(), token);
    }

    /// <summary>Starts the retrieval of an archive, or of the byte range of it.</summary>
    public ArchiveRetrievalJob A(string archiveId, string description, string snsTopic, ByteRange range, CancelToken token)
    {
        TextPair started = GetClient().InitiateMultipartUpload(GetRootPath(), Name, ArchiveDescription.ForArchive(archiveId, description, snsTopic, range), token);
        cF();
        return (ArchiveRetrievalJob)a(started.Secondary(), token);
    }

    /// <summary>The newest inventory job still running; null when none runs.</summary>
    public InventoryRetrievalJob C(CancelToken token)
    {
        InventoryRetrievalJob result = null;
        foreach (GlacierJob job in A(token))
        {
            if (job.JobType == GlacierJobTypes.InventoryRetrieval && job.Status == GlacierJobStatus.InProgress
                && (result == null || GlacierJob.CompareByCreation(result, job) < 0))
            {
                result = (InventoryRetrievalJob)job;
            }
        }
        return result;
    }

    /// <summary>The latest inventory job that succeeded; null when there is none.</summary>
    public InventoryRetrievalJob c(CancelToken token)
    {
        InventoryRetrievalJob result = null;
        foreach (GlacierJob job in a(token))
        {
            if (job.JobType == GlacierJobTypes.InventoryRetrieval && job.Status == GlacierJobStatus.Succeeded
                && (result == null || GlacierJob.Compare(result, job) < 0))
            {
                result = (InventoryRetrievalJob)job;
            }
        }
        return result;
    }

    /// <summary>The parts an unfinished multipart upload to the vault holds.</summary>
    public PartList ListParts(string uploadId, CancelToken token)
    {
        return GetClient().GetAllParts(GetRootPath(), Name, uploadId, token);
    }

    private List<GlacierJob> Adopt(IEnumerable<GlacierJob> jobs)
    {
        List<GlacierJob> result = new List<GlacierJob>();
        foreach (GlacierJob job in jobs)
        {
            job.Parent = this;
            result.Add(job);
        }
        return result;
    }
}

/// <summary>
/// A folder inside a vault, as the local store keeps it (its id and its vault's id there): the
/// folders and archives the store lists under it.
/// </summary>
public class GlacierVault : VaultItem
{
    private readonly int id;
    private readonly int vaultId;

    public GlacierVault(VaultItem parent, string name, int id, int vaultId)
        : base(parent == null ? null : parent.GetAccountSettings(), parent == null ? null : parent.GetRootPath(), parent, name)
    {
        this.id = id;
        this.vaultId = vaultId;
    }

    /// <summary>The folder's id in the local store.</summary>
    public int GetId()
    {
        return id;
    }

    /// <summary>The id of the folder's vault in the local store.</summary>
    public int GetVaultId()
    {
        return vaultId;
    }

    public override ArchiveRecordContext GetVault()
    {
        CloudNode node = Parent;
        while (node != null && !(node is ArchiveRecordContext))
        {
            node = node.Parent;
        }
        return (ArchiveRecordContext)node;
    }

    protected override CloudNode[] LoadItems(CancelToken token)
    {
        return ListChildren(this, token);
    }

    /// <summary>The folders and archives the store keeps under this folder, put into owner.</summary>
    internal CloudNode[] ListChildren(VaultItem owner, CancelToken token)
    {
        List<CloudNode> items = new List<CloudNode>();
        foreach (GlacierVault folder in GetClient().ListAllVaults(this, token))
        {
            folder.AttachTo(owner, GetAccountSettings(), GetRootPath());
            items.Add(folder);
        }
        foreach (ArchiveRecord archive in GetClient().ReadVaultInventory(this))
        {
            archive.Parent = owner;
            items.Add(archive);
        }
        return items.ToArray();
    }
}
