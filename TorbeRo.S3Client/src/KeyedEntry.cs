/*
 * A storage-class entry whose GetDescription inserts the stored Description into a table format
 * string.
 */
using App.Strings;

public class KeyedEntry : StorageClassInfo
{
	internal KeyedEntry(StorageKey2 key, string name, string description)
		: base(key, name, description)
	{
	}

	public override string GetDescription
	{
		get
		{
			return string.Format(StringTable.GetString606(), Description);
		}
	}
}
