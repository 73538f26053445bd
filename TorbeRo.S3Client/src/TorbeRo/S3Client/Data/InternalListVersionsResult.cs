using System.Collections.Generic;
using TorbeRo.Base.Collections;

namespace TorbeRo.S3Client.Data
{
    /// <summary>
    /// One parsed page of a bucket's version listing (ListVersionsResultParser builds it). The
    /// version and prefix lists are wrapped read-only at construction; the markers stay null when
    /// the reply omits them. Only what the listing callers read is kept.
    /// </summary>
    public class InternalListVersionsResult
    {
        private readonly string _nextKeyMarker;
        private readonly string _nextVersionIdMarker;
        private readonly bool _isTruncated;
        private readonly ReadOnlyList<ObjectVersion> _objects;
        private readonly ReadOnlyList<string> _commonPrefixes;

        public InternalListVersionsResult(string name, string prefix, string keyMarker, string versionIdMarker, string nextKeyMarker, string nextVersionIdMarker,
            int maxKeys, bool isTruncated, string delimiter, IEnumerable<ObjectVersion> objects, IEnumerable<string> commonPrefixes)
        {
            _nextKeyMarker = nextKeyMarker;
            _nextVersionIdMarker = nextVersionIdMarker;
            _isTruncated = isTruncated;
            _objects = new ReadOnlyList<ObjectVersion>(objects);
            _commonPrefixes = new ReadOnlyList<string>(commonPrefixes);
        }

        public string NextKeyMarker
        {
            get { return _nextKeyMarker; }
        }

        public string NextVersionIdMarker
        {
            get { return _nextVersionIdMarker; }
        }

        public bool IsTruncated
        {
            get { return _isTruncated; }
        }

        public ReadOnlyList<ObjectVersion> Objects
        {
            get { return _objects; }
        }

        public ReadOnlyList<string> CommonPrefixes
        {
            get { return _commonPrefixes; }
        }
    }
}
