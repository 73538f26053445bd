/*
 * Converts between the Datacenter enum, the region names held in StringTable and bucket location
 * values. GetRegionName turns an enum value into its name, while ParseDatacenter and
 * ParseBucketLocation match a name back with ordinal case-insensitive tests, tried top to bottom
 * so the first match wins. Both parsers treat a null or empty name as US. They differ on failure:
 * ParseDatacenter logs a warning and returns Unknown, while ParseBucketLocation throws.
 */
using BucketLocation = BucketLocationNames;
using TorbeRo.Client.IO;
using System;
using App.Strings;

public class DatacenterMapper
{
    private const string US = "US";
    private const string US_WEST_2 = "us-west-2";
    private const string US_EAST_1 = "us-east-1";
    private const string EU = "EU";
    private const string US_WEST_1 = "us-west-1";
    private const string EU_WEST_2 = "eu-west-1";
    private const string EU_WEST_1 = "eu-west-1";
    private const string APAC_SINGAPORE = "ap-southeast-1";
    private const string APAC_TOKIO = "ap-northeast-1";
    private const string APAC_SYDNEY = "ap-southeast-2";
    private const string GOVCLOUD = "us-gov-west-1";
    private const string SA_EAST_1 = "sa-east-1";
    private const string CN_NORTH_1 = "cn-north-1";
    private const string EU_CENTRAL_1 = "eu-central-1";
    private const string UNKNOWN = "Unknown";

    /// <summary>
    /// Maps each listed Datacenter value to its StringTable name; any value without a case,
    /// including Unknown, falls to the default and yields the Unknown region name.
    /// </summary>
    public static string GetRegionName(TorbeRo.S3Client.S3.Datacenter dc)
    {
        switch (dc)
        {
            case TorbeRo.S3Client.S3.Datacenter.US:
                return StringTable.RegionUS();
            case TorbeRo.S3Client.S3.Datacenter.US_WEST_1:
                return StringTable.RegionUSWest1();
            case TorbeRo.S3Client.S3.Datacenter.EU:
                return StringTable.RegionEU();
            case TorbeRo.S3Client.S3.Datacenter.APAC_SINGAPORE:
                return StringTable.RegionAPSingapore();
            case TorbeRo.S3Client.S3.Datacenter.APAC_TOKIO:
                return StringTable.RegionAPTokyo();
            case TorbeRo.S3Client.S3.Datacenter.APAC_SYDNEY:
                return StringTable.RegionAPSydney();
            case TorbeRo.S3Client.S3.Datacenter.GOVCLOUD:
                return StringTable.RegionGovCloud();
            case TorbeRo.S3Client.S3.Datacenter.US_WEST_2:
                return StringTable.RegionUSWest2();
            case TorbeRo.S3Client.S3.Datacenter.SA_EAST_1:
                return StringTable.RegionSAEast1();
            case TorbeRo.S3Client.S3.Datacenter.EU_CENTRAL_1:
                return StringTable.RegionEUCentral1();
            case TorbeRo.S3Client.S3.Datacenter.CN_NORTH_1:
                return StringTable.RegionCNNorth1();
            default:
                return StringTable.RegionUnknown();
        }
    }

    /// <summary>
    /// Returns a LocationResult, typed as KeyBase, for a region name; names that differ only in
    /// letter case reach the same branch.
    /// </summary>
    public static KeyBase ParseBucketLocation(string region)
    {
        // Null or empty counts as US, and because this test comes first, the region.Equals call in
        // the EU branch is never made on null.
        if (string.IsNullOrEmpty(region) || (string.Compare(region, StringTable.RegionUS(), StringComparison.OrdinalIgnoreCase) == 0))
        {
            return new LocationResult(BucketLocation.US);
        }
        else if (string.Compare(region, StringTable.RegionEU(), StringComparison.OrdinalIgnoreCase) == 0 || region.Equals(StringTable.RegionEUAlias(), StringComparison.OrdinalIgnoreCase))
        {
            // EU accepts either the EU name or its alias.
            return new LocationResult(BucketLocation.EU);
        }
        else if (string.Compare(region, StringTable.RegionUSWest1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.USWest);
        }
        else if (string.Compare(region, StringTable.RegionAPSingapore(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.APSoutheast);
        }
        else if (string.Compare(region, StringTable.RegionAPTokyo(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.APNortheast);
        }
        else if (string.Compare(region, StringTable.RegionGovCloud(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.USGovWest);
        }
        else if (string.Compare(region, StringTable.RegionUSWest2(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.USWest2);
        }
        else if (string.Compare(region, StringTable.RegionSAEast1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.SAEast);
        }
        else if (string.Compare(region, StringTable.RegionAPSydney(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.APSoutheast2);
        }
        else if (string.Compare(region, StringTable.RegionEUCentral1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return new LocationResult(BucketLocation.EUCentral);
        }
        else
        {
            // Any name without a branch ends here, including the CN North 1 name that
            // GetRegionName can return; the message is the StringTable format filled with the
            // given region.
            throw new Exception(string.Format(StringTable.InvalidDatacenterMessage(), region));
        }
    }

    /// <summary>
    /// Uses the same matching as ParseBucketLocation but returns the enum and also recognises CN
    /// North 1. Example: a name equal to RegionUSWest2 in any letter case fails the US, EU, US West
    /// 1, Singapore, Tokyo and GovCloud tests and returns US_WEST_2.
    /// </summary>
    public static TorbeRo.S3Client.S3.Datacenter ParseDatacenter(string datecenter)
    {
        // Unlike ParseBucketLocation, the US test here compares with RegionUSAlias, not RegionUS;
        // null or empty still gives US and keeps the EU branch's Equals call off null.
        if (string.IsNullOrEmpty(datecenter) || (string.Compare(datecenter, StringTable.RegionUSAlias(), StringComparison.OrdinalIgnoreCase) == 0))
        {
            return TorbeRo.S3Client.S3.Datacenter.US;
        }
        else if (string.Compare(datecenter, StringTable.RegionEU(), StringComparison.OrdinalIgnoreCase) == 0 || datecenter.Equals(StringTable.RegionEUAlias(), StringComparison.OrdinalIgnoreCase))
        {
            return TorbeRo.S3Client.S3.Datacenter.EU;
        }
        else if (string.Compare(datecenter, StringTable.RegionUSWest1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.US_WEST_1;
        }
        else if (string.Compare(datecenter, StringTable.RegionAPSingapore(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.APAC_SINGAPORE;
        }
        else if (string.Compare(datecenter, StringTable.RegionAPTokyo(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.APAC_TOKIO;
        }
        else if (string.Compare(datecenter, StringTable.RegionGovCloud(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.GOVCLOUD;
        }
        else if (string.Compare(datecenter, StringTable.RegionUSWest2(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.US_WEST_2;
        }
        else if (string.Compare(datecenter, StringTable.RegionSAEast1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.SA_EAST_1;
        }
        else if (string.Compare(datecenter, StringTable.RegionAPSydney(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.APAC_SYDNEY;
        }
        else if (string.Compare(datecenter, StringTable.RegionCNNorth1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.CN_NORTH_1;
        }
        else if (string.Compare(datecenter, StringTable.RegionEUCentral1(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            return TorbeRo.S3Client.S3.Datacenter.EU_CENTRAL_1;
        }
        else
        {
            // Unmatched names do not throw: a warning naming the value is logged and Unknown is
            // returned, so callers must handle Unknown themselves.
            LogFacade.WarnFormat5(StringTable.UnknownDatacenterMessage(), datecenter);
            return TorbeRo.S3Client.S3.Datacenter.Unknown;
        }
    }
}
