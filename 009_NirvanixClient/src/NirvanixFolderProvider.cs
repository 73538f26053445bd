using System;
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

        // Takes everything from the first slash, so for "a/b/c.txt" the file is looked up as
        // "b/c.txt" inside the folder resolved for "a/b".
        var relativePath = path.Substring(path.IndexOf('/'));
        var retFile = (NirvanixFile)((CommandRequest)api).GetFile(relativePath.TrimStart('/'));

        return retFile;
    }

    public override ItemReference FindItem(string objectPath)
    {
        return ResolveItem(objectPath, false);
    }

    public override CommandRequest GetFolderByPath(string containerPath)
    {
        return OpenPath(containerPath, false);
    }
}
