/*
 * Entry for one bucket region; its description is the stored text placed into a format string from
 * the string table.
 */
using App.Strings;

public class BucketLocationInfo : StorageClassInfo
{
    internal BucketLocationInfo(StorageKey2 key, string name, string description)
        : base(key, name, description)
    {
    }

    public override string GetDescription
    {
        get { return string.Format(StringTable.GetString549(), Description); }
    }
}
