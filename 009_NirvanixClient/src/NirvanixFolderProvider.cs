using System;
using TorbeRo.Client.Options;
using ResourceStrings = ResourceText.ResourceStrings;

public class NirvanixFolderProvider : IPathProvider
{
    public NirvanixFolderProvider(Settings options) { m_settings = (NirvanixSettings)options; }

    protected override CommandRequest CreateContainer()
    {
        return new CloudFolder(m_settings);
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

        var api = (CloudFolder)ResolveFolder(parent, isPublic);

        // Takes everything from the first slash, so for "a/b/c.txt" the file is looked up as
        // "b/c.txt" inside the folder resolved for "a/b".
        var relativePath = path.Substring(path.IndexOf('/'));
        var retFile = (NirvanixFile)((CommandRequest)api).GetFileReference(relativePath.TrimStart('/'));

        return retFile;
    }
}
