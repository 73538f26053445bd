/*
 * Serializable record of one in-progress multipart upload, with its key, upload id, owner and
 * start time.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.GoogleClient.Data
{
    [Serializable]
    public class Upload
    {
        public string Key {get; set;}
        public string UploadId {get; set;}
        public Owner Owner {get; set;}
        [XmlIgnore]
        public DateTime Initiated {get; set;}
        /// <summary>
        /// Initiated is serialized through this string in UTC with milliseconds and read back as
        /// local time. ParseExact throws on any other format.
        /// </summary>
        [XmlElement("Initiated")]
        public string InitiatedString
        {
            get
            {
                var ts = Initiated;
                return ts.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            }
            set
            {
                Initiated = DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
            }
        }
    }
}
