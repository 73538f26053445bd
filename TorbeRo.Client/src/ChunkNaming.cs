/*
 * Builds, recognises and takes apart the names of chunked objects (chunk parts, chunk maps,
 * manifests and legacy names) from the separator and extensions in the static fields, and loads a
 * chunk map's XML manifest from storage. Static helpers either append suffixes (ToChunkMapName,
 * MakeChunkName) or strip them through regexes whose imp_name group holds the base name. Instance
 * methods combine these name tests with the IStorageClient given to the constructor and the
 * optional ChunkSettings to decide whether an object is read as chunks. ListChunkNames and
 * LoadManifest then read the map object itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using TorbeRo.Client.Chunks;
using TorbeRo.Client.Properties;
using Resources2;

public class ChunkNaming
{
    static public readonly string ChunkFolderName = StringTable.GetString18();
    static public readonly string MapExtension = StringTable.GetString19();
    static public readonly string ChunkSeparator = StringTable.GetString20();
    static public readonly string ManifestExtension = StringTable.GetString21();
    static public readonly string LegacyExtension = StringTable.GetString22();

    protected IStorageClient storage;
    private ChunkSettings chunkSettings;

    /// <summary>
    /// Static initializers run in textual order, so the separator and extension fields above must
    /// stay ahead of every regex and suffix built from them. Moving chunkMapSuffix or legacySuffix
    /// below the regexes that use them would pass null to Regex.Escape and make type initialization
    /// fail.
    /// </summary>
    private static readonly Regex reChunkedName = new Regex(StringTable.GetString23() + Regex.Escape(ChunkSeparator)
        + StringTable.GetString24() + Regex.Escape(MapExtension) + StringTable.GetString25());

    private static readonly string chunkMapSuffix = ChunkSeparator + MapExtension;

    private static readonly Regex reManifestName = new Regex(StringTable.GetString26() + Regex.Escape(ChunkSeparator + ManifestExtension) + StringTable.GetString27());

    private static readonly string legacySuffix = ChunkSeparator + LegacyExtension;

    private static readonly Regex reChunkName = new Regex(StringTable.GetString26() + Regex.Escape(ChunkSeparator) + StringTable.GetString28());
    private static readonly Regex reChunkBase = new Regex(StringTable.GetString23() + Regex.Escape(ChunkSeparator) + StringTable.GetString28());
    private static readonly Regex reMapBase = new Regex(StringTable.GetString23() + Regex.Escape(chunkMapSuffix) + StringTable.GetString27());
    private static readonly Regex reManifestBase = new Regex(StringTable.GetString23() + Regex.Escape(ChunkSeparator + ManifestExtension) + StringTable.GetString27());
    private static readonly Regex reLegacyBase = new Regex(StringTable.GetString23() + Regex.Escape(legacySuffix) + StringTable.GetString27());

    /// <summary>
    /// Only the storage client is required; settings may be null, and ShouldUseChunks then returns
    /// false.
    /// </summary>
    public ChunkNaming(IStorageClient bClient, ChunkSettings settings)
    {
        if (bClient == null)
        {
            throw new ArgumentNullException("ObjectBlob cannot be null");
        }

        storage = bClient;
        chunkSettings = settings;
    }

    /// <summary>
    /// Normalizes the second argument (a chunk name or a map name) to its map name, confirms that
    /// map object exists under blobName, and returns the chunk names listed in its manifest. A name
    /// of neither form, or a missing map, throws NonChunkedException.
    /// </summary>
    public List<string> ListChunkNames(string blobName, string bucketName)
    {
        string mapFilename = NormalizeName(bucketName);
        if (!HasChunks(storage, blobName, mapFilename))
        {
            throw new NonChunkedException(Resources.strNotChunkedFile);
        }

        // retrieve map manifest
        ChunkManifest manifest = LoadManifest(blobName, mapFilename, null);

        return manifest.GetChunkNameList();
    }

    /// <summary>
    /// Rejects non-map names before any storage read, then deserializes the whole map object as a
    /// ChunkManifest. DTDs are prohibited and no resolver is set, so a map containing a DTD fails
    /// instead of being expanded. The stream and the reader are both disposed on return or failure.
    /// </summary>
    virtual public ChunkManifest LoadManifest(string bName, string cName, CancelToken cancelToken)
    {
        EnsureChunkMap(cName);

        using (Stream mapFile = storage.ReadObject(bName, cName, cancelToken))
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;

            using (XmlReader xmlReader = XmlReader.Create(mapFile, readerSettings))
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ChunkManifest));
                return (ChunkManifest)xmlSerializer.Deserialize(xmlReader);
            }
        }
    }

    protected static void EnsureChunkMap(string cmName)
    {
        if (!IsChunkMap(cmName))
        {
            throw new NonChunkedException(Resources.strNotChunkMap);
        }
    }

    public bool IsChunked(string bName, string oName)
    {
        return IsChunked(bName, oName, true);
    }

    public bool IsChunked(string bName, string cName, bool isUserFile)
    {
        return ShouldUseChunks(null, bName, cName, isUserFile);
    }

    /// <summary>
    /// Returns false for an empty name, for one ending in the excluded suffix, and whenever
    /// settings are missing or UseChunks is off. For user files, chunking also needs
    /// TransparentChunks and an existing map object for cName plus the map suffix; for other files,
    /// only that map object has to exist. A null connection falls back to the constructor's storage
    /// client.
    /// </summary>
    public bool ShouldUseChunks(IStorageClient blobConnection, string bName, string cName, bool isUserFile)
    {
        if (string.IsNullOrEmpty(cName) || cName.EndsWith(StringTable.GetString15()))
            return false;

        if (blobConnection == null)
            blobConnection = storage;

        if ((chunkSettings == null) || (!chunkSettings.UseChunks) || (isUserFile ? ((!chunkSettings.TransparentChunks || !HasChunks(blobConnection, bName, ToChunkMapName(cName)))
            || (!chunkSettings.TransparentChunks && !MatchesChunkName(bName, cName))) : !HasChunks(blobConnection, bName, ToChunkMapName(cName))))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With transparent chunks, any name simply gets the map suffix appended; otherwise the name
    /// must already be a chunk or map name, or NormalizeName throws.
    /// </summary>
    public string ResolveName(string fName)
    {
        if (chunkSettings.TransparentChunks)
            return ToChunkMapName(fName);

        return NormalizeName(fName);
    }

    /// <summary>
    /// The name pattern test runs first, so storage is queried only for names that look like
    /// chunked objects.
    /// </summary>
    public bool HasChunks(IStorageClient blobConnection, string bName, string cName)
    {
        if (!MatchesChunkName(bName, cName))
            return false;

        return blobConnection.Exists(bName, cName);
    }

    /// <summary>
    /// Only cName is tested; bName plays no part in the match.
    /// </summary>
    public bool MatchesChunkName(string bName, string cName)
    {
        return reChunkedName.IsMatch(cName);
    }

    /// <summary>
    /// A chunk name becomes the map name of its base: the name MakeChunkName(b, 3) returns turns
    /// into b + ChunkSeparator + MapExtension. Map names pass through unchanged, and anything else
    /// throws NonChunkedException.
    /// </summary>
    public static string NormalizeName(string chunkOrMapfileName)
    {
        if (IsChunkName(chunkOrMapfileName))
            return ToChunkMapName(ExtractChunkBase(chunkOrMapfileName));

        if (IsChunkMap(chunkOrMapfileName))
            return chunkOrMapfileName;

        throw new NonChunkedException(Resources.strNotChunkName);
    }

    public static bool IsChunkMap(string chunkOrMapfileName)
    {
        return chunkOrMapfileName.EndsWith(chunkMapSuffix);
    }

    public static bool IsManifestName(string chunkOrMapfileName)
    {
        return reManifestName.IsMatch(chunkOrMapfileName);
    }

    public static bool IsLegacyName(string chunkOrMapfileName)
    {
        return chunkOrMapfileName.EndsWith(legacySuffix);
    }

    public static bool IsChunkName(string chunkOrMapfileName)
    {
        return reChunkName.IsMatch(chunkOrMapfileName);
    }

    /// <summary>
    /// Manifest names are not counted here, although GetBaseName accepts them.
    /// </summary>
    public static bool IsAnyChunkName(string chunkOrMapfileName)
    {
        if (IsChunkMap(chunkOrMapfileName) || IsChunkName(chunkOrMapfileName) || IsLegacyName(chunkOrMapfileName))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests run in a fixed order (chunk, map, legacy, manifest), so a name that fits several forms
    /// is split by the first that matches.
    /// </summary>
    public static string GetBaseName(string chunkOrMapfileName)
    {
        if (IsChunkName(chunkOrMapfileName))
        {
            return ExtractChunkBase(chunkOrMapfileName);
        }
        else if (IsChunkMap(chunkOrMapfileName))
        {
            return ExtractMapBase(chunkOrMapfileName);
        }
        else if (IsLegacyName(chunkOrMapfileName))
        {
            return ExtractLegacyBase(chunkOrMapfileName);
        }
        else if (IsManifestName(chunkOrMapfileName))
        {
            return ExtractManifestBase(chunkOrMapfileName);
        }
        else
        {
            throw new NonChunkedException(string.Format(StringTable.GetString16(), chunkOrMapfileName));
        }
    }

    public static string ToChunkMapName(string realFilename)
    {
        return realFilename + chunkMapSuffix;
    }

    public static string ToManifestName(string realFilename)
    {
        return realFilename + ChunkSeparator + ManifestExtension;
    }

    public static string ToLegacyName(string realFilename)
    {
        return realFilename + legacySuffix;
    }

    /// <summary>
    /// The chunk number is written in decimal after the separator; GetChunkIndex reads it back.
    /// </summary>
    public static string MakeChunkName(string realFilename, uint chunkNumber)
    {
        return new StringBuilder(realFilename).Append(ChunkSeparator).Append(chunkNumber.ToString()).ToString();
    }

    /// <summary>
    /// Each Extract helper returns the regex's imp_name group, or null when the name does not fit
    /// its pattern.
    /// </summary>
    public static string ExtractChunkBase(string mapName)
    {
        string bName = null;

        if (reChunkBase.IsMatch(mapName))
            bName = reChunkBase.Match(mapName).Result("${imp_name}");

        return bName;
    }

    public static string ExtractMapBase(string mapName)
    {
        string bName = null;

        if (reMapBase.IsMatch(mapName))
            bName = reMapBase.Match(mapName).Result("${imp_name}");

        return bName;
    }

    public static string ExtractManifestBase(string mapName)
    {
        string bName = null;

        if (reManifestBase.IsMatch(mapName))
            bName = reManifestBase.Match(mapName).Result("${imp_name}");

        return bName;
    }

    public static string ExtractLegacyBase(string mapName)
    {
        string bName = null;

        if (reLegacyBase.IsMatch(mapName))
            bName = reLegacyBase.Match(mapName).Result("${imp_name}");

        return bName;
    }

    /// <summary>
    /// Parses the text after the last '.' of a valid chunk name as the index, so the chunk number
    /// must be the final dot-separated field. A uint chunk number above int.MaxValue makes
    /// Convert.ToInt32 throw OverflowException.
    /// </summary>
    public static int GetChunkIndex(string chunkOrMapfileName)
    {
        EnsureChunkName(chunkOrMapfileName);

        return Convert.ToInt32(chunkOrMapfileName.Substring(chunkOrMapfileName.LastIndexOf('.') + 1));
    }

    protected static void EnsureChunkName(string filestreamName)
    {
        if (!IsChunkName(filestreamName))
        {
            throw new NonChunkedException();
        }
    }

    /// <summary>
    /// Returns the 16-byte MD5 digest of the whole array.
    /// </summary>
    public static byte[] ComputeMd5(byte[] data)
    {
        System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create();

        return md5Hash.ComputeHash(data);
    }
}
