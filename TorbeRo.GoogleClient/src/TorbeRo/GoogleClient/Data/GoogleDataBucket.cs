/*
 * Bucket record parsed from XML. Parse lets BucketInfo read the entry and copies its name and
 * creation time into a new instance, while ParseRequestPay reads the payer setting.
 */
using BucketInfoBase = BucketInfo;
using System;
using System.Xml;

namespace TorbeRo.GoogleClient.Data
{
	public class GoogleDataBucket : BucketInfoBase
    {
        public GoogleDataBucket(String name, DateTime creationDate)
            : base(name, creationDate)
        {
        }

        public static GoogleDataBucket Parse(XmlReader reader)
        {
            BucketInfo dataBucket = BucketInfo.Parse(reader);
            return new GoogleDataBucket(dataBucket.GetBucketName(), dataBucket.GetCreatedUtc());
        }

        public static bool ParseRequestPay(XmlReader reader)
        {
            bool isRequesterPay = false;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Payer")
                {
                    // Stops at the first Payer element, and the match is case-sensitive; if no
                    // such element appears, the reader runs to the end and false is returned.
                    isRequesterPay = CollectionHelper.GetValue(reader).Equals("Requester", StringComparison.InvariantCulture);
                    break;
                }
            }
            return isRequesterPay;
        }

    }
}
