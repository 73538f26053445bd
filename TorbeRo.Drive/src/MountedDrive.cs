/*
 * Represents the mounted drive: it owns the CachedFolder root, its version and its label, and
 * tracks the drive letter and mount state; the letter can be read only while mounted.
 */
using System;
using TorbeRo.Drive.Options;
using TorbeRo.Client.Command;
using TorbeRo.Base;

public class MountedDrive : DriveBase
{
    private char driveLetter;
    private bool mounted;
    private CachedFolder rootFolder;
    private readonly uint version;
    private string label;
    protected override FolderBase GetRootFolder() { return rootFolder; }
    public uint RawVersion()
    {
        return version;
    }

    /// <summary>
    /// The high and low 16 bits are printed as unpadded hex and joined, e.g. 0x00020001 gives "21"
    /// and 0x000A000B gives "AB".
    /// </summary>
    public string VersionText()
    {
        return string.Format("{0:X}{1:X}", (version & 0xFFFF0000) >> 16, version & 0xFFFF);
    }
    public MountedDrive(IDataSource source, string rootPath, CacheSettings settings, uint driveVersion, string driveLabel, bool enabled = true):base(false)
    {
        if (source == null)
        {
            throw new ArgumentNullException("driver");
        }
        // Labels longer than 33 characters are rejected; a null label becomes empty.
        if (driveLabel != null && driveLabel.Length > 33)
        {
            throw new ArgumentOutOfRangeException();
        }
        label = driveLabel ?? string.Empty;
        // version is set before the root folder is built, because CachedFolder's constructor calls
        // VersionText to name its cache directory.
        version = driveVersion;
        rootFolder = new CachedFolder(source, rootPath, settings, this);
    }
    public char GetDriveLetter()
    {
        if (!mounted)
        {
            throw new ApplicationException();
        }
        return driveLetter;
    }

    protected override void SetDriveLetter(string mountPoint)
    {
        // Only mount points longer than one character are checked to start with a letter from A to
        // Z. The stored letter is the upper-cased first character, and the root folder's store is
        // then flushed.
        if (mountPoint.Length != 1)
        {
            if (char.ToUpper(mountPoint[0]) < 'A' || char.ToUpper(mountPoint[0]) > 'Z')
            {
                throw new ArgumentOutOfRangeException("mountPointFolderPath");
            }
        }
        driveLetter = char.ToUpper(mountPoint[0]);
        base.SetDriveLetter(mountPoint);
        rootFolder.RefreshCache(driveLetter);
    }
    protected override void Mount()
    {
        // The flag is set before base.Mount and cleared before base.Unmount, so GetDriveLetter
        // succeeds inside base mounting and throws inside base unmounting.
        mounted = true;
        base.Mount();
    }

    protected override void Unmount()
    {
        mounted = false;
        base.Unmount();
    }
    protected override string GetDescription()
    {
        return "{0}: - mount point folder";
    }

    protected override uint GetVersion()
    {
        return version;
    }

    protected override string GetLabel()
    {
        return label;
    }

    protected override ItemProperties2 CreateDefaultInfo()
    {
        var cfsCBFS = new ItemProperties2();
        cfsCBFS.TotalSpace = 5629499534213120L;
        cfsCBFS.FreeSpace = 5629499534213120L;
        return cfsCBFS;
    }
    protected override void SetLabel(string newLabel)
    {
        throw ErrorFactory.AccessDenied();
    }
}
