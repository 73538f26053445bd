// The part's string resources (TorbeRo.NirvanixClient.Properties.Resources). The part came without
// its designer file or .resx, so no text of them is known: each returns its own name as a placeholder.
namespace TorbeRo.NirvanixClient.Properties
{
    internal static class Resources
    {
        internal static string DisplayName_Owner { get { return "Resources.DisplayName_Owner"; } }
        internal static string etag_Value { get { return "Resources.etag_Value"; } }
        internal static string GroupType_Account { get { return "Resources.GroupType_Account"; } }
        internal static string GroupType_Customer { get { return "Resources.GroupType_Customer"; } }
        internal static string GroupType_Group { get { return "Resources.GroupType_Group"; } }
        internal static string GroupType_Project { get { return "Resources.GroupType_Project"; } }
        internal static string ID_Owner { get { return "Resources.ID_Owner"; } }
        internal static string StorageClass_Standart { get { return "Resources.StorageClass_Standart"; } }
        internal static string str_Separator { get { return "Resources.str_Separator"; } }
        internal static string strAllUsers { get { return "Resources.strAllUsers"; } }
        internal static string strAllUsersDescription { get { return "Resources.strAllUsersDescription"; } }
        internal static string strAuthenticatedUsers { get { return "Resources.strAuthenticatedUsers"; } }
        internal static string strAuthenticatedUsersDescription { get { return "Resources.strAuthenticatedUsersDescription"; } }
        internal static string strEmpty { get { return "Resources.strEmpty"; } }
        internal static string strFailedAuth { get { return "Resources.strFailedAuth"; } }
        internal static string strFailedParsContent { get { return "Resources.strFailedParsContent"; } }
        internal static string strFailedParseBucketLogging { get { return "Resources.strFailedParseBucketLogging"; } }
        internal static string strFailedParseCommonPrefix { get { return "Resources.strFailedParseCommonPrefix"; } }
        internal static string strFailedParseCopyObjectResult { get { return "Resources.strFailedParseCopyObjectResult"; } }
        internal static string strFailedParsListBucketResult { get { return "Resources.strFailedParsListBucketResult"; } }
        internal static string strFailedReadListBuckets { get { return "Resources.strFailedReadListBuckets"; } }
        internal static string strLogDelivery { get { return "Resources.strLogDelivery"; } }
        internal static string strLogDeliveryDescription { get { return "Resources.strLogDeliveryDescription"; } }
        internal static string strPutResultFaild { get { return "Resources.strPutResultFaild"; } }
        internal static string strRoot { get { return "Resources.strRoot"; } }
        internal static string strUnbalancedBucket { get { return "Resources.strUnbalancedBucket"; } }
        internal static string strUnbalancedGroupList { get { return "Resources.strUnbalancedGroupList"; } }
        internal static string xnAccessInformation { get { return "Resources.xnAccessInformation"; } }
        internal static string xnAccessKeyID { get { return "Resources.xnAccessKeyID"; } }
        internal static string xnActionResult { get { return "Resources.xnActionResult"; } }
        internal static string xnBucketName { get { return "Resources.xnBucketName"; } }
        internal static string xnCommonPrefixes { get { return "Resources.xnCommonPrefixes"; } }
        internal static string xnContents { get { return "Resources.xnContents"; } }
        internal static string xnDelimiter { get { return "Resources.xnDelimiter"; } }
        internal static string xnError { get { return "Resources.xnError"; } }
        internal static string xnErrorCode { get { return "Resources.xnErrorCode"; } }
        internal static string xnException { get { return "Resources.xnException"; } }
        internal static string xnFilderPath { get { return "Resources.xnFilderPath"; } }
        internal static string xnFileListEntry { get { return "Resources.xnFileListEntry"; } }
        internal static string xnFileName { get { return "Resources.xnFileName"; } }
        internal static string xnFileSizeBytes { get { return "Resources.xnFileSizeBytes"; } }
        internal static string xnFolderId { get { return "Resources.xnFolderId"; } }
        internal static string xnFolderListEntry { get { return "Resources.xnFolderListEntry"; } }
        internal static string xnGetListingResult { get { return "Resources.xnGetListingResult"; } }
        internal static string xnGroupListEntry { get { return "Resources.xnGroupListEntry"; } }
        internal static string xnGroupListResult { get { return "Resources.xnGroupListResult"; } }
        internal static string xnIsTruncated { get { return "Resources.xnIsTruncated"; } }
        internal static string xnLastModified { get { return "Resources.xnLastModified"; } }
        internal static string xnListBucketResult { get { return "Resources.xnListBucketResult"; } }
        internal static string xnMakeFolderResult { get { return "Resources.xnMakeFolderResult"; } }
        internal static string xnMaxKeys { get { return "Resources.xnMaxKeys"; } }
        internal static string xnName { get { return "Resources.xnName"; } }
        internal static string xnNextMarker { get { return "Resources.xnNextMarker"; } }
        internal static string xnPath { get { return "Resources.xnPath"; } }
        internal static string xnPrefix { get { return "Resources.xnPrefix"; } }
        internal static string xnResultSetFirstRecordNumber { get { return "Resources.xnResultSetFirstRecordNumber"; } }
        internal static string xnResultSetRecordCount { get { return "Resources.xnResultSetRecordCount"; } }
        internal static string xnTotalRecordCoun { get { return "Resources.xnTotalRecordCoun"; } }
        internal static string xnTotalRecordCount { get { return "Resources.xnTotalRecordCount"; } }
        internal static string xnUploadResult { get { return "Resources.xnUploadResult"; } }
    }
}
