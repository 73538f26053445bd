using System.Collections.Generic;
using App.Strings;
using TorbeRo.Client.Options;

/// <summary>
/// Glacier client settings for China
/// </summary>
public class GlacierChinaSettings : GlacierClientSettings
{
    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="refreshSupported">True, if we need refresh settings on send error</param>
    public GlacierChinaSettings(AmazonGlacierChineseSettings settings, bool refreshSupported) : base(settings, refreshSupported)
    {
        // Runs after the base constructor, so this table replaces any set there.
        Init();
    }

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="settings"></param>
    public GlacierChinaSettings(AmazonGlacierChineseSettings settings) : base(settings)
    {
        Init();
    }

    /// <summary>
    /// Holds only the default Glacier key; the comparer casts keys to GlacierKey, so other key
    /// types throw on lookup.
    /// </summary>
    private void Init()
    {
        LocationConstraints = new Dictionary<StorageKey2, StorageClassInfo>(GlacierKey.GetComparer());
        StorageKey2 defaultLocation = new GlacierKey(GlacierKey.GlacierKeyKind.Default);
        LocationConstraints[defaultLocation] = new GlacierClassInfo(defaultLocation, StringTable.GetString532(), StringTable.GetString533());
    }
}
