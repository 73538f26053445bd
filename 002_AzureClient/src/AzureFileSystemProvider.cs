using TorbeRo.AzureClient.Properties;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using System;
using System.IO;

/// <summary>
/// Resolves paths against blob storage and adds shared folders. Service properties are fetched once
/// and then cached.
/// </summary>
public class AzureFileSystemProvider : IRequest
{
    private ServiceProperties serviceProperties;

    public AzureFileSystemProvider(TorbeRo.Client.Options.Settings settings)
    {
        this.BTL = settings;
    }

    protected override IOTargetObject CreateFolder()
    {
        return new CloudItem(this.BTL);
    }

    public bool TryAddSharedFolder(string newPath, bool bIsUrl, out Exception ex)
    {
        ex = null;
        // Comparison against the shared list uses that list's own Contains. The owned-container
        // check below ignores case.
        if (((AzureSettings) this.BTL).SharedToMe.Contains(newPath))
        {
            ex = new Exception(string.Format(Resources.strAlreadyAdded, newPath));
            return false;
        }
        foreach (IOTargetObject item in this.CreateFolder().C())
        {
            if (((IEntry) item).ad().Equals(newPath, StringComparison.CurrentCultureIgnoreCase))
            {
                ex = new Exception(string.Format(Resources.strYouAreOwner, new object[0]));
                return false;
            }
        }
        BlobStorageClient client = ClientFactory.CreateClient(this.BTL);
        bool flag = false;
        try
        {
            // A failure here is returned through ex with false rather than thrown.
            flag = client.B(newPath);
        }
        catch (Exception exception)
        {
            ex = exception;
            flag = false;
        }
        return flag;
    }

    public ServiceProperties GetRoot()
    {
        // The first call fetches the properties and later calls reuse the cached object, so later
        // changes on the service are not seen.
        if (this.serviceProperties == null)
        {
            BlobStorageClient client = ClientFactory.CreateClient(this.BTL);
            this.serviceProperties = client.A(this.BTL);
        }
        return this.serviceProperties;
    }

    public aD CreateFolderView()
    {
        return new aD(this);
    }

    public IOTargetObject CreateFileItem(string name)
    {
        IOTargetObject item = new ContainerRoot(this.BTL, name);
        ((IEntry) item).BRK = this.CreateFolder();
        return item;
    }

    public override IFileInfo GetEntry(string url, bool IsAbsoluteUrl)
    {
        // The URL needs a slash after position 0. For "box/a.txt" the container is "box" and the
        // file is "a.txt".
        int index = url.LastIndexOf('/');
        if (index <= 0)
        {
            throw new ArgumentException(Localization.ServiceNames.Et());
        }
        string containerName = url.Substring(0, index);
        CloudItem container = (CloudItem) this.EZ(containerName, IsAbsoluteUrl);
        string fileName = url.Substring(url.LastIndexOf('/'));
        return (BlobItem) container.CreateFileReference(fileName.TrimStart(new char[] { '/' }));
    }

    public override IFileInfo GetExistingEntry(string url)
    {
        IFileInfo objectByName = this.GetEntry(url, true);
        if (!((IEntry) objectByName).aK())
        {
            throw new FileNotFoundException(Localization.ServiceNames.EU(), url);
        }
        return objectByName;
    }

    public override IOTargetObject OpenFolder(string path)
    {
        bool flag = false;
        BlobStorageClient client = ClientFactory.CreateClient(base.A());
        Ii dl = Ii.A(path);
        try
        {
            // The root path returns the provider root. A path with only a container checks that
            // container and opens it.
            if (dl.dw())
            {
                return base.a();
            }
            if (dl.b() == null)
            {
                client.D(dl.B(), null);
                return new ContainerRoot(base.A(), dl.B());
            }
            string str = dl.b();
            // Ensures a trailing delimiter so that the listing matches only items inside the
            // folder. With "/", "dir" becomes "dir/".
            if (!str.EndsWith(Localization.ServiceNames.g()))
            {
                str = str + base.A().DefaultPathDelimiter;
            }
            // Asks for at most one item. Any result proves the prefix exists; an empty result
            // means the folder is missing.
            ReadOnlyList<IBlobEntry> list = client.A(dl.B(), str, null, 1, null, null).Items();
            if (list.Count == 0)
            {
                throw new DirectoryNotFoundException(string.Format(Localization.ServiceNames.Eu(), dl.dW()));
            }
            // If the first key differs from the prefix itself, the folder exists only as a prefix
            // of other blobs and is marked as a folder.
            if (list[0].A() != str)
            {
                flag = true;
            }
            CloudItem container = new CloudItem(base.A(), dl.B(), str);
            if (flag)
            {
                ((IEntry) container).a(ObjectType.Folder);
            }
            return container;
        }
        catch (Exception exception)
        {
            // A 404 from the service becomes a DirectoryNotFoundException. All other errors are
            // rethrown unchanged.
            if (exception is Status404Exception)
            {
                throw new DirectoryNotFoundException(string.Format(Localization.ServiceNames.Eu(), dl.dW()));
            }
            throw;
        }
    }
}
