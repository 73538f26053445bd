using System;
using System.IO;
using TorbeRo.Client.Options;
using ResourceStrings = ResourceText.ResourceStrings;
using IPathProvider = StorageProviderBase;
using CommandRequest = StorageFolder;
using ItemReference = IOFile;

public class NirvanixFolderProvider : IPathProvider
{
    public NirvanixFolderProvider(Settings options) { settings = (NirvanixSettings)options; }

    protected override CommandRequest CreateRootFolder()
    {
        return new CloudFolder(settings);
    }

    /// <summary>
    /// Needs at least one slash after the first character; "a/b.txt" splits into parent "a", while
    /// "/b.txt" or a path with no slash throws.
    /// </summary>
    public override ItemReference ResolveItem(string path, bool isPublic)
    {
        var parentPos = path.LastIndexOf('/');

        if (parentPos <= 0)
            throw new ArgumentException(ResourceStrings.dd());

        var parent = path.Substring(0, parentPos);

        var api = (CloudFolder)OpenPath(parent, isPublic);

        // The name after the last slash, so for "a/b/c.txt" the file is looked up as "c.txt"
        // inside the folder resolved for "a/b".
        var relativePath = path.Substring(parentPos + 1);
        var retFile = (NirvanixFile)((CommandRequest)api).GetFile(relativePath);

        return retFile;
    }

    /// <summary>
    /// The file at "bucket/folder/name" as its folder lists it (its own name is its Path).
    /// </summary>
    public override ItemReference FindItem(string objectPath)
    {
        var parentPos = objectPath.LastIndexOf('/');
        if (parentPos <= 0)
            throw new ArgumentException(ResourceStrings.dd());

        var name = objectPath.Substring(parentPos + 1);
        foreach (ItemReference file in GetFolderByPath(objectPath.Substring(0, parentPos)).SearchFiles(null, SearchOption.TopDirectoryOnly))
        {
            if (file.Path == name)
                return file;
        }
        throw new FileNotFoundException(objectPath, objectPath);
    }

    public override CommandRequest GetFolderByPath(string containerPath)
    {
        return OpenPath(containerPath, false);
    }
}
