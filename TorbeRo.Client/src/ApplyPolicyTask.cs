/// <summary>
/// Execute resolves ItemCache entries for Settings against its parent folder and the holder's
/// owner, then creates the folder from Run().
/// </summary>
public class ApplyPolicyTask : CreateFolderCommand
{
    public ApplyPolicyTask(CachedFolder folder, DataHolder holder, string name)
        : base(folder, holder, name)
    {
    }

    protected override void Execute()
    {
        ItemCache.ResolveFrom(Settings, (StorageFolder)Settings.Parent, ((DataHolder)Status).GetOwner());
        ((StorageFolder)Settings).CreateFolder(Run(), this);
    }
}
