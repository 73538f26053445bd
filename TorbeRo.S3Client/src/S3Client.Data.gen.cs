/*
 * Parses S3-style XML listing responses into result objects, one parser for object version
 * listings and one for bucket listings. Both walk an XML reader node by node and fill local fields
 * from matching elements. They keep recomputing the common prefixes with the listing prefix put in
 * front, and build the result when the closing root element is reached. VersionsResultParser reads
 * the whole stream first and throws ClientLibException if that closing element never appears.
 * BucketListResultImpl.Parse2 returns whatever it has gathered when the reader runs out, and
 * BucketListResultParser simply hands its reader to Parse2.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Properties;

/// <summary>
/// Gives the versions parser a concrete InternalListVersionsResult; all eleven arguments are
/// forwarded unchanged to the base constructor.
/// </summary>
internal class VersionsResultImpl : InternalListVersionsResult
{
    public VersionsResultImpl(string name, string prefix, string keyMarker, string versionIdMarker, string nextKeyMarker, string nextVersionIdMarker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<ObjectVersion> versions, IEnumerable<string> commonPrefixes) : base (name, prefix, keyMarker, versionIdMarker, nextKeyMarker, nextVersionIdMarker, maxKeys, isTruncated, delimiter, versions, commonPrefixes)
    {
    }
}

/// <summary>
/// Supplies the factory methods used for version listings and overrides Parse with a reader loop of
/// its own.
/// </summary>
internal class VersionsResultParser : ListVersionsResultParser
{
    /// <summary>
    /// Every entry built here is an ObjectVersionEntry, whose IsDeleteMarker always reports false.
    /// </summary>
    protected override ObjectVersion CreateVersion(string key, DateTime lastModified, string eTag, long size, string storageClass, ACLPrincipal owner)
    {
        return new ObjectVersionEntry(key, lastModified, eTag, size, storageClass, owner);
    }

    /// <summary>
    /// Parse calls this once the closing element is seen, passing the prefixed common prefixes
    /// rather than the raw ones.
    /// </summary>
    protected override InternalListVersionsResult CreateResult(string name, string prefix, string keyMarker, string versionIdMarker, string nextKeyMarker, string nextVersionIdMarker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<ObjectVersion> versions, IEnumerable<string> commonPrefixes)
    {
        return new VersionsResultImpl(name, prefix, keyMarker, versionIdMarker, nextKeyMarker, nextVersionIdMarker, maxKeys, isTruncated, delimiter, versions, commonPrefixes);
    }

    public override InternalListVersionsResult Parse(Stream stream)
    {
        string name = null,
                prefix = null,
                keyMarker = null,
                versionIdMarker = null,
                nextKeyMarker = null,
                nextVersionIdMarker = null;
        // int.MinValue is what the result carries when no element matches
        // StringTable.MaxKeysTag().
        int maxKeys = int.MinValue;
        bool isTruncated = false;
        string delimiter = null;
        List<ObjectVersion> versions = new List<ObjectVersion>();
        List<string> commonPrefixes = new List<string>();
        // Raw entries collect in commonPrefixes; fullCommonPrefixes holds them with the listing
        // prefix in front, and only that list reaches the result.
        List<string> fullCommonPrefixes = new List<string>();

        string xmlDocument;
        // The whole body is buffered as a string before parsing, and disposing the StreamReader
        // also closes the caller's stream, so it cannot be read again afterwards.
        using (var sr = new StreamReader(stream)) { xmlDocument = sr.ReadToEnd(); }
        using (var strReader = new StringReader(xmlDocument))
        {
            using (var xmlReader = new XmlTextReader(strReader))
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // Elements are matched by exact, case-sensitive name against StringTable
                        // values, and unmatched ones are skipped. Text that int.Parse or
                        // bool.Parse cannot read throws FormatException out of Parse. Elements
                        // matching either GetString146() or DeleteMarkerTag() go through
                        // ParseVersion and are appended in document order.
                        if (xmlReader.Name == StringTable.NameTag()) { name = ByteFormatter.ReadElementText(xmlReader); }
                        else if (xmlReader.Name == StringTable.GetString243()) { prefix = ByteFormatter.ReadElementText(xmlReader); }
                        else if (xmlReader.Name == StringTable.KeyMarkerTag()) { keyMarker = ByteFormatter.ReadElementText(xmlReader); }
                        else if (xmlReader.Name == StringTable.VersionIdMarkerTag()) { versionIdMarker = ByteFormatter.ReadElementText(xmlReader); }
                        else if (xmlReader.Name == StringTable.NextKeyMarkerTag()) { nextKeyMarker = ByteFormatter.ReadElementText(xmlReader); }
                        else if (xmlReader.Name == StringTable.NextVersionIdMarkerTag()) { nextVersionIdMarker = ByteFormatter.ReadElementText(xmlReader); }
                        else if (xmlReader.Name == StringTable.MaxKeysTag()) { maxKeys = int.Parse(ByteFormatter.ReadElementText(xmlReader)); }
                        else if (xmlReader.Name == StringTable.IsTruncatedTag()) { isTruncated = bool.Parse(ByteFormatter.ReadElementText(xmlReader)); }
                        else if (xmlReader.Name == StringTable.DelimiterTag()) { delimiter = ByteFormatter.ReadElementText(xmlReader); }
                        else if (ByteFormatter.IsOneOf(xmlReader.Name, new object[] { StringTable.GetString146(), StringTable.DeleteMarkerTag() })) { versions.Add(ParseVersion(xmlReader)); }
                        else if (xmlReader.Name == StringTable.CommonPrefixesTag()) { commonPrefixes.AddRange(ParseCommonPrefixes(xmlReader)); }
                    }

                    // The prefixed list is rebuilt after every node, so it reflects the final
                    // prefix value whether that element comes before or after the common prefixes.
                    // Example: prefix photos/ and common prefix raw/ give photos/raw/. With a null
                    // or empty prefix, StringTable.GetString198() is put in front instead.
                    fullCommonPrefixes.Clear();
                    foreach (var commonPrefix in commonPrefixes)
                    {
                        fullCommonPrefixes.Add((string.IsNullOrEmpty(prefix) ? StringTable.GetString198() : prefix) + commonPrefix);
                    }

                    // This is the only successful exit, and nothing after the closing element is
                    // read.
                    if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == StringTable.ListVersionsResultTag())
                    {
                        return CreateResult(
                            name,
                            prefix,
                            keyMarker,
                            versionIdMarker,
                            nextKeyMarker,
                            nextVersionIdMarker,
                            maxKeys,
                            isTruncated,
                            delimiter,
                            versions,
                            fullCommonPrefixes);
                    }
                }
            }
        }

        // Reached when the reader runs out before the closing element, as with a cut-off body or
        // one with a different root.
        throw ClientLibException.Create(Resources.strFailedParsListBucketResult);
    }
}

/// <summary>
/// Concrete InternalListBucketResult whose static Parse2 performs the bucket-listing parse and
/// decides the marker stored in the result.
/// </summary>
internal class BucketListResultImpl : InternalListBucketResult
{
    public BucketListResultImpl(string name, string prefix, string marker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<ObjectEntry> contents, IEnumerable<string> commonPrefixes) : base (name, prefix, marker, maxKeys, isTruncated, delimiter, contents, commonPrefixes)
    {
    }

    /// <summary>
    /// The Marker element only echoes the request's marker, so a truncated listing continues from
    /// its last key, or failing that its last common prefix, as the base parser does when the
    /// service omits NextMarker.
    /// </summary>
    private static string NextMarker(string marker, bool isTruncated, List<ObjectEntry> contents, List<string> commonPrefixes)
    {
        // Example: truncated with keys a and b gives b. Truncated with no keys but prefixes x/ and
        // y/ gives y/. A listing that is not truncated returns the echoed marker, which may be
        // null.
        if (!isTruncated)
            return marker;
        if (contents.Count > 0)
            return contents[contents.Count - 1].GetKey();
        if (commonPrefixes.Count > 0)
            return commonPrefixes[commonPrefixes.Count - 1];
        return marker;
    }

    /// <summary>
    /// The reader is not disposed here; the caller keeps ownership of it.
    /// </summary>
    public static BucketListResultImpl Parse2(XmlReader reader)
    {
        string name = null,
                prefix = null,
                marker = null;
        // Stays int.MinValue if no element matches StringTable.MaxKeysTag().
        int maxKeys = int.MinValue;
        bool isTruncated = false;
        string delimiter = null;
        var contents = new List<ObjectEntry>();
        var commonPrefixes = new List<string>();
        var fullCommonPrefixes = new List<string>();

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Contents entries are parsed by ObjectEntry.Parse and kept in document order, so
                // the last one parsed is the one NextMarker uses. Unreadable MaxKeys or
                // IsTruncated text throws FormatException.
                if (reader.Name == StringTable.NameTag()) { name = ByteFormatter.ReadElementText(reader); }
                else if (reader.Name == StringTable.GetString243()) { prefix = ByteFormatter.ReadElementText(reader); }
                else if (reader.Name == StringTable.MarkerTag()) { marker = ByteFormatter.ReadElementText(reader); }
                else if (reader.Name == StringTable.MaxKeysTag()) { maxKeys = int.Parse(ByteFormatter.ReadElementText(reader)); }
                else if (reader.Name == StringTable.IsTruncatedTag()) { isTruncated = bool.Parse(ByteFormatter.ReadElementText(reader)); }
                else if (reader.Name == StringTable.DelimiterTag()) { delimiter = ByteFormatter.ReadElementText(reader); }
                else if (reader.Name == StringTable.ContentsTag()) { contents.Add(ObjectEntry.Parse(reader)); }
                else if (reader.Name == StringTable.CommonPrefixesTag()) { commonPrefixes.AddRange(ParseCommonPrefixes(reader));}
                
            }
            // Rebuilt after each node, as in the versions parser, so the prefix applies whatever
            // order the elements come in.
            fullCommonPrefixes.Clear();
            foreach (var commonPrefix in commonPrefixes)
            {
                fullCommonPrefixes.Add((string.IsNullOrEmpty(prefix) ? StringTable.GetString198() : prefix) + commonPrefix);
            }

            // The marker given to the constructor comes from NextMarker, which works on the
            // prefixed common prefixes rather than on the Marker element as read.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.ListBucketResultTag())
                return new BucketListResultImpl(name,
                        prefix,
                        NextMarker(marker, isTruncated, contents, fullCommonPrefixes),
                        maxKeys,
                        isTruncated,
                        delimiter,
                        contents,
                        fullCommonPrefixes);
        }
        // Unlike the versions parser, running out of input without the closing element still
        // yields a result from whatever was read, with no error.
        return new BucketListResultImpl(name,
                        prefix,
                        NextMarker(marker, isTruncated, contents, fullCommonPrefixes),
                        maxKeys,
                        isTruncated,
                        delimiter,
                        contents,
                        fullCommonPrefixes);
    }
}

/// <summary>
/// Exposes Parse2 through the ListBucketResultParser API, passing the reader through untouched.
/// </summary>
internal class BucketListResultParser : ListBucketResultParser
{
    public override InternalListBucketResult Parse(XmlTextReader xmlReader)
    {
        return BucketListResultImpl.Parse2(xmlReader);
    }
}
