/*
 * Holds one page of a bucket listing: its name, prefix, delimiter, key limit, truncation flag,
 * next marker, object entries and common prefixes. ParseListing walks an XmlReader forward,
 * dispatching each element by name to a plain text read, a number or flag parse, ObjectEntry.Parse
 * or ParseCommonPrefixes, and builds the result when the closing listing element arrives. All
 * fields are readonly and set by the constructor, which wraps both sequences in ReadOnlyList.
 */
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using System.Xml;
using TorbeRo.NirvanixClient.Properties;

    internal class ListBucketResult
    {
        #region Private members
        private readonly string m_bucketName;
        private readonly string m_prefix;
        private readonly string m_delimiter;
        private readonly int m_maxKeys;
        private readonly bool m_isTruncated;
        private readonly string m_marker;
        private readonly ReadOnlyList<ObjectEntry> m_objectEntries;
        private readonly ReadOnlyList<string> m_folders;
        #endregion

        #region Public members

        public string Name
        {
            get { return this.m_bucketName; }
        }

        public string Prefix
        {
            get { return this.m_prefix; }
        }

        public string Delimiter
        {
            get { return this.m_delimiter; }
        }

        public int MaxKeys
        {
            get { return m_maxKeys; }
        }

        public bool IsTruncated
        {
            get { return m_isTruncated; }
        }

        public string Marker
        {
            get { return m_marker; }
        }

        public ReadOnlyList<ObjectEntry> Objects
        {
            get { return m_objectEntries; }
        }

        public ReadOnlyList<string> CommonPrefixes
        {
            get { return m_folders; }
        }
        #endregion

        #region c'tor

        /// <summary>
        /// Also serves as the base constructor for PagedBucketListing, which passes its own values
        /// for every argument.
        /// </summary>
        public ListBucketResult(string name, string prefix, string delimiter, int maxKeys, bool isTruncated, 
            string marker, IEnumerable<ObjectEntry> objectEntries, IEnumerable<string> folders)
        {
            m_bucketName = name;
            m_prefix = prefix;
            m_delimiter = delimiter;
            m_maxKeys = maxKeys;
            m_isTruncated = isTruncated;
            m_marker = marker;
            m_objectEntries = new ReadOnlyList<ObjectEntry>(objectEntries);
            m_folders = new ReadOnlyList<string>(folders);
        }

        #endregion

        #region XML Parsing
        public static ListBucketResult ParseListing(XmlReader listBucketResult)
        {
            string name = null;
            string prefix = null;
            string delimiter = null;
            // int.MinValue marks a reply with no key limit element; callers see that value in
            // MaxKeys rather than zero.
            int maxKeys = int.MinValue;
            bool isTruncated = false;
            string marker = null;

            List<ObjectEntry> objectEntries = new List<ObjectEntry>();
            List<string> folders = new List<string>();


            while (listBucketResult.Read())
            {
                // The branches form one else-if chain, so each element node is handled by at most
                // one reader; element names not listed are skipped.
                if (listBucketResult.NodeType == XmlNodeType.Element)
                {
                    if (listBucketResult.Name == Resources.xnName)
                    {
                        name = XmlReaderHelper.ReadString(listBucketResult);
                    }
                    else if (listBucketResult.Name == Resources.xnNextMarker)
                    {
                        marker = XmlReaderHelper.ReadString(listBucketResult);
                    }
                    else if (listBucketResult.Name == Resources.xnPrefix)
                    {
                        prefix = XmlReaderHelper.ReadString(listBucketResult);
                    }
                    else if (listBucketResult.Name == Resources.xnMaxKeys)
                    {
                        // int.Parse throws FormatException or OverflowException on text that is
                        // not a 32-bit integer, and that exception leaves this method uncaught.
                        maxKeys = int.Parse(XmlReaderHelper.ReadString(listBucketResult));
                    }                    
                    else if (listBucketResult.Name == Resources.xnIsTruncated)
                    {
                        // bool.Parse accepts only "true" or "false" in any letter case, with
                        // surrounding white space, and throws FormatException otherwise.
                        isTruncated = bool.Parse(XmlReaderHelper.ReadString(listBucketResult));
                    }
                    else if (listBucketResult.Name == Resources.xnDelimiter)
                    {
                        delimiter = XmlReaderHelper.ReadString(listBucketResult);
                    }
                    else if (listBucketResult.Name == Resources.xnContents)
                    {
                        objectEntries.Add(ObjectEntry.Parse(listBucketResult));
                    }
                    else if (listBucketResult.Name == Resources.xnCommonPrefixes)
                    {
                        // ParseCommonPrefixes is a lazy iterator over the same reader; AddRange
                        // enumerates it at once, so the reader has reached the end of the common
                        // prefixes element before this loop reads the next node.
                        folders.AddRange(ParseCommonPrefixes(listBucketResult));
                    }                 
                }

                if (listBucketResult.NodeType == XmlNodeType.EndElement)
                {
                    if (listBucketResult.Name == Resources.xnListBucketResult)
                    {
                        return new ListBucketResult(name, prefix, delimiter, maxKeys, isTruncated, marker, objectEntries, folders);
                    }
                }
            }

            // Reached when the reader runs out before the closing listing element, for example on
            // a cut-off reply.
            throw ClientLibException.Create(Resources.strFailedParsListBucketResult);
        }

        /// <summary>
        /// Yields the text of each prefix element until the end of the enclosing common prefixes
        /// element. If the reader runs out first, enumeration just stops, so a cut reply gives the
        /// prefixes read so far and no error here.
        /// </summary>
        private static IEnumerable<string> ParseCommonPrefixes(XmlReader xmlReader)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == Resources.xnPrefix)
                {
                    yield return XmlReaderHelper.ReadString(xmlReader);
                }
                
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == Resources.xnCommonPrefixes)
                {
                    yield break;
                }
            }
        }
        #endregion
    }
