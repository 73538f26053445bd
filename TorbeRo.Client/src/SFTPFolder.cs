/*
 * Represents a folder on the SFTP server. The constructor records its parent and modification
 * time, and FullPath joins the parent's path with this folder's name.
 */
using System;
using TorbeRo.Client.IO;


public class SftpFolder : RemoteItem
{
    public SftpFolder(SftpFileSystem e,
        RemoteItem parentFolder, string direction, DateTime dateModified)
  : base(e, direction)
    {
        this.AssignKind(ObjectType.Folder);
        this.modifiedTime = dateModified;
        this.parent = parentFolder;
    }

    public override string FullPath
    {
        get { return Base64Helper.CombineUnixPaths(Parent.FullPath, Path); }
    }
}
