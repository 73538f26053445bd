/*
 * Entry for a Glacier storage class; its description is the stored text placed into its own format
 * string from the string table.
 */
using App.Strings;

public class GlacierClassInfo : StorageClassInfo
{
    internal GlacierClassInfo(StorageKey2 key, string name, string description)
        : base(key, name, description)
    {
    }

    public override string GetDescription
    {
        get { return string.Format(StringTable.GetString534(), Description); }
    }
}
