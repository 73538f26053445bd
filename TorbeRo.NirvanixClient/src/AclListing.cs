/*
 * Parses a folder listing reply into a BucketListing whose owner is a fixed principal built from
 * resource strings rather than read from the XML. Each folder entry element is handed to
 * TimedEntryReader.ReadTimedEntry, which advances the same reader to that entry's end, and the
 * result is returned only when the closing listing element is met.
 */
using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Data;
using TorbeRo.NirvanixClient.Properties;

    internal class AclListing : BucketListing
    {
        #region c'tor

        private AclListing(ACLPrincipal owner, IEnumerable<BucketInfo> buckets)
            : base(owner,buckets)
        {           
        }
        #endregion

        #region XML Parsing
        /// <summary>
        /// Throws a ClientLibException with the stored error code if one was seen, or with
        /// strFailedReadListBuckets if the reader ends before the closing listing element.
        /// </summary>
        public static BucketListing ParseAclListing(XmlReader listAllMyBucketsResult, int pageSize)
        {
            ACLPrincipal owner = new ACLPrincipal(Resources.ID_Owner, Resources.DisplayName_Owner, false);
            List<BucketInfo> buckets = new List<BucketInfo>();
            string strError = string.Empty;


            while (listAllMyBucketsResult.Read())
            {
                if (listAllMyBucketsResult.NodeType == XmlNodeType.Element && listAllMyBucketsResult.Name == Resources.xnFolderListEntry)
                {
                    buckets.Add(TimedEntryReader.ReadTimedEntry(listAllMyBucketsResult));
                }

                // strError keeps the last non-empty error code read from any node.
                string strNodeError = XmlReaderHelper.ReadString<string>(listAllMyBucketsResult, Resources.xnErrorCode);
                if (!string.IsNullOrEmpty(strNodeError))
                {
                    strError = strNodeError;
                }
                XmlReaderHelper.ReadString<int>(listAllMyBucketsResult, Resources.xnResultSetFirstRecordNumber);
                XmlReaderHelper.ReadString<int>(listAllMyBucketsResult, Resources.xnResultSetRecordCount);
                XmlReaderHelper.ReadString<int>(listAllMyBucketsResult, Resources.xnTotalRecordCount);
                XmlReaderHelper.ReadString<int>(listAllMyBucketsResult, Resources.xnTotalRecordCoun);

                
                if (listAllMyBucketsResult.NodeType == XmlNodeType.EndElement && listAllMyBucketsResult.Name == Resources.xnGetListingResult)
                {
                    // An error code anywhere in the reply makes the whole listing fail, even if
                    // folder entries were read.
                    if(!string.IsNullOrEmpty (strError))
                    {
                        throw ClientLibException.Create(strError);
                    }
                    return new AclListing(owner, buckets);
                }

            }

            throw ClientLibException.Create(Resources.strFailedReadListBuckets);
        }


        #endregion
    }
