/*
 * Fixed root of an SFTP file system. Its static constructor sets the SBUtils license key once, and
 * it is always a directory with an empty SplitPath.
 */
using Resources2;

public class SftpRootFolder : RemoteItem
{
    static SftpRootFolder()
    {
        SBUtils.__Global.SetLicenseKey(StringTable.GetString461());
    }

    public SftpRootFolder(SftpFileSystem e)
        : base(e, TorbeRo.Client.Properties.Resources.strRoot)
    {
    }

    public override string FullPath
    {
        get { return StringTable.GetString15(); }
    }

    public override bool IsDirectory
    {
        get { return true; }
    }

    public override string[] SplitPath()
    {
        return new string[] { };
    }
}
