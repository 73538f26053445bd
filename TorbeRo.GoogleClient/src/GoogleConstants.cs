/*
 * Supplies the string keys and header names used for ACLs, object headers, resumable uploads and
 * custom metadata, plus two predefined ACL principals. Every value comes from the string table
 * when its static class is initialized and stays fixed for the process after that first read. The
 * nested classes group the names by purpose, and the principals take their display names and
 * descriptions from the resources.
 */
using System.Collections.Generic;
using TorbeRo.Base.Data;
using TorbeRo.GoogleClient.Properties;
using Strings;

public static class GoogleConstants
{
    public static string BucketAclKey = StringTable.DecodedText114();
    public static string ObjectAclKey = StringTable.DecodedText115();
    public static string CannedAclHeader = StringTable.DecodedText116();
    public static readonly string AclBucketHeader = StringTable.DecodedText117();
    public static readonly string AclObjectHeader = StringTable.DecodedText118();

    /// <summary>
    /// Each principal pairs a string-table key with a resource-based display name and description,
    /// a true flag and its PrincipalType.
    /// </summary>
    public static class AclPrincipals
    {
        public static readonly ACLPrincipal AllUsersPrincipal = new ACLPrincipal(StringTable.DecodedText119(), Resources.strAllUsers, true, Resources.strAllUsersDescription, PrincipalType.AllUsers);
        public static readonly ACLPrincipal AuthenticatedUsersPrincipal = new ACLPrincipal(StringTable.DecodedText120(), Resources.strAuthenticatedUsers, true, Resources.strAuthenticatedUsersDescription, PrincipalType.AuthenticatedUsers);

        /// <summary>
        /// Static initializers run in text order, so this array must stay below the two principals;
        /// moved above them, it would capture two nulls.
        /// </summary>
        public static readonly IEnumerable<ACLPrincipal> AllPrincipals = new[] { AllUsersPrincipal, AuthenticatedUsersPrincipal };
    }

    public static class ObjectHeaders
    {
        public static readonly string CacheControl = StringTable.DecodedText121();
        public static readonly string ContentDisposition = StringTable.DecodedText122();
        public static readonly string ContentEncoding = StringTable.DecodedText123();
        public static readonly string ContentLanguage = StringTable.DecodedText124();
        public static readonly string ContentTypeHeader = StringTable.DecodedText125();
        public static readonly string ExpiresHeader = StringTable.DecodedText126();
    }

    public static class ResumableHeaders
    {
        public static readonly string ResumableUploadId = StringTable.DecodedText127();
        public static readonly string ResumableUploadUrl = StringTable.DecodedText128();
        public static readonly string ResumableUploadOffset = StringTable.DecodedText129();
    }

    public static class MetaHeaders
    {
        public static readonly string MetaPrefixHeader = StringTable.DecodedText130();
        public static readonly string MetaNameHeader = StringTable.DecodedText131();
        public static readonly string MetaValueHeader = StringTable.DecodedText132();
        public static readonly string MetaOwnerHeader = StringTable.DecodedText133();
        public static readonly string MetaCreatedHeader = StringTable.DecodedText134();
        /// <summary>
        /// MetaPrefixedNameA to E concatenate this value during initialization, so it must stay
        /// declared above them; if it came later, string.Concat would treat the still-null field as
        /// empty and the names would lose the prefix.
        /// </summary>
        public static readonly string MetaPrefix = StringTable.DecodedText135();
        public static readonly string MetaModifiedHeader = StringTable.DecodedText136();
        public static readonly string MetaSizeHeader = StringTable.DecodedText137();
        public static readonly string MetaChecksumHeader = StringTable.DecodedText138();
        public static readonly string MetaTagHeader = StringTable.DecodedText139();
        public static readonly string MetaVersionHeader = StringTable.DecodedText140();
        public static readonly string MetaTypeHeader = StringTable.DecodedText141();
        public static readonly string MetaStorageHeader = StringTable.DecodedText142();
        public static readonly string MetaRegionHeader = StringTable.DecodedText143();
        public static readonly string MetaExpiryHeader = StringTable.DecodedText144();
        /// <summary>
        /// Each result is MetaPrefix followed by its own string-table entry, computed once at
        /// initialization.
        /// </summary>
        public static readonly string MetaPrefixedNameA = string.Concat(MetaPrefix, StringTable.DecodedText145());
        public static readonly string MetaPrefixedNameB = string.Concat(MetaPrefix, StringTable.DecodedText146());
        public static readonly string MetaPrefixedNameC = string.Concat(MetaPrefix, StringTable.DecodedText147());
        public static readonly string MetaPrefixedNameD = string.Concat(MetaPrefix, StringTable.DecodedText148());
        public static readonly string MetaPrefixedNameE = string.Concat(MetaPrefix, StringTable.DecodedText149());
    }
}
