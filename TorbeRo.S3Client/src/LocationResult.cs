using System;
using System.Collections.Generic;
using TorbeRo.Client.IO;

/// <summary>
/// A region key of the provider table: a bucket location of 005's BucketLocation, or one of the
/// regional endpoints of an AWS India account (IndiaRegion). Equality, hashing and Value use the
/// kind and the value.
/// </summary>
public class LocationResult : KeyBase
{
    private readonly bool india;
    private readonly int value;

    public LocationResult(BucketLocation location)
    {
        value = (int)location;
    }

    public LocationResult(IndiaRegion region)
    {
        india = true;
        value = (int)region;
    }

    public override int Value()
    {
        return value;
    }

    public override string ToString()
    {
        return india ? ((IndiaRegion)value).ToString() : ((BucketLocation)value).ToString();
    }

    public static IEqualityComparer<KeyBase> CreateComparer()
    {
        return new LocationComparer();
    }

    public override bool Equals(object obj)
    {
        LocationResult other = obj as LocationResult;
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        return india == other.india && value == other.value;
    }

    public override int GetHashCode()
    {
        return india ? ~value : value;
    }

    /// <summary>
    /// Casts both arguments to LocationResult, so any other KeyBase passed in throws an
    /// InvalidCastException.
    /// </summary>
    private class LocationComparer : IEqualityComparer<KeyBase>
    {
        public bool Equals(KeyBase x, KeyBase y)
        {
            return ((LocationResult)x).Equals((LocationResult)y);
        }

        public int GetHashCode(KeyBase obj)
        {
            return ((LocationResult)obj).GetHashCode();
        }
    }
}

/// <summary>
/// The regional endpoints of an AWS India account (S3Storage fills them when the account's cloud
/// type is AwsIndia).
/// </summary>
public enum IndiaRegion
{
    Mumbai,
    Hyderabad,
    Bangalore,
    NorthCalifornia,
    Ireland,
    Singapore,
    Tokyo,
    Chennai,
    Sydney
}

/// <summary>
/// Other names this part gives 005's BucketLocation members (region names): used through
/// `using BucketLocation = BucketLocationNames;` where a file writes them.
/// </summary>
internal static class BucketLocationNames
{
    public const TorbeRo.Client.IO.BucketLocation US = TorbeRo.Client.IO.BucketLocation.US;
    public const TorbeRo.Client.IO.BucketLocation EU = TorbeRo.Client.IO.BucketLocation.EU;
    public const TorbeRo.Client.IO.BucketLocation USWest = TorbeRo.Client.IO.BucketLocation.US_WEST_1;
    public const TorbeRo.Client.IO.BucketLocation APSoutheast = TorbeRo.Client.IO.BucketLocation.APAC_SINGAPORE;
    public const TorbeRo.Client.IO.BucketLocation APNortheast = TorbeRo.Client.IO.BucketLocation.APAC_TOKIO;
    public const TorbeRo.Client.IO.BucketLocation USGovWest = TorbeRo.Client.IO.BucketLocation.GOVCLOUD;
    public const TorbeRo.Client.IO.BucketLocation USWest2 = TorbeRo.Client.IO.BucketLocation.US_WEST_2;
    public const TorbeRo.Client.IO.BucketLocation SAEast = TorbeRo.Client.IO.BucketLocation.SA_EAST_1;
    public const TorbeRo.Client.IO.BucketLocation APSoutheast2 = TorbeRo.Client.IO.BucketLocation.APAC_SYDNEY;
    public const TorbeRo.Client.IO.BucketLocation EUCentral = TorbeRo.Client.IO.BucketLocation.EU_CENTRAL_1;
}
