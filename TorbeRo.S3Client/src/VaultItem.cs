using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.IO;
using TorbeRo.Client.Security;

/// <summary>
/// A folder of an archive (Glacier) account: the account's root, a vault, or a folder inside a
/// vault. It belongs to a region of the account, whose client does the calls; its items are read
/// once and kept until it is invalidated. Vaults hold archives that cannot be renamed or moved,
/// and folders inside a vault come from the archives' paths, so neither can be made or renamed
/// on their own.
/// </summary>
public abstract class VaultItem : IParentItem
{
    private GlacierClientSettings account;
    private StorageKey2 region;
    private CloudNode[] items;

    protected VaultItem(GlacierClientSettings account, StorageKey2 region, CloudNode parent, string name)
    {
        _name = name;
        path = name;
        ObjectType = ObjectType.Folder;
        AttachTo(parent, account, region);
    }

    /// <summary>Puts the folder into its parent, in the account and region given.</summary>
    internal void AttachTo(CloudNode parent, GlacierClientSettings account, StorageKey2 region)
    {
        _parent = parent;
        this.account = account;
        this.region = region;
        if (account != null)
        {
            Credentials = account.GetSettings();
        }
    }

    public GlacierClientSettings GetAccountSettings()
    {
        return account;
    }

    public GlacierClient GetClient()
    {
        return account.GetClient();
    }

    /// <summary>The region the folder's vault is in.</summary>
    public StorageKey2 GetRootPath()
    {
        return region;
    }

    /// <summary>The region the folder's vault is in.</summary>
    public StorageKey2 GetAccount()
    {
        return region;
    }

    /// <summary>The vault the folder is in; null for the account's root.</summary>
    public abstract ArchiveRecordContext GetVault();

    /// <summary>Reads the folder's items from the storage.</summary>
    protected abstract CloudNode[] LoadItems(CancelToken token);

    public override string Name
    {
        get { return _name; }
    }

    public override bool CheckExists
    {
        get { return true; }
    }

    public override bool IsVirtual
    {
        get { return false; }
    }

    public override CloudNode[] GetItems(CancelToken token)
    {
        CloudNode[] current = items;
        if (current == null)
        {
            current = LoadItems(token);
            items = current;
            _isActual = true;
            SetPopulated(true);
        }
        return current;
    }

    /// <summary>The archives in the folder (and in its folders, for all directories); read anew unless cached is set.</summary>
    public IEnumerable<ArchiveRecord> GetItems(string pattern, SearchOption option, bool cached)
    {
        if (!cached)
        {
            Invalidate();
        }
        List<ArchiveRecord> result = new List<ArchiveRecord>();
        foreach (ArchiveObject file in GetFiles(pattern, option))
        {
            result.Add((ArchiveRecord)file);
        }
        return result;
    }

    public override IParentItem[] GetFolders(string pattern, SearchOption option)
    {
        List<IParentItem> result = new List<IParentItem>();
        foreach (CloudNode item in GetItems((CancelToken)null))
        {
            IParentItem folder = item as IParentItem;
            if (folder == null)
            {
                continue;
            }
            if (Matches(item, pattern))
            {
                result.Add(folder);
            }
            if (option == SearchOption.AllDirectories)
            {
                result.AddRange(folder.GetFolders(pattern, option));
            }
        }
        return result.ToArray();
    }

    public override ArchiveObject[] GetFiles(string pattern, SearchOption option)
    {
        List<ArchiveObject> result = new List<ArchiveObject>();
        foreach (CloudNode item in GetItems((CancelToken)null))
        {
            ArchiveObject file = item as ArchiveObject;
            if (file != null && Matches(item, pattern))
            {
                result.Add(file);
            }
            IParentItem folder = item as IParentItem;
            if (folder != null && option == SearchOption.AllDirectories)
            {
                result.AddRange(folder.GetFiles(pattern, option));
            }
        }
        return result.ToArray();
    }

    public override CloudNode[] Reload(string pattern, CancelToken state)
    {
        Invalidate();
        List<CloudNode> result = new List<CloudNode>();
        foreach (CloudNode item in GetItems(state))
        {
            if (Matches(item, pattern))
            {
                result.Add(item);
            }
        }
        return result.ToArray();
    }

    /// <summary>The archive of that name in the folder, or a new one to be uploaded under it.</summary>
    public override ArchiveObject CreateFile(string name)
    {
        foreach (ArchiveObject file in GetFiles(null, SearchOption.TopDirectoryOnly))
        {
            if (file.Name == name)
            {
                return file;
            }
        }
        return new ArchiveRecord(this, name);
    }

    public override IParentItem GetFolder(string[] parts)
    {
        IParentItem folder = this;
        foreach (string part in parts)
        {
            if (string.IsNullOrEmpty(part))
            {
                continue;
            }
            folder = folder.GetSubFolder(part, false);
            if (folder == null)
            {
                return null;
            }
        }
        return folder;
    }

    public override IParentItem GetSubFolder(string name, bool quick)
    {
        foreach (IParentItem folder in GetFolders(null, SearchOption.TopDirectoryOnly))
        {
            if (((CloudNode)folder).Name == name)
            {
                return folder;
            }
        }
        return null;
    }

    public override void CreateDirectory(CancelToken token)
    {
        throw new NotSupportedException();
    }

    public override IParentItem CreateDirectory(string name, CancelToken token)
    {
        throw new NotSupportedException();
    }

    public override void Delete(CancelToken token)
    {
        throw new NotSupportedException();
    }

    public override void Rename(string name, CancelToken token)
    {
        throw new NotSupportedException();
    }

    public override void TransferWith(StorageFolder folder, string name, ResumableRangeTracker options)
    {
        throw new NotSupportedException();
    }

    public override void Invalidate()
    {
        items = null;
        _isActual = false;
        SetPopulated(false);
    }

    /// <summary>Archive folders keep no usage snapshot.</summary>
    public override StorageNode CreateNode()
    {
        return null;
    }

    /// <summary>Vaults and archives have no access list.</summary>
    public override CloudClientACL GetACL()
    {
        return null;
    }

    protected override void LoadAcl()
    {
        _acl = null;
    }

    /// <summary>The number of folders and archives in the folder and the archives' size, under the keys a folder summary has.</summary>
    public override Dictionary<string, string> GetFolderSummary(CancelToken state)
    {
        int folders = 0;
        int files = 0;
        long size = 0;
        foreach (CloudNode item in GetItems(state))
        {
            if (item is IParentItem)
            {
                folders++;
            }
            else
            {
                files++;
                size += ((IOFile)item).GetBaseSize();
            }
        }
        Dictionary<string, string> summary = new Dictionary<string, string>();
        summary.Add(App.Strings.StringTable.GetString918(), Convert.ToString(folders));
        summary.Add(App.Strings.StringTable.GetString919(), Convert.ToString(files));
        summary.Add(App.Strings.StringTable.GetString920(), Convert.ToString(size));
        return summary;
    }

    public override void ListIncremental(CancelToken state, IListingConsumer consumer)
    {
        consumer.OnItemsReceived(new ItemsChangedArgs(GetItems(state), true, false));
    }

    public override StorageProviderBase GetAccountContext()
    {
        return account;
    }

    public override CommandExecutor GetOperationWorker()
    {
        return GlacierCommandFactory.GetInstance();
    }

    private static bool Matches(CloudNode item, string pattern)
    {
        return string.IsNullOrEmpty(pattern) || PathHelper.MatchesMask(item.Name, pattern);
    }
}

/// <summary>
/// The root of an archive account: the vaults of each region the account has.
/// </summary>
public class GlacierRootEntry : VaultItem
{
    public GlacierRootEntry(GlacierClientSettings account)
        : base(account, null, null, string.Empty)
    {
        SetKind(ObjectType.VirtualRoot);
    }

    public override string FullPath
    {
        get { return string.Empty; }
    }

    public override ArchiveRecordContext GetVault()
    {
        return null;
    }

    protected override CloudNode[] LoadItems(CancelToken token)
    {
        List<CloudNode> vaults = new List<CloudNode>();
        foreach (StorageKey2 region in GetAccountSettings().GetEntries().Keys)
        {
            foreach (ArchiveRecordContext vault in GetClient().ListJobs(region, token))
            {
                vault.AttachTo(this, GetAccountSettings(), region);
                vaults.Add(vault);
            }
        }
        return vaults.ToArray();
    }

    /// <summary>Makes a vault of that name in the account's first region.</summary>
    public override IParentItem CreateDirectory(string name, CancelToken token)
    {
        StorageKey2 region = null;
        foreach (StorageKey2 key in GetAccountSettings().GetEntries().Keys)
        {
            region = key;
            break;
        }
        GetClient().CreateVault(region, name, token);
        Invalidate();
        ArchiveRecordContext vault = new ArchiveRecordContext(GetAccountSettings(), region, name, null);
        vault.AttachTo(this, GetAccountSettings(), region);
        return vault;
    }
}

/// <summary>
/// The folder layout of an archive account's vaults: a vault shows the folders its archives'
/// paths make (read from the local store).
/// </summary>
public sealed class AlternateItemFactory : ItemFactory
{
    public static readonly AlternateItemFactory Instance = new AlternateItemFactory();

    private AlternateItemFactory()
    {
    }
}

/// <summary>
/// The flat layout of an archive account's vaults: a vault shows all its archives at its root.
/// </summary>
public sealed class DefaultItemFactory : ItemFactory
{
    public static readonly DefaultItemFactory Instance = new DefaultItemFactory();

    private DefaultItemFactory()
    {
    }
}
