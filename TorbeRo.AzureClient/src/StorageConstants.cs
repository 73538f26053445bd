/// <summary>
/// Class contains windows azure constants.
/// </summary>
public static class StorageConstants
{
    /// <summary>
    /// Dated service version strings kept as compile-time literals, so their values are copied into
    /// any assembly that references them.
    /// </summary>
    public const string Version20130815 = "2013-08-15";
    public const string Version20120212 = "2012-02-12";
    public const string Version20090919 = "2009-09-19";
    public const string Version20090717 = "2009-07-17";
    public const string Version20090414 = "2009-04-14";
    public const string DefaultName = "default";
    /// <summary>
    /// A fixed container name; unlike most other values in this class it is a literal and not a
    /// ServiceNames lookup.
    /// </summary>
    public const string RootContainerName = "$root";

    /// <summary>
    /// Neither const nor readonly, so code can assign it at run time, and every later read across
    /// the process then sees the new value.
    /// </summary>
    public static string DefaultVersion = Localization.ServiceNames.BY();

    /// <summary>
    /// Filled once when the class is initialised, from the ServiceNames lookup, and fixed after
    /// that.
    /// </summary>
    public static readonly string ContentTypeHeader = Localization.ServiceNames.By();

    public static readonly string DateHeader = Localization.ServiceNames.BZ();

    /// <summary>
    /// Names for container request headers, each taken from ServiceNames when the nested class is
    /// initialised.
    /// </summary>
    public static class Headers
    {
        public static readonly string ContainerAcl = Localization.ServiceNames.Bz();
        public static readonly string ContainerMetadata = Localization.ServiceNames.bA();
        public static readonly string ContainerLease = Localization.ServiceNames.ba();
        public static readonly string ContainerProperties = Localization.ServiceNames.bB();
        public static readonly string ContainerLeaseId = Localization.ServiceNames.bb();
    }

    public static class Snapshot
    {
        /// <summary>
        /// Kept in its own nested class, so it is filled separately from the other groups.
        /// </summary>
        public static readonly string BlobSnapshot = Localization.ServiceNames.aA();
    }

    public static class ResponseHeaderNames
    {
        /// <summary>
        /// Fields come in Header and Value pairs, and each member of a pair gets its string from
        /// its own ServiceNames call.
        /// </summary>
        public static readonly string ContentLengthHeader = Localization.ServiceNames.bC();
        public static readonly string ContentLengthValue = Localization.ServiceNames.bc();
        public static readonly string ContentTypeHeaderName = Localization.ServiceNames.bD();
        public static readonly string ContentTypeValue = Localization.ServiceNames.bd();
        public static readonly string ContentMd5Header = Localization.ServiceNames.bE();
        public static readonly string ContentMd5Value = Localization.ServiceNames.be();
        public static readonly string ContentEncodingHeader = Localization.ServiceNames.bF();
        public static readonly string ContentEncodingValue = Localization.ServiceNames.bf();
        public static readonly string ContentLanguageHeader = Localization.ServiceNames.bG();
        public static readonly string ContentLanguageValue = Localization.ServiceNames.bg();
        public static readonly string CacheControlHeader = Localization.ServiceNames.bH();
        public static readonly string CacheControlValue = Localization.ServiceNames.bh();
        public static readonly string ExpiresHeader = Localization.ServiceNames.bI();
        public static readonly string ExpiresValue = Localization.ServiceNames.bi();
        public static readonly string LastModifiedHeader = Localization.ServiceNames.bJ();
        public static readonly string LastModifiedValue = Localization.ServiceNames.bj();
        public static readonly string EtagHeader = Localization.ServiceNames.bK();
        public static readonly string EtagValue = Localization.ServiceNames.bk();
        public static readonly string RangeHeader = Localization.ServiceNames.bL();
        public static readonly string RangeValue = Localization.ServiceNames.bl();
        public static readonly string LeaseStatusHeader = Localization.ServiceNames.bM();
        public static readonly string LeaseStatusValue = Localization.ServiceNames.bm();
        public static readonly string LeaseStateHeader = Localization.ServiceNames.bN();
        public static readonly string LeaseStateValue = Localization.ServiceNames.bn();
        public static readonly string LeaseDurationHeader = Localization.ServiceNames.bO();
        public static readonly string LeaseDurationValue = Localization.ServiceNames.bo();
        public static readonly string CopyIdHeader = Localization.ServiceNames.z();
        public static readonly string CopyIdValue = Localization.ServiceNames.bP();
        public static readonly string CopyStatusHeader = Localization.ServiceNames.bp();
        public static readonly string CopyStatusValue = Localization.ServiceNames.bQ();
        public static readonly string CopySourceHeader = Localization.ServiceNames.bq();
        /// <summary>
        /// Static readonly fields are initialised in textual order, so ContentLanguageValue must
        /// stay declared above these lines; if it were moved below, it would still be null here and
        /// each concatenation would yield only the suffix.
        /// </summary>
        public static readonly string CopySourceValue = ContentLanguageValue + Localization.ServiceNames.bR();
        public static readonly string CopyProgressHeader = ContentLanguageValue + Localization.ServiceNames.br();
        public static readonly string CopyProgressValue = ContentLanguageValue + Localization.ServiceNames.bS();
        public static readonly string CopyCompletionHeader = ContentLanguageValue + Localization.ServiceNames.bs();
        public static readonly string CopyCompletionValue = ContentLanguageValue + Localization.ServiceNames.bT();
    }

    public static class Status
    {
        /// <summary>
        /// Lowercase literal status strings, so comparisons against them are case-sensitive unless
        /// the caller chooses otherwise.
        /// </summary>
        public const string Success = "success";
        public const string Pending = "pending";
        public const string Aborted = "aborted";
        public const string Failed = "failed";
    }
}
