using System;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;

/// <summary>
/// The calls this part makes on any storage node (005's CloudNode) under its own names: each one
/// is the CloudNode member of that meaning.
/// </summary>
internal static class CloudNodeForms
{
    public static string GetKey(this CloudNode node) { return node.Key; }
    public static string GetName(this CloudNode node) { return node.Name; }
    public static string GetShortName(this CloudNode node) { return node.Name; }
    public static string GetPath(this CloudNode node) { return node.Key; }
    public static string GetFullName(this CloudNode node) { return node.FullPath; }
    public static string Cs(this CloudNode node) { return node.FullPath; }
    public static string ID(this CloudNode node) { return node.Key; }
    public static CloudNode GetParent(this CloudNode node) { return node.Parent; }
    public static IParentItem GetParentFolder(this CloudNode node) { return node.Parent as IParentItem; }
    public static ObjectType GetObjectType(this CloudNode node) { return node.Kind; }
    public static void SetObjectType(this CloudNode node, ObjectType kind) { node.SetKind(kind); }
    public static Settings GetSettings(this CloudNode node) { return node.Settings; }
    public static StorageProviderBase GetAccount(this CloudNode node) { return node.GetChildren(); }
    public static StorageProviderBase GetStorage(this CloudNode node) { return node.GetChildren(); }
    public static CloudClientACL GetAcl(this CloudNode node) { return node.Acl; }

    /// <summary>The bucket a node of this part lives in.</summary>
    public static string GetContainerName(this CloudNode node)
    {
        CloudFolder folder = node as CloudFolder;
        return folder != null ? folder.GetBucketName() : node.Name;
    }

    /// <summary>Whether the node's object exists in the storage (the file and folder classes of this part answer it).</summary>
    public static bool CheckExists(this CloudNode node)
    {
        ArchiveObject file = node as ArchiveObject;
        if (file != null)
        {
            return file.CheckExists();
        }
        IParentItem folder = node as IParentItem;
        if (folder != null)
        {
            return folder.CheckExists;
        }
        throw new NotSupportedException(node.GetType().Name);
    }
}
