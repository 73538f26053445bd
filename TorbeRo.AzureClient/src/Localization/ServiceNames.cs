// The part's table of hidden strings (Localization.ServiceNames). No text of it is known here: each
// accessor returns its own name as a placeholder.
namespace Localization
{
    /// <summary>
    /// Every member yields a fixed, non-null, non-empty string made of the class name, a dot and
    /// the member's own name. No two members return equal text, and any value seen in output leads
    /// straight back to the member that produced it.
    /// </summary>
    internal static class ServiceNames
    {
        /// <summary>
        /// These fields are static readonly, not const. A type initializer sets them once and
        /// nothing can reassign them afterwards. Because they are not compile-time constants, they
        /// cannot appear in switch case labels or attribute arguments; making that possible would
        /// require turning them into const.
        /// </summary>
        public static readonly string BlobETag = "ServiceNames.BlobETag";
        public static readonly string BlobLastModified = "ServiceNames.BlobLastModified";
        public static readonly string BlobLeaseStatus = "ServiceNames.BlobLeaseStatus";
        public static readonly string BlobMetadata = "ServiceNames.BlobMetadata";
        public static readonly string BlobName = "ServiceNames.BlobName";
        public static readonly string BlobProperties = "ServiceNames.BlobProperties";
        public static readonly string BlobPropertiesCacheControl = "ServiceNames.BlobPropertiesCacheControl";
        public static readonly string BlobPropertiesContentDisposition = "ServiceNames.BlobPropertiesContentDisposition";
        public static readonly string BlobPropertiesContentEncoding = "ServiceNames.BlobPropertiesContentEncoding";
        public static readonly string BlobPropertiesContentLanguage = "ServiceNames.BlobPropertiesContentLanguage";
        public static readonly string BlobPropertiesContentLength = "ServiceNames.BlobPropertiesContentLength";
        public static readonly string BlobPropertiesContentMd5 = "ServiceNames.BlobPropertiesContentMd5";
        public static readonly string BlobPropertiesContentType = "ServiceNames.BlobPropertiesContentType";
        public static readonly string BlobPropertiesLastModified = "ServiceNames.BlobPropertiesLastModified";
        public static readonly string BlobSize = "ServiceNames.BlobSize";
        public static readonly string BlobTerminator = "ServiceNames.BlobTerminator";
        public static readonly string BlobTypeName = "ServiceNames.BlobTypeName";
        public static readonly string BytesSingleRangeFormat = "ServiceNames.BytesSingleRangeFormat";
        public static readonly string ChunkBelowMinimum = "ServiceNames.ChunkBelowMinimum";
        public static readonly string ChunkEntryFormat = "ServiceNames.ChunkEntryFormat";
        public static readonly string ChunkFailed = "ServiceNames.ChunkFailed";
        public static readonly string ChunkFinished = "ServiceNames.ChunkFinished";
        public static readonly string ChunkMovedToFailed = "ServiceNames.ChunkMovedToFailed";
        public static readonly string ChunkRemovedFromHistory = "ServiceNames.ChunkRemovedFromHistory";
        public static readonly string ChunkRequested = "ServiceNames.ChunkRequested";
        public static readonly string ChunkStatusFailed = "ServiceNames.ChunkStatusFailed";
        public static readonly string ChunkStatusFinished = "ServiceNames.ChunkStatusFinished";
        public static readonly string ContainerEntry = "ServiceNames.ContainerEntry";
        public static readonly string ContentEncoding = "ServiceNames.ContentEncoding";
        public static readonly string ContentLanguage = "ServiceNames.ContentLanguage";
        public static readonly string ContentType = "ServiceNames.ContentType";
        public static readonly string DaysElement = "ServiceNames.DaysElement";
        public static readonly string DaysFormat = "ServiceNames.DaysFormat";
        public static readonly string EnabledElement = "ServiceNames.EnabledElement";
        public static readonly string EnabledFormat = "ServiceNames.EnabledFormat";
        public static readonly string ErrorXmlDeserializeFailed = "ServiceNames.ErrorXmlDeserializeFailed";
        public static readonly string IncludeApisElement = "ServiceNames.IncludeApisElement";
        public static readonly string IncludeApisFormat = "ServiceNames.IncludeApisFormat";
        public static readonly string InvalidBlobTypeMessage = "ServiceNames.InvalidBlobTypeMessage";
        public static readonly string InvalidLeaseStatusMessage = "ServiceNames.InvalidLeaseStatusMessage";
        public static readonly string LoggingElement = "ServiceNames.LoggingElement";
        public static readonly string LoggingHeader = "ServiceNames.LoggingHeader";
        public static readonly string LoggingTerminator = "ServiceNames.LoggingTerminator";
        public static readonly string MetricsElement = "ServiceNames.MetricsElement";
        public static readonly string MetricsHeader = "ServiceNames.MetricsHeader";
        public static readonly string MetricsTerminator = "ServiceNames.MetricsTerminator";
        public static readonly string RetentionPolicyElement = "ServiceNames.RetentionPolicyElement";
        public static readonly string RetentionPolicyHeader = "ServiceNames.RetentionPolicyHeader";
        public static readonly string RetentionPolicyTerminator = "ServiceNames.RetentionPolicyTerminator";
        public static readonly string ServicePropertiesHeader = "ServiceNames.ServicePropertiesHeader";
        public static readonly string ServicePropertiesPreamble = "ServiceNames.ServicePropertiesPreamble";
        public static readonly string ServicePropertiesTerminator = "ServiceNames.ServicePropertiesTerminator";
        public static readonly string TagsTag = "ServiceNames.TagsTag";
        public static readonly string UnexpectedChunkStatus = "ServiceNames.UnexpectedChunkStatus";
        public static readonly string VersionElement = "ServiceNames.VersionElement";
        public static readonly string VersionFormat = "ServiceNames.VersionFormat";
        public static readonly string WriteElement = "ServiceNames.WriteElement";
        public static readonly string WriteFormat = "ServiceNames.WriteFormat";
        /// <summary>
        /// From here on the values come from parameterless methods instead of fields. Each returns
        /// a string literal, so it cannot throw. Repeated calls give the same interned instance, so
        /// reference and value comparison agree.
        /// </summary>
        public static string aA() { return "ServiceNames.aA"; }
        public static string AclPermission() { return "ServiceNames.AclPermission"; }
        public static string ap() { return "ServiceNames.ap"; }
        /// <summary>
        /// C# names are case-sensitive, so aQ and aq are two members with two different return
        /// values. A rename or tool that folds case would merge them, and each caller would then
        /// get the wrong text.
        /// </summary>
        public static string aQ() { return "ServiceNames.aQ"; }
        public static string aq() { return "ServiceNames.aq"; }
        /// <summary>
        /// aR and ar differ only in case, like the pairs around them. Each pair returns different
        /// text because the name inside the literal keeps its exact casing.
        /// </summary>
        public static string aR() { return "ServiceNames.aR"; }
        public static string ar() { return "ServiceNames.ar"; }
        public static string aS() { return "ServiceNames.aS"; }
        /// <summary>
        /// "as" is a C# keyword, so this member needs the @ prefix to compile. The returned text
        /// holds the name without the @.
        /// </summary>
        public static string @as() { return "ServiceNames.as"; }
        public static string aT() { return "ServiceNames.aT"; }
        public static string at() { return "ServiceNames.at"; }
        public static string aU() { return "ServiceNames.aU"; }
        public static string au() { return "ServiceNames.au"; }
        public static string aV() { return "ServiceNames.aV"; }
        public static string av() { return "ServiceNames.av"; }
        public static string bA() { return "ServiceNames.bA"; }
        public static string ba() { return "ServiceNames.ba"; }
        public static string bB() { return "ServiceNames.bB"; }
        public static string bb() { return "ServiceNames.bb"; }
        public static string bC() { return "ServiceNames.bC"; }
        public static string bc() { return "ServiceNames.bc"; }
        public static string bD() { return "ServiceNames.bD"; }
        public static string bd() { return "ServiceNames.bd"; }
        public static string bE() { return "ServiceNames.bE"; }
        public static string be() { return "ServiceNames.be"; }
        public static string bF() { return "ServiceNames.bF"; }
        public static string bf() { return "ServiceNames.bf"; }
        public static string bG() { return "ServiceNames.bG"; }
        public static string bg() { return "ServiceNames.bg"; }
        public static string bH() { return "ServiceNames.bH"; }
        public static string bh() { return "ServiceNames.bh"; }
        public static string bI() { return "ServiceNames.bI"; }
        public static string bi() { return "ServiceNames.bi"; }
        public static string bJ() { return "ServiceNames.bJ"; }
        public static string bj() { return "ServiceNames.bj"; }
        /// <summary>
        /// Bk, bK and bk are three distinct members. Only casing separates them, so call sites must
        /// keep the exact case.
        /// </summary>
        public static string Bk() { return "ServiceNames.Bk"; }
        public static string bK() { return "ServiceNames.bK"; }
        public static string bk() { return "ServiceNames.bk"; }
        /// <summary>
        /// BL, bL and bl are three separate members with three separate values. Changing the case
        /// of one letter in a call switches to a different string rather than causing a compile
        /// error.
        /// </summary>
        public static string BL() { return "ServiceNames.BL"; }
        public static string bL() { return "ServiceNames.bL"; }
        public static string bl() { return "ServiceNames.bl"; }
        /// <summary>
        /// BM, Bm, bM and bm are four distinct members. The same holds for the later groups from Br
        /// through Bz, and for the D and E pairs that follow.
        /// </summary>
        public static string BM() { return "ServiceNames.BM"; }
        public static string Bm() { return "ServiceNames.Bm"; }
        public static string bM() { return "ServiceNames.bM"; }
        public static string bm() { return "ServiceNames.bm"; }
        public static string bN() { return "ServiceNames.bN"; }
        public static string bn() { return "ServiceNames.bn"; }
        public static string bO() { return "ServiceNames.bO"; }
        public static string bo() { return "ServiceNames.bo"; }
        public static string bP() { return "ServiceNames.bP"; }
        public static string bp() { return "ServiceNames.bp"; }
        public static string bQ() { return "ServiceNames.bQ"; }
        public static string bq() { return "ServiceNames.bq"; }
        public static string Br() { return "ServiceNames.Br"; }
        public static string bR() { return "ServiceNames.bR"; }
        public static string br() { return "ServiceNames.br"; }
        public static string BS() { return "ServiceNames.BS"; }
        public static string Bs() { return "ServiceNames.Bs"; }
        public static string bS() { return "ServiceNames.bS"; }
        public static string bs() { return "ServiceNames.bs"; }
        public static string BT() { return "ServiceNames.BT"; }
        public static string Bt() { return "ServiceNames.Bt"; }
        public static string bT() { return "ServiceNames.bT"; }
        public static string bt() { return "ServiceNames.bt"; }
        public static string BU() { return "ServiceNames.BU"; }
        public static string Bu() { return "ServiceNames.Bu"; }
        public static string bU() { return "ServiceNames.bU"; }
        public static string bu() { return "ServiceNames.bu"; }
        public static string BV() { return "ServiceNames.BV"; }
        public static string Bv() { return "ServiceNames.Bv"; }
        public static string bV() { return "ServiceNames.bV"; }
        public static string bv() { return "ServiceNames.bv"; }
        public static string BW() { return "ServiceNames.BW"; }
        public static string Bw() { return "ServiceNames.Bw"; }
        public static string bW() { return "ServiceNames.bW"; }
        public static string bw() { return "ServiceNames.bw"; }
        public static string BX() { return "ServiceNames.BX"; }
        public static string Bx() { return "ServiceNames.Bx"; }
        public static string BY() { return "ServiceNames.BY"; }
        public static string By() { return "ServiceNames.By"; }
        public static string BZ() { return "ServiceNames.BZ"; }
        public static string Bz() { return "ServiceNames.Bz"; }
        public static string CG() { return "ServiceNames.CG"; }
        public static string cH() { return "ServiceNames.cH"; }
        public static string CheckContainer() { return "ServiceNames.CheckContainer"; }
        public static string CheckContainerDone() { return "ServiceNames.CheckContainerDone"; }
        public static string ChildrenDetails() { return "ServiceNames.ChildrenDetails"; }
        public static string ChildrenFlag() { return "ServiceNames.ChildrenFlag"; }
        public static string ClientInit() { return "ServiceNames.ClientInit"; }
        public static string ClientInitName() { return "ServiceNames.ClientInitName"; }
        public static string ContainerForbidden() { return "ServiceNames.ContainerForbidden"; }
        public static string ContainerKey() { return "ServiceNames.ContainerKey"; }
        public static string ContainerParameterName() { return "ServiceNames.ContainerParameterName"; }
        public static string ContainerShouldBeEncrypted() { return "ServiceNames.ContainerShouldBeEncrypted"; }
        public static string CopyAcrossAccountsNotSupported() { return "ServiceNames.CopyAcrossAccountsNotSupported"; }
        public static string CopyBlob() { return "ServiceNames.CopyBlob"; }
        public static string CopyBlobDone() { return "ServiceNames.CopyBlobDone"; }
        public static string CreateContainer() { return "ServiceNames.CreateContainer"; }
        public static string CreateContainerDone() { return "ServiceNames.CreateContainerDone"; }
        public static string CurrentUserElement() { return "ServiceNames.CurrentUserElement"; }
        public static string da() { return "ServiceNames.da"; }
        public static string dB() { return "ServiceNames.dB"; }
        public static string db() { return "ServiceNames.db"; }
        public static string dC() { return "ServiceNames.dC"; }
        public static string dc() { return "ServiceNames.dc"; }
        public static string dD() { return "ServiceNames.dD"; }
        public static string dd() { return "ServiceNames.dd"; }
        public static string dE() { return "ServiceNames.dE"; }
        public static string de() { return "ServiceNames.de"; }
        public static string DefaultDelimiter() { return "ServiceNames.DefaultDelimiter"; }
        public static string DeleteContainer() { return "ServiceNames.DeleteContainer"; }
        public static string DeleteContainerDone() { return "ServiceNames.DeleteContainerDone"; }
        public static string Delimiter() { return "ServiceNames.Delimiter"; }
        public static string DelimiterParameter() { return "ServiceNames.DelimiterParameter"; }
        public static string dF() { return "ServiceNames.dF"; }
        public static string df() { return "ServiceNames.df"; }
        public static string dG() { return "ServiceNames.dG"; }
        public static string dg() { return "ServiceNames.dg"; }
        public static string dH() { return "ServiceNames.dH"; }
        public static string dh() { return "ServiceNames.dh"; }
        public static string dI() { return "ServiceNames.dI"; }
        public static string di() { return "ServiceNames.di"; }
        public static string dJ() { return "ServiceNames.dJ"; }
        public static string dj() { return "ServiceNames.dj"; }
        public static string dK() { return "ServiceNames.dK"; }
        public static string dk() { return "ServiceNames.dk"; }
        public static string dL() { return "ServiceNames.dL"; }
        public static string dl() { return "ServiceNames.dl"; }
        public static string dM() { return "ServiceNames.dM"; }
        public static string dm() { return "ServiceNames.dm"; }
        public static string dN() { return "ServiceNames.dN"; }
        public static string dn() { return "ServiceNames.dn"; }
        public static string dO() { return "ServiceNames.dO"; }
        /// <summary>
        /// "do" is a C# keyword, so this member needs the @ prefix. The returned text holds the
        /// bare name.
        /// </summary>
        public static string @do() { return "ServiceNames.do"; }
        public static string Download() { return "ServiceNames.Download"; }
        public static string DownloadDone() { return "ServiceNames.DownloadDone"; }
        public static string dP() { return "ServiceNames.dP"; }
        public static string dp() { return "ServiceNames.dp"; }
        public static string dQ() { return "ServiceNames.dQ"; }
        public static string dq() { return "ServiceNames.dq"; }
        public static string dR() { return "ServiceNames.dR"; }
        public static string dr() { return "ServiceNames.dr"; }
        public static string dS() { return "ServiceNames.dS"; }
        public static string ds() { return "ServiceNames.ds"; }
        public static string dT() { return "ServiceNames.dT"; }
        public static string dt() { return "ServiceNames.dt"; }
        public static string dU() { return "ServiceNames.dU"; }
        public static string du() { return "ServiceNames.du"; }
        public static string dV() { return "ServiceNames.dV"; }
        public static string dv() { return "ServiceNames.dv"; }
        public static string dW() { return "ServiceNames.dW"; }
        public static string dw() { return "ServiceNames.dw"; }
        public static string dX() { return "ServiceNames.dX"; }
        public static string dx() { return "ServiceNames.dx"; }
        public static string dY() { return "ServiceNames.dY"; }
        public static string dy() { return "ServiceNames.dy"; }
        public static string dZ() { return "ServiceNames.dZ"; }
        public static string dz() { return "ServiceNames.dz"; }
        /// <summary>
        /// Each E pair, such as EA and Ea, resolves to two different methods and two different
        /// strings. Sorting or deduplicating these names without regard to case would lose one
        /// member of each pair.
        /// </summary>
        public static string EA() { return "ServiceNames.EA"; }
        public static string Ea() { return "ServiceNames.Ea"; }
        public static string EB() { return "ServiceNames.EB"; }
        public static string Eb() { return "ServiceNames.Eb"; }
        public static string EC() { return "ServiceNames.EC"; }
        public static string Ec() { return "ServiceNames.Ec"; }
        public static string ED() { return "ServiceNames.ED"; }
        public static string Ed() { return "ServiceNames.Ed"; }
        public static string EE() { return "ServiceNames.EE"; }
        public static string Ee() { return "ServiceNames.Ee"; }
        public static string EF() { return "ServiceNames.EF"; }
        public static string Ef() { return "ServiceNames.Ef"; }
        public static string EG() { return "ServiceNames.EG"; }
        public static string Eg() { return "ServiceNames.Eg"; }
        public static string EH() { return "ServiceNames.EH"; }
        public static string Eh() { return "ServiceNames.Eh"; }
        public static string EI() { return "ServiceNames.EI"; }
        public static string Ei() { return "ServiceNames.Ei"; }
        public static string EJ() { return "ServiceNames.EJ"; }
        public static string Ej() { return "ServiceNames.Ej"; }
        public static string EK() { return "ServiceNames.EK"; }
        public static string Ek() { return "ServiceNames.Ek"; }
        public static string EL() { return "ServiceNames.EL"; }
        public static string El() { return "ServiceNames.El"; }
        public static string EM() { return "ServiceNames.EM"; }
        public static string Em() { return "ServiceNames.Em"; }
        public static string EN() { return "ServiceNames.EN"; }
        public static string En() { return "ServiceNames.En"; }
        public static string EO() { return "ServiceNames.EO"; }
        public static string Eo() { return "ServiceNames.Eo"; }
        public static string EP() { return "ServiceNames.EP"; }
        public static string Ep() { return "ServiceNames.Ep"; }
        public static string EQ() { return "ServiceNames.EQ"; }
        public static string Eq() { return "ServiceNames.Eq"; }
        public static string ER() { return "ServiceNames.ER"; }
        public static string Er() { return "ServiceNames.Er"; }
        public static string ES() { return "ServiceNames.ES"; }
        public static string Es() { return "ServiceNames.Es"; }
        public static string ET() { return "ServiceNames.ET"; }
        public static string Et() { return "ServiceNames.Et"; }
        public static string EU() { return "ServiceNames.EU"; }
        public static string Eu() { return "ServiceNames.Eu"; }
        public static string EV() { return "ServiceNames.EV"; }
        public static string Ev() { return "ServiceNames.Ev"; }
        public static string ExistsFlag() { return "ServiceNames.ExistsFlag"; }
        public static string FetchOwnership() { return "ServiceNames.FetchOwnership"; }
        public static string FetchOwnershipDone() { return "ServiceNames.FetchOwnershipDone"; }
        public static string FileCountKey() { return "ServiceNames.FileCountKey"; }
        public static string FileKeyFormat() { return "ServiceNames.FileKeyFormat"; }
        public static string FileLoadFailed() { return "ServiceNames.FileLoadFailed"; }
        public static string FilteredLoadFailed() { return "ServiceNames.FilteredLoadFailed"; }
        public static string FolderCountKey() { return "ServiceNames.FolderCountKey"; }
        public static string FolderHeadersNotSupported() { return "ServiceNames.FolderHeadersNotSupported"; }
        public static string FolderListDetails() { return "ServiceNames.FolderListDetails"; }
        public static string FolderLoadFailed() { return "ServiceNames.FolderLoadFailed"; }
        public static string FolderSuffix() { return "ServiceNames.FolderSuffix"; }
        public static string g() { return "ServiceNames.g"; }
        public static string GetAccessList() { return "ServiceNames.GetAccessList"; }
        public static string GetAccessListDone() { return "ServiceNames.GetAccessListDone"; }
        public static string GetBlockListDone() { return "ServiceNames.GetBlockListDone"; }
        public static string GetContainerAccess() { return "ServiceNames.GetContainerAccess"; }
        public static string GetContainerAccessDone() { return "ServiceNames.GetContainerAccessDone"; }
        public static string GetMetadata() { return "ServiceNames.GetMetadata"; }
        public static string GetMetadataDone() { return "ServiceNames.GetMetadataDone"; }
        public static string GetPageRangesDone() { return "ServiceNames.GetPageRangesDone"; }
        public static string GetProperties() { return "ServiceNames.GetProperties"; }
        public static string GetPropertiesDone() { return "ServiceNames.GetPropertiesDone"; }
        public static string GetServerTime() { return "ServiceNames.GetServerTime"; }
        public static string GetServerTimeDone() { return "ServiceNames.GetServerTimeDone"; }
        public static string GetServiceProperties() { return "ServiceNames.GetServiceProperties"; }
        public static string GetServicePropertiesDone() { return "ServiceNames.GetServicePropertiesDone"; }
        public static string GroupIdElement() { return "ServiceNames.GroupIdElement"; }
        public static string GroupValue() { return "ServiceNames.GroupValue"; }
        public static string HeaderElement() { return "ServiceNames.HeaderElement"; }
        public static string HeaderListElement() { return "ServiceNames.HeaderListElement"; }
        public static string HostSuffix() { return "ServiceNames.HostSuffix"; }
        public static string HttpCnameFormat() { return "ServiceNames.HttpCnameFormat"; }
        public static string HttpScheme() { return "ServiceNames.HttpScheme"; }
        public static string HttpsCnameFormat() { return "ServiceNames.HttpsCnameFormat"; }
        public static string HttpsUrlFormat() { return "ServiceNames.HttpsUrlFormat"; }
        public static string HttpUrlFormat() { return "ServiceNames.HttpUrlFormat"; }
        public static string IdElement() { return "ServiceNames.IdElement"; }
        public static string ItemFormat() { return "ServiceNames.ItemFormat"; }
        public static string ItemNotFound() { return "ServiceNames.ItemNotFound"; }
        public static string LeaseIdPermission() { return "ServiceNames.LeaseIdPermission"; }
        public static string LeasePermission() { return "ServiceNames.LeasePermission"; }
        public static string ListBlobs() { return "ServiceNames.ListBlobs"; }
        public static string ListBlobsDone() { return "ServiceNames.ListBlobsDone"; }
        public static string ListBlobsFailed() { return "ServiceNames.ListBlobsFailed"; }
        public static string ListBlobsParseFailed() { return "ServiceNames.ListBlobsParseFailed"; }
        public static string ListingChildren() { return "ServiceNames.ListingChildren"; }
        public static string ListingFiltered() { return "ServiceNames.ListingFiltered"; }
        public static string ListingTarget() { return "ServiceNames.ListingTarget"; }
        public static string LoadFailed() { return "ServiceNames.LoadFailed"; }
        public static string MarkerParameter() { return "ServiceNames.MarkerParameter"; }
        public static string MaxResultsParameter() { return "ServiceNames.MaxResultsParameter"; }
        public static string MetadataPermission() { return "ServiceNames.MetadataPermission"; }
        public static string n() { return "ServiceNames.n"; }
        public static string NameElement() { return "ServiceNames.NameElement"; }
        public static string NameFormat() { return "ServiceNames.NameFormat"; }
        public static string NodeElement() { return "ServiceNames.NodeElement"; }
        public static string NotEncrypted() { return "ServiceNames.NotEncrypted"; }
        /// <summary>
        /// This returns a non-null, non-empty string. A caller that tests the result for null or
        /// empty text never takes that branch here.
        /// </summary>
        public static string NullText() { return "ServiceNames.NullText"; }
        public static string O() { return "ServiceNames.O"; }
        public static string o() { return "ServiceNames.o"; }
        public static string OwnerIdKey() { return "ServiceNames.OwnerIdKey"; }
        public static string OwnerNameKey() { return "ServiceNames.OwnerNameKey"; }
        public static string OwnershipElement() { return "ServiceNames.OwnershipElement"; }
        public static string P() { return "ServiceNames.P"; }
        public static string p() { return "ServiceNames.p"; }
        public static string ParseOwnershipFailed() { return "ServiceNames.ParseOwnershipFailed"; }
        public static string PathComponentsName() { return "ServiceNames.PathComponentsName"; }
        public static string PlaceholderBlockId() { return "ServiceNames.PlaceholderBlockId"; }
        public static string PrefixFormat() { return "ServiceNames.PrefixFormat"; }
        public static string PrefixParameter() { return "ServiceNames.PrefixParameter"; }
        public static string PrincipalElement() { return "ServiceNames.PrincipalElement"; }
        public static string PropertiesPermission() { return "ServiceNames.PropertiesPermission"; }
        public static string PutBlockList() { return "ServiceNames.PutBlockList"; }
        public static string PutBlockListDone() { return "ServiceNames.PutBlockListDone"; }
        public static string Q() { return "ServiceNames.Q"; }
        public static string q() { return "ServiceNames.q"; }
        public static string R() { return "ServiceNames.R"; }
        public static string r() { return "ServiceNames.r"; }
        public static string RandomAccessNotSupported() { return "ServiceNames.RandomAccessNotSupported"; }
        public static string ReadCancelled() { return "ServiceNames.ReadCancelled"; }
        public static string RestClientNotInitialized() { return "ServiceNames.RestClientNotInitialized"; }
        public static string RetrievedHeader() { return "ServiceNames.RetrievedHeader"; }
        public static string RetrievedStatus() { return "ServiceNames.RetrievedStatus"; }
        public static string S() { return "ServiceNames.S"; }
        public static string s() { return "ServiceNames.s"; }
        public static string SearchPrefix() { return "ServiceNames.SearchPrefix"; }
        public static string SecureSuffix() { return "ServiceNames.SecureSuffix"; }
        public static string SetContainerAccess() { return "ServiceNames.SetContainerAccess"; }
        public static string SetContainerAccessDone() { return "ServiceNames.SetContainerAccessDone"; }
        public static string SetMetadata() { return "ServiceNames.SetMetadata"; }
        public static string SetPermissions() { return "ServiceNames.SetPermissions"; }
        public static string SetPermissionsDone() { return "ServiceNames.SetPermissionsDone"; }
        public static string SetProperties() { return "ServiceNames.SetProperties"; }
        public static string SetPropertiesAndMetadata() { return "ServiceNames.SetPropertiesAndMetadata"; }
        public static string SetServiceProperties() { return "ServiceNames.SetServiceProperties"; }
        public static string SetServicePropertiesDone() { return "ServiceNames.SetServicePropertiesDone"; }
        public static string SourceNotFound() { return "ServiceNames.SourceNotFound"; }
        public static string StatusOk() { return "ServiceNames.StatusOk"; }
        public static string T() { return "ServiceNames.T"; }
        public static string t() { return "ServiceNames.t"; }
        public static string TotalSizeKey() { return "ServiceNames.TotalSizeKey"; }
        public static string TypeAttribute() { return "ServiceNames.TypeAttribute"; }
        public static string U() { return "ServiceNames.U"; }
        public static string UnableToCheckContainer() { return "ServiceNames.UnableToCheckContainer"; }
        public static string UnableToCopyBlob() { return "ServiceNames.UnableToCopyBlob"; }
        public static string UnableToCreateContainer() { return "ServiceNames.UnableToCreateContainer"; }
        public static string UnableToDeleteContainer() { return "ServiceNames.UnableToDeleteContainer"; }
        public static string UnableToDownload() { return "ServiceNames.UnableToDownload"; }
        public static string UnableToFetchOwnership() { return "ServiceNames.UnableToFetchOwnership"; }
        public static string UnableToGetAccessList() { return "ServiceNames.UnableToGetAccessList"; }
        public static string UnableToGetBlockList() { return "ServiceNames.UnableToGetBlockList"; }
        public static string UnableToGetContainerAccess() { return "ServiceNames.UnableToGetContainerAccess"; }
        public static string UnableToGetMetadata() { return "ServiceNames.UnableToGetMetadata"; }
        public static string UnableToGetPageRanges() { return "ServiceNames.UnableToGetPageRanges"; }
        public static string UnableToGetProperties() { return "ServiceNames.UnableToGetProperties"; }
        public static string UnableToGetServiceProperties() { return "ServiceNames.UnableToGetServiceProperties"; }
        public static string UnableToListBlobs() { return "ServiceNames.UnableToListBlobs"; }
        public static string UnableToPutBlockList() { return "ServiceNames.UnableToPutBlockList"; }
        public static string UnableToReadBlob() { return "ServiceNames.UnableToReadBlob"; }
        public static string UnableToSetContainerAccess() { return "ServiceNames.UnableToSetContainerAccess"; }
        public static string UnableToSetPermissions() { return "ServiceNames.UnableToSetPermissions"; }
        public static string UnableToSetPropertiesAndMetadata() { return "ServiceNames.UnableToSetPropertiesAndMetadata"; }
        public static string UnableToSetServiceProperties() { return "ServiceNames.UnableToSetServiceProperties"; }
        public static string UnableToUpdateBlob() { return "ServiceNames.UnableToUpdateBlob"; }
        public static string UnableToUpdateOwnership() { return "ServiceNames.UnableToUpdateOwnership"; }
        public static string UnableToUpload() { return "ServiceNames.UnableToUpload"; }
        public static string UnableToUploadBlock() { return "ServiceNames.UnableToUploadBlock"; }
        public static string UnableToUploadBlocks() { return "ServiceNames.UnableToUploadBlocks"; }
        public static string UnableToUploadPage() { return "ServiceNames.UnableToUploadPage"; }
        public static string UnknownAccessLevel() { return "ServiceNames.UnknownAccessLevel"; }
        public static string UpdateOwnership() { return "ServiceNames.UpdateOwnership"; }
        public static string UpdateOwnershipDone() { return "ServiceNames.UpdateOwnershipDone"; }
        public static string UploadBlock() { return "ServiceNames.UploadBlock"; }
        public static string UploadBlockDone() { return "ServiceNames.UploadBlockDone"; }
        public static string UploadBlocks() { return "ServiceNames.UploadBlocks"; }
        public static string UploadBlocksDone() { return "ServiceNames.UploadBlocksDone"; }
        public static string UploadDone() { return "ServiceNames.UploadDone"; }
        public static string UploadPage() { return "ServiceNames.UploadPage"; }
        public static string W() { return "ServiceNames.W"; }
        public static string Wildcard() { return "ServiceNames.Wildcard"; }
        public static string XsiPrefix() { return "ServiceNames.XsiPrefix"; }
        /// <summary>
        /// Every accessor from the start of this class to here has the same shape: no arguments, no
        /// state and no side effects. Callers may invoke them in any order, from any thread, any
        /// number of times.
        /// </summary>
        public static string z() { return "ServiceNames.z"; }
    }
}
