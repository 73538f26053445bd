using App.Strings;
using TorbeRo.S3Client.Core;

/// <summary>
/// A region entry of a storage provider.
/// </summary>
public class RegionStorageProvider : Binding
{
    internal RegionStorageProvider(KeyBase key, string label, string tag) : base(key, label, tag)
    {
    }

    public override string Describe
    {
        get
        {
            // The description is the region tag inserted into a format from the string table.
            return string.Format(StringTable.GetRegionDescriptionFormat(), Tag);
        }
    }
}
