/*
 * Storage provider over the local file system, built from PhysicalFileSettings. It maps paths to
 * LocalFile and LocalFolder objects and checks for a directory only where a lookup requires an
 * existing one.
 */
using System.IO;
using TorbeRo.Client.Options;

using TorbeRo.Base.Cloud;
using TorbeRo.Base.Cloud.Native;

using TorbeRo.Client.Cloud;
using TorbeRo.Client.Managers;

public partial class LocalInstance : StorageProviderBase
{
    public LocalInstance(Settings settings) : base()
    {
        // The cast throws InvalidCastException for any other settings type.
        physicalSettings = (PhysicalFileSettings) settings;
    }

    protected override StorageFolder CreateRootFolder()
    {
        return new LocalFolder(physicalSettings);
    }

    public override IOFile ResolveItem(string path, bool create)
    {
        LocalFile rootDirectory = new LocalFile(physicalSettings, path);

        return rootDirectory;
    }
    public override StorageFolder OpenPath(string path, bool create)
    {
        // With create set, the folder object is built straight from the path, bypassing resolution
        // from the root folder.
        if (create)
        {
            return new LocalFolder(GetSettings(), path);
        }
        return GetRootFolder().ResolvePath(path, create);
    }

    public override IOFile FindItem(string path)
    {
        LocalFile rootDirectory = new LocalFile(GetSettings(), path);
        // FindItem throws FileNotFoundException unless the path is a directory.
        if (!rootDirectory.IsDirectory)
        {
            throw new FileNotFoundException(Resources2.StringTable.GetString437(), path);
        }

        return rootDirectory;
    }

    public override StorageFolder GetFolderByPath(string path)
    {
        // A path equal to this string-table value yields a fresh root folder with no existence
        // check.
        if (path == Resources2.StringTable.GetString405())
        {
            return CreateRootFolder();
        }

        LocalFolder folder = new LocalFolder(GetSettings(), path);
        if (!folder.IsDirectory)
        {
            throw new DirectoryNotFoundException(string.Format(Resources2.StringTable.GetString438(), path));
        }

        return folder;
    }
}
