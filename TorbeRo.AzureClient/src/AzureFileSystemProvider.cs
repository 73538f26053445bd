/*
 * A storage provider that maps folder paths and item URLs onto containers and blobs, using a
 * BlobStorageClient created from the settings for each call. The root folder is a CloudItem and
 * containers are ContainerRoot objects. Folders below a container are CloudItems, found by listing
 * blobs under a delimiter-ended prefix. Only the service properties are kept between calls.
 */
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using System;
using System.IO;
using IBlobEntry = ObjectEntry;
using IEntry = CloudNode;
using IFileInfo = IOFile;
using IOTargetObject = StorageFolder;
using IRequest = StorageProviderBase;

public class AzureFileSystemProvider : IRequest
{
    private ServiceProperties serviceProperties;

    public AzureFileSystemProvider(TorbeRo.Client.Options.Settings settings)
    {
        this.settings = settings;
    }

    protected override IOTargetObject CreateRootFolder()
    {
        return new CloudItem(this.settings);
    }

    /// <summary>
    /// Fails with an explanatory exception when the path is already in SharedToMe, or when it
    /// matches one of the root's own subfolders, ignoring case under the current culture. Otherwise
    /// the result is CheckContainer's answer, and any exception it throws comes back in ex with
    /// false. The settings must be AzureSettings for the cast.
    /// </summary>
    public bool TryAddSharedFolder(string newPath, bool bIsUrl, out Exception ex)
    {
        ex = null;
        if (((AzureSettings) this.settings).SharedToMe.Contains(newPath))
        {
            ex = new Exception(string.Format(Resources.strAlreadyAdded, newPath));
            return false;
        }
        foreach (IOTargetObject item in this.CreateRootFolder().GetSubFolders())
        {
            if (((IEntry) item).Name.Equals(newPath, StringComparison.CurrentCultureIgnoreCase))
            {
                ex = new Exception(string.Format(Resources.strYouAreOwner, new object[0]));
                return false;
            }
        }
        BlobStorageClient client = ClientFactory.CreateClient(this.settings);
        bool flag = false;
        try
        {
            flag = client.CheckContainer(newPath);
        }
        catch (Exception exception)
        {
            ex = exception;
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// The first call asks the client, and later calls return the stored object without asking
    /// again.
    /// </summary>
    public ServiceProperties GetRoot()
    {
        if (this.serviceProperties == null)
        {
            BlobStorageClient client = ClientFactory.CreateClient(this.settings);
            this.serviceProperties = client.GetServiceProperties(this.settings);
        }
        return this.serviceProperties;
    }

    public FolderView CreateFolderView()
    {
        return new FolderView(this);
    }

    public IOTargetObject CreateFileItem(string name)
    {
        // Each call creates a new container and a new root CloudItem as its parent.
        IOTargetObject item = new ContainerRoot(this.settings, name);
        ((IEntry) item).parent = this.CreateRootFolder();
        return item;
    }

    /// <summary>
    /// Splits at the last '/': for "docs/sub/a.txt" the container path is "docs/sub" and the file
    /// name is "a.txt" once the leading '/' is trimmed. No '/', or one only at index 0, gives
    /// ArgumentException.
    /// </summary>
    public override IFileInfo ResolveItem(string url, bool IsAbsoluteUrl)
    {
        int index = url.LastIndexOf('/');
        if (index <= 0)
        {
            throw new ArgumentException(Localization.ServiceNames.Et());
        }
        string containerName = url.Substring(0, index);
        CloudItem container = (CloudItem) this.OpenPath(containerName, IsAbsoluteUrl);
        string fileName = url.Substring(url.LastIndexOf('/'));
        return (BlobItem) container.GetFile(fileName.TrimStart(new char[] { '/' }));
    }

    public override IFileInfo FindItem(string url)
    {
        IFileInfo objectByName = this.ResolveItem(url, true);
        if (!((IEntry) objectByName).IsDirectory)
        {
            throw new FileNotFoundException(Localization.ServiceNames.EU(), url);
        }
        return objectByName;
    }

    public override IOTargetObject GetFolderByPath(string path)
    {
        bool flag = false;
        BlobStorageClient client = ClientFactory.CreateClient(base.GetSettings());
        DelimitedPath dl = DelimitedPath.Parse(path);
        try
        {
            if (dl.IsEmpty())
            {
                return base.GetRootFolder();
            }
            // A path with only a root part probes the container with GetContainerAccess, so a
            // missing one raises a 404 that the catch turns into DirectoryNotFoundException.
            if (dl.GetRemainder() == null)
            {
                client.GetContainerAccess(dl.GetRoot(), null);
                return new ContainerRoot(base.GetSettings(), dl.GetRoot());
            }
            string str = dl.GetRemainder();
            // The end is tested against the g() value, but the configured DefaultPathDelimiter is
            // what gets appended.
            if (!str.EndsWith(Localization.ServiceNames.g()))
            {
                str = str + base.GetSettings().DefaultPathDelimiter;
            }
            // Asks for a single blob under the folder prefix; an empty result means nothing exists
            // below it.
            ReadOnlyList<BlobProperties> list = client.GetStorageBlobList(dl.GetRoot(), str, null, 1, null, null).Items;
            if (list.Count == 0)
            {
                throw new DirectoryNotFoundException(string.Format(Localization.ServiceNames.Eu(), dl.ToPathString()));
            }
            // A first key other than the prefix itself means no blob stands for the folder, only
            // deeper ones, so it is marked VirtualFolder: with prefix "a/b/" and first key
            // "a/b/c.txt" the folder is virtual.
            if (list[0].GetKey() != str)
            {
                flag = true;
            }
            CloudItem container = new CloudItem(base.GetSettings(), dl.GetRoot(), str);
            if (flag)
            {
                ((IEntry) container).SetKind(ObjectType.VirtualFolder);
            }
            return container;
        }
        catch (Exception exception)
        {
            // Only 404s are translated; everything else, including the DirectoryNotFoundException
            // raised inside the try, is rethrown with its stack.
            if (exception is Status404Exception)
            {
                throw new DirectoryNotFoundException(string.Format(Localization.ServiceNames.Eu(), dl.ToPathString()));
            }
            throw;
        }
    }
}

/// <summary>
/// The view of a provider's folders that CreateFolderView hands out. Nothing in this part reads
/// more from it than the provider it was made for.
/// </summary>
public class FolderView
{
    private readonly StorageProviderBase m_provider;

    public FolderView(StorageProviderBase provider)
    {
        m_provider = provider;
    }

    public StorageProviderBase Provider
    {
        get { return m_provider; }
    }
}
