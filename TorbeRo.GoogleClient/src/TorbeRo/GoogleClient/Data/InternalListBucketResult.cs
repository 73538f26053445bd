/*
 * Parses one page of a bucket listing from XML into an immutable result. Parse walks the reader
 * once, taking scalar settings from their elements, handing each Contents element to
 * ObjectEntry.Parse and each CommonPrefixes block to ParseCommonPrefixes. It builds the result
 * when the ListBucketResponse end element is reached or input ends.
 */
using ObjectInfo = ObjectEntry;
using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Collections;

namespace TorbeRo.GoogleClient.Data
{
    internal class InternalListBucketResult
    {
        private readonly string _name;
        private readonly string _prefix;
        /// <summary>
        /// Holds the NextMarker value from the reply; Parse reads no Marker element.
        /// </summary>
        private readonly string _marker;
        private readonly int _maxKeys;
        private readonly bool _isTruncated;
        private readonly string _delimiter;

        private readonly ReadOnlyList<ObjectInfo> _objects;
        private readonly ReadOnlyList<string> _commonPrefixes;

        public InternalListBucketResult(string name, string prefix, string marker, int maxKeys, bool isTruncated,
                                        string delimiter, IEnumerable<ObjectInfo> objects, IEnumerable<string> commonPrefixes)
        {
            _name = name;
            _prefix = prefix;
            _marker = marker;
            _maxKeys = maxKeys;
            _isTruncated = isTruncated;
            _delimiter = delimiter;
            _objects = new ReadOnlyList<ObjectInfo>(objects);
            _commonPrefixes = new ReadOnlyList<string>(commonPrefixes);
        }


        public string Name { get { return _name; } }
        public string Prefix { get { return _prefix; } }
        public string Marker { get { return _marker; } }
        public int MaxKeys { get { return _maxKeys; } }
        public bool IsTruncated { get { return _isTruncated; } }
        public string Delimiter { get { return _delimiter; } }

        public ReadOnlyList<ObjectInfo> Objects { get { return _objects; } }
        public ReadOnlyList<string> CommonPrefixes { get { return _commonPrefixes; } }


        public static InternalListBucketResult Parse(XmlReader reader)
        {
            string name = null;
            string prefix = null;
            string marker = null;
            // Stays int.MinValue (-2147483648) when no MaxKeys element is present, so an absent
            // element is distinguishable from zero.
            int maxKeys = int.MinValue;
            bool isTruncated = false;
            string delimiter = null;

            List<ObjectInfo> objects = new List<ObjectInfo>();
            List<string> commonPrefixList = new List<string>();

            // Number and boolean text go through int.Parse and bool.Parse, which throw on
            // malformed values; bool.Parse accepts true or false in any letter case.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "Name") { name = CollectionHelper.GetValue(reader); }
                    else if (reader.Name == "Prefix") { prefix = CollectionHelper.GetValue(reader); }
                    else if (reader.Name == "NextMarker") { marker = CollectionHelper.GetValue(reader); }
                    else if (reader.Name == "MaxKeys") { maxKeys = int.Parse(CollectionHelper.GetValue(reader)); }
                    else if (reader.Name == "IsTruncated") { isTruncated = bool.Parse(CollectionHelper.GetValue(reader)); }
                    else if (reader.Name == "Delimiter") { delimiter = CollectionHelper.GetValue(reader); }
                    else if (reader.Name == "Contents") { objects.Add(ObjectEntry.Parse(reader)); }
                    else if (reader.Name == "CommonPrefixes") { commonPrefixList.AddRange(ParseCommonPrefixes(reader)); }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ListBucketResponse")
                {
                    return new InternalListBucketResult(name, prefix, marker, maxKeys, isTruncated, delimiter, objects, commonPrefixList);
                }
            }
            // If input ends first, whatever was gathered is still returned rather than an error.
            return new InternalListBucketResult(name, prefix, marker, maxKeys, isTruncated, delimiter, objects, commonPrefixList);
        }

        /// <summary>
        /// An iterator, so the reader advances only as AddRange enumerates it. AddRange reads it to
        /// the end, leaving the reader on the CommonPrefixes end element before the outer loop
        /// resumes. Because this consumes the block, its inner Prefix elements never reach Parse
        /// and cannot overwrite the listing prefix, and several blocks simply add up.
        /// </summary>
        private static IEnumerable<string> ParseCommonPrefixes(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Prefix") { yield return CollectionHelper.GetValue(reader); }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "CommonPrefixes") { break; }
            }
        }
    }
}
