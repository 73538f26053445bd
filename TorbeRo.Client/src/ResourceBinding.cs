/*
 * Command that resolves Settings() through ItemCache against its parent folder and the holder's
 * owner, then has that StorageFolder create a folder from Run(), passing itself.
 */
using TorbeRo.Client.Exceptions;
using TorbeRo.Client.Item;
using TorbeRo.Base;
using TorbeRo.Client.Logic;

public class ResourceBinding : CreateFolderCommand
{
    public ResourceBinding(RemoteItem item, DataHolder holder, string name)
        : base(item, holder, name)
    {
    }

    protected override void Execute()
    {
        ItemCache.ResolveFrom(Settings(), (StorageFolder) Settings().Parent(), ((DataHolder) Status()).GetOwner());
        ((StorageFolder) Settings()).CreateFolder(Run(), this);
    }
}
