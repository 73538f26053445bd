/*
 * Turns one line of a distribution access log into a record, using a field order that the caller
 * supplies. Parse walks that order and reads one field from the line per entry through
 * ReadNextField, which advances a shared index. It stores the fields it knows into properties,
 * keeps date and time aside, and joins them into a UTC Time at the end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using TorbeRo.Client.Log;

namespace TorbeRo.S3Client.Log
{
    [Obfuscation]
    public class DistributionLogRecord: BaseLogRecord
    {
        public string Location
        {
            get;
            set;
        }
        public Int64 Bytes
        {
            get;
            set;
        }
        public string IP
        {
            get;
            set;
        }
        public string Method
        {
            get;
            set;
        }
        public string Host
        {
            get;
            set;
        }
        public int HTTPStatus
        {
            get;
            set;
        }

        /// <summary>
        /// The fields sequence must list the line's columns in order, because each entry consumes
        /// exactly one field whether or not it is kept.
        /// </summary>
        public static DistributionLogRecord Parse(string value, IEnumerable<DistributionLogFieldType> fields)
        {
            int index = 0;
            var res = new DistributionLogRecord();

            string date = null;
            string time = null;

            foreach (var field in fields)
            {
                switch (field)
                {
                    case DistributionLogFieldType.Date: 
                        date = ReadNextField(value, ref index);
                        break;
                    case DistributionLogFieldType.Time:
                        time = ReadNextField(value, ref index);
                        break;
                    case DistributionLogFieldType.XEdgeLocation:
                        res.Location = ReadNextField(value, ref index);
                        break;
                    case DistributionLogFieldType.ScBytes:
                        // Convert.ToInt64 and Convert.ToInt32 throw on text that is not a number,
                        // so a non-numeric bytes or status column fails the whole parse.
                        res.Bytes = Convert.ToInt64(ReadNextField(value, ref index));
                        break;
                    case DistributionLogFieldType.CIP:
                        res.IP = ReadNextField(value, ref index);
                        break;
                    case DistributionLogFieldType.CsMethod:
                        res.Method = ReadNextField(value, ref index);
                        break;
                    case DistributionLogFieldType.CsHost:
                        res.Host = ReadNextField(value, ref index);
                        break;
                    case DistributionLogFieldType.CsUriStem:
                        res.RequestURI = ByteFormatter.i(ReadNextField(value, ref index));
                        break;
                    case DistributionLogFieldType.ScStatus:
                        res.HTTPStatus = Convert.ToInt32(ReadNextField(value, ref index));
                        break;
                    case DistributionLogFieldType.CsReferer:
                        res.Referrer = ByteFormatter.i(ReadNextField(value, ref index));
                        break;
                    case DistributionLogFieldType.CsUserAgent:
                        res.UserAgent = ByteFormatter.i(ReadNextField(value, ref index));
                        break;
                    default:
                        // Unlisted field types are still read and dropped so the index stays
                        // aligned. For example, with the order Date, Time, an unlisted type,
                        // ScBytes, the third column is skipped and the fourth becomes Bytes.
                        ReadNextField(value, ref index);
                        break;
                }
            }

            DateTime dt;
            // If Date or Time is missing from the order, the joined text is incomplete and parsing
            // fails.
            bool parsed = DateTime.TryParseExact(date + " "  + time,
                                                "yyyy-MM-dd HH:mm:ss",
                                                System.Globalization.CultureInfo.InvariantCulture,
                                                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, 
                                                out dt);

            // A line whose date and time do not match yyyy-MM-dd HH:mm:ss gets the default
            // DateTime instead of an error.
            res.Time = parsed ? dt : new DateTime();
            return res;
        }
    }
}
