/*
 * Part records for multipart uploads. UploadPart pairs a part number with its ETag.
 * UploadPartDetailed adds timing, size, position and upload-progress fields.
 */
using System.Xml.Serialization;

namespace TorbeRo.GoogleClient.Data
{
    [System.Serializable]
    public class UploadPart
    {
        public long PartNumber { get; set; }
        public string ETag { get; set; }

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances.
        /// </summary>
        public UploadPart()
        {
        }

        public UploadPart(long partNumber, string etag)
        {
            this.PartNumber = partNumber;
            this.ETag = etag;
        }
    }

    [System.Serializable]
    public class UploadPartDetailed : UploadPart
    {
        [XmlIgnore]
        public System.DateTime LastModified;
        /// <summary>
        /// LastModified is serialized through this string in UTC with milliseconds, and the setter
        /// converts it back to local time. Text in any other format makes ParseExact throw.
        /// </summary>
        [XmlElement("LastModified")]
        public string LastModifiedString
        {
            get
            {
                return LastModified.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            }
            set
            {
                LastModified = System.DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
            }
        }

        public long Size;

        public long StartPosition;

        [XmlElement("LastByte")]
        public byte LastByte { get; set; }

        /// <summary>
        /// Copies only the part number and ETag.
        /// </summary>
        public UploadPart ToUploadPart()
        {
            UploadPart up = new UploadPart(PartNumber, ETag);
            return up;
        }

        [XmlElement("PartiallyUploaded")]
        public bool PartiallyUploaded { get; set; }
    }
}
