/*
 * Holds the upload size cap and the header names and prefixes that the storage client uses to
 * build requests and to read responses. Each header value comes from a StringTable lookup that
 * runs once, when the nested class is first initialized, so the strings stay fixed for the life of
 * the process.
 */
using App.Text;

internal static class ClientConstants
{
    /// <summary>
    /// The 5L keeps the product in long arithmetic: 5 × 1024 × 1024 × 1024 = 5,368,709,120 bytes,
    /// which is above int.MaxValue. UploadFromStream rejects any length larger than this.
    /// </summary>
    public const long MaxSingleUploadSize = 5L*1024*1024*1024; //5GB

    public static class HeaderKeys
    {
        public static readonly string AccessKeyHeader = StringTable.GetString119();
        public static readonly string ChunkSizeHeader = StringTable.GetString120();
        public static readonly string AuthorizationHeader = StringTable.GetString121();
        public static readonly string RangeHeader = StringTable.GetString122();
        public static readonly string MetadataPrefix = StringTable.GetString123();
        public static readonly string ContentLengthHeader = StringTable.GetString124();
        public static readonly string UsedBytesHeader = StringTable.GetString125();
        public static readonly string FreeSpaceHeader = StringTable.GetString126();
        public static readonly string ETagHeader = StringTable.GetString127();
        public static readonly string ObjectMetadataPrefix = StringTable.GetString128();
        public static readonly string ObjectSizeHeader = StringTable.GetString129();
        public static readonly string LastModifiedHeader = StringTable.GetString130();
        public static readonly string CreatedHeader = StringTable.GetString131();
        public static readonly string CustomHeaderPrefix = StringTable.GetString132();
        public static readonly string ContentLocationHeader = StringTable.GetString133();
        public static readonly string VersionHeader = StringTable.GetString134();
        /// <summary>
        /// Static readonly fields are initialized in textual order, so these four concatenations
        /// depend on CustomHeaderPrefix being assigned above them.
        /// </summary>
        public static readonly string ClientInfoHeader = string.Concat(CustomHeaderPrefix, StringTable.GetString135());
        public static readonly string ServerInfoHeader = string.Concat(CustomHeaderPrefix, StringTable.GetString136());
        public static readonly string SignatureHeader = string.Concat(CustomHeaderPrefix, StringTable.GetString137());
        public static readonly string ExpiresHeader = string.Concat(CustomHeaderPrefix, StringTable.GetString138());
    }
}
