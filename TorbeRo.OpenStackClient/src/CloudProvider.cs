using System;
using System.IO;
using TorbeRo.Client.Options;
using AuthProvider = IItemResolver;

/// <summary>
/// An OpenStack Swift account: its settings, the sign-in that gives the session token and the
/// storage endpoints, and the folder tree (containers at the root, then the folders and objects
/// inside them).
/// </summary>
public class CloudProvider : StorageProviderBase
{
    private AuthProvider provider;
    private readonly object providerLock = new object();

    public CloudProvider(OpenStackSettings options)
    {
        if (options == null)
        {
            throw new ArgumentNullException("options");
        }
        SetSettings(options);
    }

    public OpenStackSettings Settings
    {
        get { return (OpenStackSettings)GetSettings(); }
    }

    /// <summary>
    /// The sign-in of this account, made on first use and kept, so that its session is shared by
    /// every client of the account.
    /// </summary>
    public AuthProvider Provider
    {
        get
        {
            lock (providerLock)
            {
                if (provider == null)
                {
                    provider = CreateAuthProvider();
                }
                return provider;
            }
        }
    }

    protected virtual AuthProvider CreateAuthProvider()
    {
        OpenStackSettings settings = Settings;
        return new OpenStackTokenProvider(settings.AuthEndpoint, settings.UserName, settings.Tenant, settings.TenantType, settings.ApiKey, settings.AuthType);
    }

    /// <summary>
    /// The endpoint a region name stands for; an OpenStack account uses the names as they are.
    /// </summary>
    public virtual string GetEndpoint(string message)
    {
        return message;
    }

    /// <summary>
    /// The storage URL requests of the region go to: the gateway's address in gateway mode, else
    /// the session's endpoint (its internal URL when the settings ask for one and it has one).
    /// </summary>
    public string GetStorageUrl(string region)
    {
        if (Settings.SGSettings != null)
        {
            return Settings.AuthEndpoint;
        }
        var endpoint = ((EndpointBase)Provider.Resolve(null)).Endpoints(region);
        return Settings.UseInternalUrls ? endpoint.InternalURL ?? endpoint.PublicURL : endpoint.PublicURL;
    }

    protected override StorageFolder CreateRootFolder()
    {
        return new AccountFolder(this);
    }

    /// <summary>
    /// The file at "container/folder/name", without asking the server whether it exists.
    /// </summary>
    public override IOFile ResolveItem(string objectPath, bool isDir)
    {
        int index = objectPath.LastIndexOf(Settings.DefaultPathDelimiter);
        if (index <= 0)
        {
            throw new ArgumentException(objectPath);
        }
        StorageFolder folder = OpenPath(objectPath.Substring(0, index), isDir);
        return folder.GetFile(objectPath.Substring(index + 1));
    }

    /// <summary>
    /// The file at "container/folder/name" as its folder lists it.
    /// </summary>
    public override IOFile FindItem(string objectPath)
    {
        int index = objectPath.LastIndexOf(Settings.DefaultPathDelimiter);
        if (index <= 0)
        {
            throw new ArgumentException(objectPath);
        }
        string name = objectPath.Substring(index + 1);
        foreach (IOFile file in OpenPath(objectPath.Substring(0, index), true).SearchFiles(null, SearchOption.TopDirectoryOnly))
        {
            if (file.Name == name)
            {
                return file;
            }
        }
        throw new FileNotFoundException(objectPath, objectPath);
    }

    /// <summary>
    /// The folder at "container/folder" as its parent lists it (the root is always there); throws
    /// DirectoryNotFoundException when the storage has none.
    /// </summary>
    public override StorageFolder GetFolderByPath(string containerPath)
    {
        char delimiter = Settings.DefaultPathDelimiter;
        string path = containerPath.Trim(delimiter);
        if (path.Length == 0)
        {
            return GetRootFolder();
        }
        int index = path.LastIndexOf(delimiter);
        StorageFolder parent = index < 0 ? GetRootFolder() : OpenPath(path.Substring(0, index), true);
        parent.ClearCache();
        string name = path.Substring(index + 1);
        foreach (StorageFolder folder in parent.SearchFolders(null, SearchOption.TopDirectoryOnly))
        {
            if (folder.Name == name)
            {
                return folder;
            }
        }
        throw new DirectoryNotFoundException(containerPath);
    }
}
