/*
 * Glacier settings whose storage-class table holds only a Standard tier entry, keyed by TierKey.
 */
using System.Collections.Generic;

using App.Strings;
using TorbeRo.Client.Options;

public class LeoNovusGlacierSettings : GlacierClientSettings
{
	public LeoNovusGlacierSettings(LeoNovusSettings settings, bool enabled)
		: base((GlacierSettings)settings, enabled)
	{
		// The comparer casts keys to TierKey, so only TierKey keys may be added or looked up.
		StorageClasses = new Dictionary<StorageKey2, StorageClassInfo>(TierKey.CreateComparer());
		StorageKey2 key = new TierKey(TierKey.TierKind.Standard);
		StorageClasses[key] = new KeyedEntry(key, StringTable.GetString607(), StringTable.GetString544());
	}
}
