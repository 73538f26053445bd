/*
 * Parses a bucket-listing XML response into an immutable result holding scalar fields, object
 * entries and common prefixes. Parse walks the reader forward, hands each Contents element to
 * ObjectEntry.Parse and each CommonPrefixes element to ParseCommonPrefixes, and builds the result
 * at the closing ListBucketResult or ListBucketResponse element. When a truncated listing has no
 * NextMarker, the marker for the next page is taken from the last key or prefix read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;
using TorbeRo.Base.Collections;

namespace TorbeRo.S3Client.Data
{
    class InternalListBucketResult
    {
        private readonly string _name;
        private readonly string _prefix;
        private readonly string _marker;
        private readonly int _maxKeys;
        private readonly bool _isTruncated;
        private readonly string _delimiter;
        private readonly ReadOnlyList<ObjectEntry> _objects;
        private readonly ReadOnlyList<string> _commonPrefixes;

        /// <summary>
        /// Objects and prefixes are handed out only as the ReadOnlyList instances built here.
        /// </summary>
        public InternalListBucketResult(string name, string prefix, string marker,
            int maxKeys, bool isTruncated, string delimiter, IEnumerable<ObjectEntry> objects, IEnumerable<string> commonPrefixes)
        {
            _name = name;
            _prefix = prefix;
            _marker = marker;
            _maxKeys = maxKeys;
            _isTruncated = isTruncated;
            _delimiter = delimiter;
            _objects = new ReadOnlyList<ObjectEntry>(objects);
            _commonPrefixes = new ReadOnlyList<string>(commonPrefixes);
        }

        public string Name
        {
            get { return _name; }
        }

        public string Prefix
        {
            get { return _prefix; }
        }
        
        /// <summary>
        /// Holds NextMarker from the response, or the value Parse derives for a truncated page; no
        /// other marker element is read.
        /// </summary>
        public string Marker
        {
            get { return _marker; }
        }

        public int MaxKeys
        {
            get { return _maxKeys; }
        }

        public bool IsTruncated
        {
            get { return _isTruncated; }
        }

        public string Delimiter
        {
            get { return _delimiter; }
        }

        public ReadOnlyList<ObjectEntry> Objects
        {
            get { return _objects; }
        }

        public ReadOnlyList<string> CommonPrefixes
        {
            get { return _commonPrefixes; }
        }


        public static InternalListBucketResult Parse(XmlReader reader)
        {
            string name = null;
            string prefix = null;
            string marker = null; 
            // Int32.MinValue remains when the response has no MaxKeys element.
            int maxKeys = Int32.MinValue;
            bool isTruncated = false;
            string delimiter = null;

            var objects = new List<ObjectEntry>();
            var prefihes = new List<string>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "Name")
                        name = ByteFormatter.A(reader);
                    else if (reader.Name == "Prefix")
                        prefix = ByteFormatter.A(reader);
                    else if (reader.Name == "NextMarker")
                        marker = ByteFormatter.A(reader);
                    else if (reader.Name == "MaxKeys")
                        maxKeys = Int32.Parse(ByteFormatter.A(reader));
                    else if (reader.Name == "IsTruncated")
                        isTruncated = Boolean.Parse(ByteFormatter.A(reader));
                    else if (reader.Name == "Delimiter")
                        delimiter = ByteFormatter.A(reader);
                    else if (reader.Name == "Contents") 
                        objects.Add(ObjectEntry.Parse(reader));
                    else if (reader.Name == "CommonPrefixes")
                        prefihes.AddRange(ParseCommonPrefixes(reader));
                } 

                if ( reader.NodeType == XmlNodeType.EndElement )
                {
                    if (reader.Name == "ListBucketResult" || reader.Name == "ListBucketResponse" )
                    {
                        // A truncated page with keys a, b, c and no NextMarker gets marker c. With
                        // no keys it uses the last common prefix, and with neither it throws.
                        if (isTruncated && marker == null)
                        {
                            if (objects.Count > 0)
                                marker = objects[objects.Count - 1].GetKey();
                            else if (prefihes.Count > 0)
                                marker = prefihes[prefihes.Count - 1];
                            else
                                throw new TorbeRo.Base.Exceptions.ClientLibException("Unable to parse the ListBucket result: result is truncated, but no keys are present.");
                        }

                        return new InternalListBucketResult( name, prefix, marker,
                                maxKeys, isTruncated,  delimiter, objects, prefihes);
                    }
                }
            }

            // Throws if the reader ends before the closing list element.
            throw ClientLibException.A(Resources.strFailedParsListBucketResult);
        }

        /// <summary>
        /// Yields the text of each Prefix element until the closing CommonPrefixes element or the
        /// end of the reader. Nothing is read until the caller enumerates.
        /// </summary>
        protected static IEnumerable<string> ParseCommonPrefixes(XmlReader reader)
        { 
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "Prefix")
                        yield return ByteFormatter.A(reader);
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.Name == "CommonPrefixes")
                        yield break;
                }
            }
        }
    }
}
