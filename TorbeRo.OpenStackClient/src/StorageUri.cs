/*
 * Parses and prints storage paths that may carry a region ahead of a data center and a container.
 * Parse requires the string-table prefix, splits once on the settings' region separator, then
 * splits the rest once on the base class Separator. The region is stored with the separator it was
 * parsed with, so ToPathString can write it back. A string without the region separator is split
 * by the base helpers.
 */
using System;
using System.Text;
using App.Text;
using TorbeRo.Client.Options;
using StorageUrlBase = DelimitedPath;

internal class StorageUri : StorageUrlBase
{
    private string region;
    private string separator;

    private StorageUri(string region, string dataCenter, string container, string separator)
        : base(dataCenter, container)
    {
        // A region needs a non-empty separator so it can be written back out; a path without a
        // region needs none.
        if (region != null && string.IsNullOrEmpty(separator))
        {
            throw new ArgumentException(StringTable.GetString157());
        }

        this.separator = separator;
        this.region = region;
    }

    public static StorageUri Parse(string str, OpenStackSettings options)
    {
        if (string.IsNullOrEmpty(str))
            throw new ArgumentNullException(StringTable.GetString158());
        if (!str.StartsWith(StringTable.GetString101()))
            throw new ArgumentException(StringTable.GetString159());

        // A one-character string that passed the prefix check gives a path with no region, root or
        // remainder.
        if (str.Length == 1)
            return new StorageUri(null, null, null, options.RegionSeparator);

        string[] splits = str.Split(new String[] { options.RegionSeparator }, 2, StringSplitOptions.None);

        // No region separator was found, so the root and remainder come from the base helpers
        // applied to the whole string, and no separator is stored.
        if (splits.Length == 1)
        {
            var end = ExtractRoot(str, Separator);
            var p = ExtractRemainder(str, Separator);

            return new StorageUri(null, end, p, null);
        }

        // Lengths 0 and 1 both mean there is no region text before the separator, because the
        // region is splits[0] with its first character removed.
        if (splits[0].Length == 0)
            throw new ArgumentException(string.Format(StringTable.GetString160(), str));

        if (splits[0].Length == 1)
            throw new ArgumentException(string.Format(StringTable.GetString160(), str));

        // For prefix + "eu" + region separator + "dc" + Separator + "c", the region is "eu", the
        // root is "dc" and the remainder is "c".
        string region = splits[0].Substring(1);
        string[] imageSplits = splits[1].Split(new char[] { Separator }, 2);

        // No Separator follows the region: empty text gives a region-only path, and any other text
        // becomes the root with no remainder.
        if (imageSplits.Length == 1)
        {
            if (imageSplits[0].Length == 0)
            {
                return new StorageUri(region, null, null, options.RegionSeparator);
            }

            return new StorageUri(region, imageSplits[0], null, options.RegionSeparator);
        }

        // A Separator directly after the region separator means an empty root, which is rejected.
        if (imageSplits[0].Length == 0)
            throw new ArgumentException(string.Format(StringTable.GetString160(), str));

        // A trailing Separator leaves an empty remainder, which is stored as null.
        return new StorageUri(region, imageSplits[0], imageSplits[1] == string.Empty ? null : imageSplits[1], options.RegionSeparator);
    }

    public override string ToPathString()
    {
        // Writes the prefix, then the region and its separator, then the root and Separator, then
        // the remainder. A root with no remainder therefore keeps its trailing Separator.
        var sb = new StringBuilder(StringTable.GetString101());

        if (region != null)
        {
            sb.Append(GetRegion()).Append(GetSeparator());
        }

        if (GetRoot() != null)
        {
            sb.Append(GetRoot()).Append(Separator);
        }

        if (GetRemainder() != null)
        {
            sb.Append(GetRemainder());
        }

        return sb.ToString();
    }

    public override bool IsEmpty()
    {
        return region == null && GetRoot() == null && GetRemainder() == null;
    }

    public string GetRegion()
    {
        return region;
    }

    public string GetSeparator()
    {
        return separator;
    }

    public bool HasRegion()
    {
        return region != null;
    }
}
