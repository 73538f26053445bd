/*
 * Holds one side of a comparison: a folder and an optional file whose last-write time is loaded
 * lazily and cached truncated to whole seconds. The loaded flag, exposed as IsFolder, records that
 * a load was attempted. ModifiedTime loads once, then serves the cache, and gives
 * DateTime.MinValue when there is no file. Md5Hash returns the file's etag, and IsPlaceholder and
 * IsCloudStorage classify the file for CompareHelper.
 */
using TorbeRo.Base;
using TorbeRo.Base.FileSystem;
using TorbeRo.Base.Xml;


using System;
public class FileState
{
    public FileState(StorageFolder e, IOFile f)
    {
        Source(e);
        Target(f);
    }

    public StorageFolder Source()
    {
        return source;
    }

    public void Source(StorageFolder e)
    {
        source = e;
    }

    public IOFile Target()
    {
        return target;
    }

    public void Target(IOFile e)
    {
        target = e;
    }

    public bool IsFolder()
    {
        return loaded;
    }

    public void IsFolder(bool e)
    {
        loaded = e;
    }

    public DateTime ModifiedTime()
    {
        if (!IsFolder())
        {
            LoadModifiedTime();
        }
        // Still null when Target is null, so MinValue is returned.
        if (modifiedTime != null)
        {
            return (DateTime) modifiedTime;
        }
        return DateTime.MinValue;
    }

    public bool IsPlaceholder()
    {
        return Target() != null && (Target().IsCompressed() || Target().IsEncrypted());
    }

    public void LoadModifiedTime()
    {
        // Set even when there is no file, so later calls do not retry the load. Replacing Target
        // afterwards does not refresh the cached time.
        IsFolder(true);
        if (Target() != null && modifiedTime == null)
        {
            DateTime dh = Target().GetLastWriteTime();
            // Drops sub-second parts, e.g. 12:30:45.678 becomes 12:30:45. This constructor also
            // leaves Kind as Unspecified.
            modifiedTime = new DateTime(dh.Year, dh.Month, dh.Day, dh.Hour, dh.Minute, dh.Second);
        }
    }

    public String ModifiedText()
    {
        if (modifiedTime != null)
        {

            // Does not trigger a load, so it is empty until ModifiedTime or LoadModifiedTime has
            // run with a file.
            return modifiedTime.ToString();
        }
        return String.Empty;
    }

    public string Md5Hash()
    {
        if (Target() != null)
        {
            return Target().GetEtag();
        }
        return null;
    }

    public bool IsCloudStorage()
    {
      return Target() != null && Target().Settings != null && (Target().Settings.CloudType == TorbeRo.Base.CloudType.S3 || Target().Settings.CloudType == TorbeRo.Base.CloudType.Azure);
    }

    private StorageFolder source;

    private IOFile target;

    private bool loaded;

    private DateTime? modifiedTime;
}
