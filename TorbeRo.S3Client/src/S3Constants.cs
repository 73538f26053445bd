using App.Strings;


public static class S3Constants
{
    public const string DefaultEndpoint = "s3.amazonaws.com";
    public const string GovCloudEndpoint = "s3-us-gov-west-1.amazonaws.com";
    public const string ServiceName = "s3";
    public const string ApiNamespaceUrl = "http://s3.amazonaws.com/doc/2006-03-01/";
    public const string SchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";
    /// <summary>
    /// 5242880 bytes is 5 × 1024 × 1024, or 5 MiB.
    /// </summary>
    public const long MinPartSize = 5242880L;
    /// <summary>
    /// 5368709120 bytes is 5 × 1024³, or 5 GiB. The next two limits use the same value.
    /// </summary>
    public const long MaxSingleUploadSize = 5368709120L;
    public const long MaxCopyObjectSize = 5368709120L;
    public const long MaxMultipartObjectSize = 5368709120L;
    /// <summary>
    /// 5497558138880 bytes is 5 × 1024⁴, or 5 TiB.
    /// </summary>
    public const long MaxObjectSizeLimit = 5497558138880L;

    /// <summary>
    /// Names of the signature query parameters and headers. The numbered entries are read from a
    /// string table when the class is first used, so they are static readonly fields rather than
    /// constants.
    /// </summary>
    public static class SignatureHeaders
    {
        /// <summary>
        /// The query parameter that indicates the algorithm being used.
        /// </summary>
        public const string AlgorithmHeader = "X-Amz-Algorithm";

        /// <summary>
        /// The query parameter that contains the caller's AWS Access Key ID.
        /// </summary>
        public const string CredentialHeader = "X-Amz-Credential";

        /// <summary>
        /// The query parameter that contains the expiry time.
        /// </summary>
        public const string ExpiresHeader = "X-Amz-Expires";

        /// <summary>
        /// The query parameter that contains the headers that are part of the canonical request.
        /// </summary>
        public const string SignedHeadersHeader = "X-Amz-SignedHeaders";


        /// <summary>
        /// The query parameter that contains the signature. If this is missing or 
        /// invalid the request will be rejected.
        /// </summary>
        public const string SignatureHeader = "X-Amz-Signature";

        /// <summary>
        /// Name of the Meta Header that is the AWS request's unique id.
        /// </summary>
        public const string RequestIdHeader = "x-amzn-RequestId";

        /// <summary>
        /// Do not reorder these fields. Static readonly fields initialise in the order they appear,
        /// and SigningHeader32 to SigningHeader36 read SigningHeader06 during their own
        /// initialisation.
        /// </summary>
        public static readonly string SigningHeader01 = Messages.StringTable.oK();

        public static readonly string SigningHeader02 = Messages.StringTable.ok();

        public static readonly string SigningHeader03 = Messages.StringTable.oL();

        public static readonly string SigningHeader04 = Messages.StringTable.ol();

        public static readonly string SigningHeader05 = Messages.StringTable.oM();

        public static readonly string SigningHeader06 = Messages.StringTable.GetString72();

        public static readonly string SigningHeader07 = Messages.StringTable.om();

        public static readonly string SigningHeader08 = Messages.StringTable.oN();

        public static readonly string SigningHeader09 = Messages.StringTable.on();

        public static readonly string SigningHeader10 = Messages.StringTable.oO();

        public static readonly string SigningHeader11 = Messages.StringTable.oo();

        public static readonly string SigningHeader12 = Messages.StringTable.oP();

        public static readonly string SigningHeader13 = Messages.StringTable.op();

        public static readonly string SigningHeader14 = Messages.StringTable.oQ();

        public static readonly string SigningHeader15 = Messages.StringTable.oq();

        public static readonly string SigningHeader16 = Messages.StringTable.oR();

        public static readonly string SigningHeader17 = Messages.StringTable.@or();

        public static readonly string SigningHeader18 = Messages.StringTable.oS();

        public static readonly string SigningHeader19 = Messages.StringTable.os();

        public static readonly string SigningHeader20 = Messages.StringTable.oT();

        public static readonly string SigningHeader21 = Messages.StringTable.ot();

        public static readonly string SigningHeader22 = Messages.StringTable.oU();

        public static readonly string SigningHeader23 = Messages.StringTable.ou();

        public static readonly string SigningHeader24 = Messages.StringTable.oV();

        public static readonly string SigningHeader25 = Messages.StringTable.ov();

        public static readonly string SigningHeader26 = Messages.StringTable.oW();

        public static readonly string SigningHeader27 = Messages.StringTable.ow();

        public static readonly string SigningHeader28 = Messages.StringTable.oX();

        public static readonly string SigningHeader29 = Messages.StringTable.ox();

        public static readonly string SigningHeader30 = Messages.StringTable.oY();

        public static readonly string SigningHeader31 = Messages.StringTable.oy();

        /// <summary>
        /// Each of the next five names is SigningHeader06 with a suffix from the string table
        /// appended. This only works because SigningHeader06 is declared above.
        /// </summary>
        public static readonly string SigningHeader32 = string.Concat(SigningHeader06, Messages.StringTable.oZ());

        public static readonly string SigningHeader33 = string.Concat(SigningHeader06, Messages.StringTable.oz());

        public static readonly string SigningHeader34 = string.Concat(SigningHeader06, Messages.StringTable.PA());

        public static readonly string SigningHeader35 = string.Concat(SigningHeader06, Messages.StringTable.Pa());

        public static readonly string SigningHeader36 = string.Concat(SigningHeader06, Messages.StringTable.PB());

        /// <summary>The copy-source range header of a part copy (a member no table holds: its name).</summary>
        public static readonly string CopySourceRangeHeader = "S3Constants.SignatureHeaders.CopySourceRangeHeader";
    }
}
