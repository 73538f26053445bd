/*
 * XML body for a multipart upload, with one Part element per list item and no wrapping element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.GoogleClient.Data
{
    [System.Serializable]
    public class CompleteMultipartUpload
    {
        [XmlElement("Part")]
        public List<UploadPart> PartList;
    }
}
