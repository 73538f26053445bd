/*
 * Serializable page of in-progress multipart uploads. The marker fields position the next page,
 * and IsTruncated reports whether another page follows.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.GoogleClient.Data
{
    [System.Serializable]
    public class ListMultipartUploadsResult
    {
        public string Bucket;
        public string KeyMarker;
        public string UploadIdMarker;
        public string NextKeyMarker;
        public string NextUploadIdMarker;
        public long MaxUploads;
        public bool IsTruncated;
        /// <summary>
        /// Each item is a repeated Upload element with no wrapping element.
        /// </summary>
        [XmlElement("Upload")]
        public List<Upload> UploadList;
    }
}
