/*
 * Reads one folder entry from an XmlReader into a BucketInfo with the entry's name and last
 * modified time, returning at the entry's closing element and throwing strUnbalancedBucket if the
 * reader ends first.
 */
using System;
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Data;
using TorbeRo.NirvanixClient.Properties;

    public class TimedEntryReader
    {
        public static BucketInfo ReadTimedEntry(XmlReader bucketEntry)
        {
            string name = string.Empty;
            // Without a last modified element the entry gets the local time at parsing;
            // DateTime.Parse uses the current culture.
            DateTime creationDate = DateTime.Now;
            while (bucketEntry.Read())
            {                
                if (bucketEntry.NodeType == XmlNodeType.Element && bucketEntry.Name == Resources.xnName)
                {
                    name = XmlReaderHelper.ReadString(bucketEntry);
                }
                if (bucketEntry.NodeType == XmlNodeType.Element && bucketEntry.Name == Resources.xnLastModified)
                {
                    creationDate = DateTime.Parse(XmlReaderHelper.ReadString(bucketEntry));
                }
                if (bucketEntry.NodeType == XmlNodeType.EndElement)
                {
                    if (bucketEntry.Name == Resources.xnFolderListEntry)
                    {
                        return new BucketInfo(name, creationDate);
                    }
                }
            }

            throw ClientLibException.Create(Resources.strUnbalancedBucket);
        }
    }
