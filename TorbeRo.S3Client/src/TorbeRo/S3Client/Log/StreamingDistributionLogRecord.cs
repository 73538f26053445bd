/*
 * Turns one line of a streaming distribution access log into a StreamingDistributionLogRecord,
 * with the column layout given by the caller's field list. Parse walks that list once, making one
 * ReadNextField call per entry with a shared position that each call advances. Date and time are
 * held aside and combined only after all columns are read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorbeRo.S3Client.Log
{
    [System.Reflection.Obfuscation]
    public class StreamingDistributionLogRecord : Client.Log.BaseLogRecord
    {
        public String StreamName { get; set; }
        public String StreamQuery { get; set; }
        public String StreamType { get; set; }
        public String StreamID { get; set; }
        public String EventType { get; set; }
        public String Location { get; set; }
        public long Bytes { get; set; }
        public String IP { get; set; }
        public String Status { get; set; }
        public String ClientID { get; set; }
        public String PageURL { get; set; }
        public String Query { get; set; }

        /// <summary>
        /// value is the raw log line and fields its column layout; a field type listed twice reads
        /// two columns and the later one wins.
        /// </summary>
        public static StreamingDistributionLogRecord Parse(
            String value,
            IEnumerable<DistributionLogFieldType> fields
        ){
            // s_pos is passed by ref so each ReadNextField call starts where the last one stopped.
            // Example: fields Date, Time, CIP give three calls in that order, and the third sets
            // IP.
            int s_pos = 0;
            var result = new StreamingDistributionLogRecord();
            String date = null;
            String time = null;

            foreach (var field in fields)
                switch (field)
                {
                    case DistributionLogFieldType.Date:
                        date = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.Time:
                        time = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XEdgeLocation:
                        result.Location = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.ScBytes:
                        // Convert.ToInt64 throws on a non-numeric column, ending the whole Parse;
                        // a null read gives 0.
                        result.Bytes = Convert.ToInt64(ReadNextField(value, ref s_pos));
                        break;

                    case DistributionLogFieldType.CIP:
                        result.IP = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.CsUriStem:
                        // Only the URI stem, user agent and referrer are URL-decoded; the query,
                        // page URL and other text columns are stored as read.
                        result.RequestURI = ByteFormatter.UrlDecode(ReadNextField(value, ref s_pos));
                        break;

                    case DistributionLogFieldType.CUserAgent:
                        result.UserAgent = ByteFormatter.UrlDecode(ReadNextField(value, ref s_pos));
                        break;

                    case DistributionLogFieldType.CReferrer:
                        result.Referrer = ByteFormatter.UrlDecode(ReadNextField(value, ref s_pos));
                        break;

                    case DistributionLogFieldType.XCFStatus:
                        result.Status = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XCFClientId:
                        result.ClientID = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XPageUrl:
                        result.PageURL = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.CsUriQuery:
                        result.Query = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XEvent:
                        result.EventType = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XSname:
                        result.StreamName = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XSnameQuery:
                        result.StreamQuery = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XFileExt:
                        result.StreamType = ReadNextField(value, ref s_pos);
                        break;

                    case DistributionLogFieldType.XSid:
                        result.StreamID = ReadNextField(value, ref s_pos);
                        break;

                    // Field types without a case still read and discard a column so the later
                    // fields stay aligned.
                    default:
                        ReadNextField(value, ref s_pos);
                        break;
                }
            // Date and time are joined with a space and parsed exactly as yyyy-MM-dd HH:mm:ss and
            // taken as UTC. If either column is missing from fields, the null joins as empty, the
            // parse fails and Time becomes default(DateTime) without an exception.
            result.Time = DateTime.TryParseExact(
                              date + " " + time,
                              "yyyy-MM-dd HH:mm:ss",
                              CultureInfo.InvariantCulture,
                              DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                              out var r_time
                          )
                ? r_time
                : default(DateTime);


            return result;
        }
    }
}
