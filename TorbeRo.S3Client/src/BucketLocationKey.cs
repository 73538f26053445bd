/*
 * Keys a region table by one BucketLocation value. Equality, hashing, GetIndex and ToString all
 * come from that value, so two keys for the same region are interchangeable. Parse turns an enum
 * name back into a key.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Client.IO;

public class BucketLocationKey : StorageKey2
{
    public BucketLocationKey(BucketLocation location)
    {
        Location = location;
    }

    public override int GetIndex()
    {
        return (int)Location;
    }

    public static StorageKey2 Parse(string value)
    {
        // Enum.Parse is case-sensitive here and throws ArgumentException for text that is not a
        // BucketLocation member, so text from ToString round-trips.
        BucketLocation location = (BucketLocation)Enum.Parse(typeof(BucketLocation), value);
        return new BucketLocationKey(location);
    }

    public override string ToString()
    {
        return Location.ToString();
    }

    public static IEqualityComparer<StorageKey2> GetComparer()
    {
        return new BucketLocationComparer();
    }

    public BucketLocation Location { get; private set; }

    public override bool Equals(object obj)
    {
        BucketLocationKey other = obj as BucketLocationKey;
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        return Location == other.Location;
    }

    public override int GetHashCode()
    {
        return Location.GetHashCode();
    }

    private class BucketLocationComparer : IEqualityComparer<StorageKey2>
    {
        public bool Equals(StorageKey2 x, StorageKey2 y)
        {
            // Both arguments are cast, so a dictionary using this comparer must hold only
            // BucketLocationKey keys; any other StorageKey2 type throws InvalidCastException.
            return ((BucketLocationKey)x).Location == ((BucketLocationKey)y).Location;
        }

        public int GetHashCode(StorageKey2 obj)
        {
            return ((BucketLocationKey)obj).Location.GetHashCode();
        }
    }
}
