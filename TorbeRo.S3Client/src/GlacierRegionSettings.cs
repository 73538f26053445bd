/*
 * Builds the region table for Glacier settings: seven fixed regions, each keyed by a
 * BucketLocationKey and paired with a name and description from the string table. In this file,
 * BucketLocation is an alias for BucketLocationNames.
 */
using BucketLocation = BucketLocationNames;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

/// <summary>
/// Glacier client settings
/// </summary>
public class GlacierRegionSettings : GlacierClientSettings
{
    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="refreshSupported">True, if we need refresh settings on send error</param>
    public GlacierRegionSettings(AmazonGlacierSettings settings, bool refreshSupported) : base(settings, refreshSupported)
    {
        // Both constructors run Init after the base constructor. LocationConstraints is then
        // replaced with a new table that holds only these regions.
        Init();
    }

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="settings"></param>
    public GlacierRegionSettings(GlacierSettings settings) : base(settings)
    {
        Init();
    }
    
    private void Init()
    {
        // The comparer casts every key to BucketLocationKey, so lookups in this table must use
        // that key type.
        LocationConstraints = new Dictionary<StorageKey2, StorageClassInfo>(BucketLocationKey.GetComparer());
        // One key object serves both as the dictionary key and as the entry's own Key. Assigning
        // through the indexer overwrites a repeated region, where Add would throw.
        StorageKey2 location = new BucketLocationKey(BucketLocation.APNortheast);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString535(), StringTable.GetString536());
        location = new BucketLocationKey(BucketLocation.APSoutheast2);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString537(), StringTable.GetString538());
        location = new BucketLocationKey(BucketLocation.EUCentral);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString539(), StringTable.GetString540());
        location = new BucketLocationKey(BucketLocation.EU);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString541(), StringTable.GetString542());
        location = new BucketLocationKey(BucketLocation.US);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString543(), StringTable.GetString544());
        location = new BucketLocationKey(BucketLocation.USWest2);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString545(), StringTable.GetString546());
        location = new BucketLocationKey(BucketLocation.USWest);
        LocationConstraints[location] = new BucketLocationInfo(location, StringTable.GetString547(), StringTable.GetString548());
    }
}
