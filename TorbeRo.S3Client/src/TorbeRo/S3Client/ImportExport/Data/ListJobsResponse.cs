/*
 * Maps an XML list-jobs response to its result element and its metadata element, which
 * XmlSerializer binds by element name.
 */
using System;

using System.Xml.Serialization;

using TorbeRo.S3Client.ImportExport.Data;

namespace TorbeRo.S3Client.ImportExport.Data
{
    [Serializable]
    public class ListJobsResponse
    {
        [XmlElement ("ListJobsResult")]
        public ListJobsResult ListJobsResult;

        [XmlElement ("ResponseMetadata")]
        public ResponseMetadata Metadata;
    }
}
