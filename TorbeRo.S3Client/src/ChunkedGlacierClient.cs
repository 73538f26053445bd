using System.Collections.Generic;

/// <summary>
/// The client of an account that keeps its vaults' inventories in the local store
/// (ArchiveDatabase): the folder tree of a vault and the archives in each folder are read from
/// the store, which an inventory job fills, instead of from the last inventory's output.
/// </summary>
public class ChunkedGlacierClient : GlacierClient
{
    private readonly GlacierClientSettings account;

    public ChunkedGlacierClient(GlacierClientSettings generalOptions, string accessKeyID, string signatureKey)
        : base(generalOptions, accessKeyID, signatureKey)
    {
        account = generalOptions;
    }

    private string GetAccountId()
    {
        return account.GetSettings().ID;
    }

    /// <summary>The folders in the folder.</summary>
    public override IEnumerable<GlacierVault> ListAllVaults(GlacierVault request, CancelToken callback)
    {
        return ArchiveDatabase.GetInstance().ListVaultFolders(request);
    }

    /// <summary>The folders at the vault's root.</summary>
    public override IEnumerable<GlacierVault> ListVaultInventories(StorageKey2 vaultRegion, string vaultName, CancelToken callback)
    {
        return ArchiveDatabase.GetInstance().ListVaults(GetAccountId(), vaultRegion, vaultName);
    }

    /// <summary>The archives in the folder.</summary>
    public override IEnumerable<ArchiveRecord> ReadVaultInventory(GlacierVault request)
    {
        return ArchiveDatabase.GetInstance().ListVaultArchives(request);
    }

    /// <summary>All archives of the vault; only the latest of each path when inverse is set.</summary>
    public override IEnumerable<ArchiveRecord> ReadJobOutputRows(ArchiveRecordContext vault, bool inverse, CancelToken callback)
    {
        return ArchiveDatabase.GetInstance().ListFolderArchives(GetAccountId(), vault.GetRootPath(), vault.Name, inverse);
    }

    /// <summary>The vault's folder at the path (its root for an empty one), made when missing.</summary>
    public override GlacierVault GetVaultNotifications(StorageKey2 vaultRegion, string vaultName, string uploadId)
    {
        return ArchiveDatabase.GetInstance().FindOrCreateVault(GetAccountId(), vaultRegion, vaultName, uploadId);
    }

    /// <summary>Forgets the folder and what the store keeps in it.</summary>
    public override void RemoveVaultNotifications(GlacierVault request)
    {
        ArchiveDatabase.GetInstance().DeleteVault(request);
    }
}
