/*
 * Represents a bucket's versioning status, read from a VersioningConfiguration XML element and
 * written back as an XML stream.
 */
using System;
using System.IO;
using System.Xml;

namespace TorbeRo.GoogleClient.Data
{
    /// <summary>
    /// Bucket versioning settings
    /// </summary>
    public class BucketVersioningInfo
    {
        /// <summary>
        /// Private, so instances come only from Enabled, Suspended or FromXmlReader.
        /// </summary>
        private BucketVersioningInfo()
        {
        }

        public BucketVersioningInfoStatus Status { get; private set; }

        /// <summary>
        /// Each get returns a new instance.
        /// </summary>
        public static BucketVersioningInfo Enabled
        {
            get
            {
                return new BucketVersioningInfo {Status = BucketVersioningInfoStatus.Enabled};
            }
        }

        public static BucketVersioningInfo Suspended
        {
            get
            {
                return new BucketVersioningInfo {Status = BucketVersioningInfoStatus.Suspended};
            }
        }

        /// <summary>
        /// The status stays NA unless a Status element is read. Reading stops at the closing
        /// VersioningConfiguration tag or at the end of input. Enum.Parse throws on text that names
        /// no member.
        /// </summary>
        public static BucketVersioningInfo FromXmlReader(XmlReader reader)
        {
            var info = new BucketVersioningInfo();
            info.Status = BucketVersioningInfoStatus.NA;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "Status":
                            info.Status = (BucketVersioningInfoStatus)Enum.Parse(typeof (BucketVersioningInfoStatus), CollectionHelper.GetValue(reader));
                            break;
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "VersioningConfiguration")
                    return info;
            }
            return info;
        }

        public Stream ToXmlStream()
        {
            // Every status other than Enabled, including NA and Disabled, is written as Suspended.
            string data = String.Format("<VersioningConfiguration xmlns=\"http://Google.amazonaws.com/doc/2006-03-01/\"><Status>{0}</Status></VersioningConfiguration>", Status == BucketVersioningInfoStatus.Enabled ? "Enabled" : "Suspended");
            return CollectionHelper.ToStream(data);
        }

        public enum BucketVersioningInfoStatus
        {
            NA,
            Enabled,
            Suspended,
            Disabled
        }
    }
}
