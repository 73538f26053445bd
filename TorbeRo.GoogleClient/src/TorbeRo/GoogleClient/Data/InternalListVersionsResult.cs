/*
 * Turns an XML version-listing response, read forward through an XmlReader, into an immutable
 * result object. Parse walks the reader once and picks up scalar fields by element name. It hands
 * entry elements to InternalVersionEntry.Parse and each CommonPrefixes block to
 * ParseCommonPrefixes. It builds the result when the closing ListVersionsResult tag is reached,
 * which leaves the reader on that tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.GoogleClient.Properties;


namespace TorbeRo.GoogleClient.Data
{
	// http://docs.aws.amazon.com/AmazonS3/latest/API/RESTBucketGETversion.html
	// http://docs.aws.amazon.com/AmazonS3/latest/dev/ListingKeysUsingAPIs.html
	public class InternalListVersionsResult
	{
		private readonly string _name;
        private readonly string _prefix;
        private readonly int _maxKeys;
        private readonly bool _isTruncated;
        private readonly string _delimiter;

        private string _keyMarker;
        private string _versionIdMarker;
        private string _nextKeyMarker;
        private string _nextVersionIdMarker;

        private readonly ReadOnlyList<InternalVersionEntry> _objects;
        private readonly ReadOnlyList<string> _commonPrefixes;

        /// <summary>
        /// Stores the values as given, with no validation, so any string may be null and maxKeys
        /// may be Int32.MinValue when Parse found no MaxKeys element.
        /// </summary>
        public InternalListVersionsResult(string name, string prefix, string keyMarker, string versionIdMarker, string nextKeyMarker, string nextVersionIdMarker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<InternalVersionEntry> objects, IEnumerable<string> commonPrefixes)
        {
			_name = name;
			_prefix = prefix;
			_keyMarker = keyMarker;
			_versionIdMarker = versionIdMarker;
			_nextKeyMarker = nextKeyMarker;
			_nextVersionIdMarker = nextVersionIdMarker;
			_maxKeys = maxKeys;
			_isTruncated = isTruncated;
			_delimiter = delimiter;

            _objects = new ReadOnlyList<InternalVersionEntry>(objects);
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

		public string KeyMarker
		{
            get { return _keyMarker; }
        }

		public string VersionIdMarker
		{
			get { return _versionIdMarker; }
		}

		public string NextKeyMarker
		{
            get { return _nextKeyMarker; }
        }

		public string NextVersionIdMarker
		{
			get { return _nextVersionIdMarker; }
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

		public ReadOnlyList<InternalVersionEntry> Objects
		{
			get { return _objects; }
		}

        public ReadOnlyList<string> CommonPrefixes
        {
            get { return _commonPrefixes; }
        }

        public static InternalListVersionsResult Parse(XmlReader reader)
        {
			string name = null, prefix = null, keyMarker = null, versionIdMarker = null;
			string nextKeyMarker = null, nextVersionIdMarker = null, delimiter = null;
			List<InternalVersionEntry> objects = new List<InternalVersionEntry>();
			List<string> commonPrefixes = new List<string>();
			// Int32.MinValue marks a response without MaxKeys and passes into the result
			// unchanged, so callers can tell it apart from any real count.
			int maxKeys = Int32.MinValue;
			bool isTruncated = false;

			// Elements are matched by name wherever they appear; elements not listed here are
			// skipped and reading simply continues.
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.Name == "Name")
					{
						name = reader.ReadElementValue();
					}
					else if (reader.Name == "Prefix")
					{
						prefix = reader.ReadElementValue();
					}
					else if (reader.Name == "KeyMarker")
					{
						keyMarker = reader.ReadElementValue();
					}
					else if (reader.Name == "VersionIdMarker")
					{
						versionIdMarker = reader.ReadElementValue();
					}
					else if (reader.Name == "NextKeyMarker")
					{
						nextKeyMarker = reader.ReadElementValue();
					}
					else if (reader.Name == "NextVersionIdMarker")
					{
						nextVersionIdMarker = reader.ReadElementValue();
					}
					else if (reader.Name == "MaxKeys")
					{
						// Int32.Parse and bool.Parse throw FormatException on malformed text, and
						// that exception leaves Parse as is rather than as a ClientLibException.
						maxKeys = Int32.Parse(reader.ReadElementValue());
					}
					else if (reader.Name == "IsTruncated")
					{
						isTruncated = bool.Parse(reader.ReadElementValue());
					}
					else if (reader.Name == "Delimiter")
					{
						delimiter = reader.ReadElementValue();
					}
					else if (reader.Name.In("Version", "DeleteMarker"))
					{
						objects.Add(InternalVersionEntry.Parse(reader));
					}
					else if (reader.Name == "CommonPrefixes")
					{
						// ParseCommonPrefixes is a lazy iterator; AddRange enumerates it at once,
						// so the reader moves past the whole CommonPrefixes block before the outer
						// loop resumes. That is why the Prefix children inside it never overwrite
						// the top-level prefix.
						commonPrefixes.AddRange(ParseCommonPrefixes(reader));
					}
				}

				// Checked on every node, after the element branch, so the result is returned as
				// soon as the closing root tag is read.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ListVersionsResult")
				{
					InternalListVersionsResult result = new InternalListVersionsResult(name, prefix, keyMarker, versionIdMarker, nextKeyMarker, nextVersionIdMarker, maxKeys, isTruncated, delimiter, objects, commonPrefixes);
					return result;
				}
			}

            // Reached only when the reader runs out of nodes before the closing ListVersionsResult
            // tag, as with a cut-off response.
            throw ClientLibException.Create(Resources.strFailedParsListBucketResult);
        }

		/// <summary>
		/// Expects the reader on a CommonPrefixes start element and yields the value of each Prefix
		/// child; a block with two Prefix children yields two entries.
		/// </summary>
		private static IEnumerable<string> ParseCommonPrefixes(XmlReader reader)
		{
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "Prefix") {
					yield return reader.ReadElementValue();
				}
				// Stopping at the matching end tag lets the outer Parse loop go on to later
				// siblings. If that tag is missing, enumeration consumes the rest of the document
				// and Parse then throws.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "CommonPrefixes") {
					break;
				}
			}
		}
	}
}
