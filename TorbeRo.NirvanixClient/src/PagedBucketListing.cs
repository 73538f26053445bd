/*
 * Builds a ListBucketResult from a paged listing reply, where folders and files come as separate
 * entry elements and the reply carries record counts instead of a truncation flag.
 * ParsePagedListing walks the reader once, sending each folder entry to ParseCommonPrefixe and
 * each file entry to ParseContents; both advance the shared reader to their entry's end before the
 * main loop continues. At the closing listing element it works out truncation from the page
 * number, page size and counts, then returns the result or throws the first error code seen.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base.Exceptions;
using System.Xml;
using TorbeRo.NirvanixClient.Properties;
using TorbeRo.Base.Data;

    /// <summary>
    /// A ListBucketResult filled from a paged listing reply, with truncation worked out from the
    /// record counts.
    /// </summary>
    internal class PagedBucketListing : ListBucketResult
    {
       
        #region c'tor

        public PagedBucketListing(string name, string prefix, string delimiter, int maxKeys, bool isTruncated, 
            string marker, IEnumerable<ObjectEntry> objectEntries, IEnumerable<string> folders)
            :base(name,prefix,delimiter,maxKeys,isTruncated,marker,objectEntries,folders)
        {
        }

        #endregion

        #region XML Parsing
        /// <summary>
        /// pageNo is taken as one-based and pageSize as the number of records per full page;
        /// pageSize is also stored as MaxKeys. The name stays empty, the marker is always empty and
        /// the delimiter is the separator resource.
        /// </summary>
        public static PagedBucketListing ParsePagedListing(XmlReader listBucketResult, int pageNo, int pageSize)
        {
            string name = string.Empty;
            string prefix =  string.Empty ;
            string delimeter = Resources.str_Separator;
            string strError = string.Empty;
            int resultSetFirstRecordNumber = 0;
            int resultSetRecordCount = 0;
            int totalRecordCount = 0;
            int totalRecordCoun = 0;
            bool isTruncated = false;

            List<ObjectEntry> objectEntries = new List<ObjectEntry>();
            List<string> folders = new List<string>();

            while (listBucketResult.Read())
            {
                if (listBucketResult.NodeType == XmlNodeType.Element )
                {
                    if (listBucketResult.Name == Resources.xnFolderListEntry)
                    {
                        folders.Add(ParseCommonPrefixe(listBucketResult)); 
                    }

                    if (listBucketResult.Name == Resources.xnFileListEntry)
                    {
                        objectEntries.Add(ParseContents(listBucketResult));
                    }


                    // A path element met by the main loop sets the prefix; path elements inside
                    // file entries are consumed by ParseContents and never reach this check.
                    if (listBucketResult.Name == Resources.xnPath)
                    {
                        prefix = XmlReaderHelper.ReadString(listBucketResult);
                    }
                }
                    
                // Runs on every node, but strError keeps the first error seen, so later nodes
                // cannot clear it.
                string nodeError = XmlReaderHelper.ReadString<string>(listBucketResult, Resources.xnErrorCode);
                if (string.IsNullOrEmpty(strError))
                {
                    strError = nodeError;
                }
                // Each count starts at zero and keeps the largest value read so far, so it never
                // decreases once set.
                resultSetFirstRecordNumber = Math.Max(XmlReaderHelper.ReadString<int>(listBucketResult, Resources.xnResultSetFirstRecordNumber), resultSetFirstRecordNumber);
                resultSetRecordCount = Math.Max(XmlReaderHelper.ReadString<int>(listBucketResult, Resources.xnResultSetRecordCount), resultSetRecordCount);
                totalRecordCount = Math.Max(XmlReaderHelper.ReadString<int>(listBucketResult, Resources.xnTotalRecordCount), totalRecordCount);
                totalRecordCoun = Math.Max(XmlReaderHelper.ReadString<int>(listBucketResult, Resources.xnTotalRecordCoun), totalRecordCoun);

                if (listBucketResult.NodeType == XmlNodeType.EndElement )
                {
                    if (listBucketResult.Name == Resources.xnGetListingResult)
                    {
                        // The counts are summed under checked, so overflow raises
                        // OverflowException rather than wrapping. Example: count 50, page 1 of 50,
                        // total 100 gives 50 < 100, so it is truncated.
                        isTruncated = checked(( pageNo - 1) * pageSize + resultSetRecordCount < totalRecordCount + totalRecordCoun);
                        if(!string.IsNullOrEmpty(strError))
                        {
                            throw ClientLibException.Create(strError);
                        }
                        return new PagedBucketListing(name, prefix, delimeter, pageSize, isTruncated, string.Empty, objectEntries, folders);
                    }
                }
            }

            throw ClientLibException.Create(Resources.strFailedParsListBucketResult);
        }
        #endregion

        
        /// <summary>
        /// Reads one folder entry and returns its name text with the separator resource appended,
        /// so folder names end in the separator; an entry with no name element gives just an empty
        /// string.
        /// </summary>
        private static string ParseCommonPrefixe(XmlReader xmlReader)
        {
            string name = string.Empty ;
            
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == Resources.xnName)
                {
                    name = XmlReaderHelper.ReadString(xmlReader) + Resources.str_Separator;
                }
                
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == Resources.xnFolderListEntry)
                {
                    return name;
                }
            }
            // Reached when the reader ends inside a folder entry.
            throw ClientLibException.Create(Resources.strFailedParseCommonPrefix);
        }
        
        /// <summary>
        /// Reads one file entry into an ObjectEntry: path as name, size and last modified time from
        /// the entry, while owner, ETag and storage class are fixed resource values. Size stays
        /// zero and the time DateTime.MinValue when their elements are missing.
        /// </summary>
        private static ObjectEntry ParseContents(XmlReader xmlReader)
        {
            ACLPrincipal aCLPrincipal = new ACLPrincipal(Resources.ID_Owner, Resources.DisplayName_Owner,false);
            string name = string.Empty;
            DateTime lastModified = DateTime.MinValue;
            long Size = 0;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == Resources.xnFileSizeBytes)
                    {
                        // Convert.ToInt64 throws FormatException or OverflowException on text that
                        // is not a 64-bit integer.
                        Size = System.Convert.ToInt64(XmlReaderHelper.ReadString(xmlReader));
                    }

                    if (xmlReader.Name == Resources.xnPath)
                    {
                        name = XmlReaderHelper.ReadString(xmlReader);
                    }

                    if (xmlReader.Name == Resources.xnLastModified)
                    {
                        // Convert.ToDateTime parses with the current culture, so the same reply
                        // text can give different times or fail on machines with different
                        // settings.
                        lastModified =  System.Convert.ToDateTime(XmlReaderHelper.ReadString(xmlReader));
                    }
                }
                
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == Resources.xnFileListEntry)
                {
                    return new ObjectEntry(name, lastModified, Resources.etag_Value, Size, Resources.StorageClass_Standart, aCLPrincipal);
                }
            }
            throw ClientLibException.Create(Resources.strFailedParsContent);
        }
    }
