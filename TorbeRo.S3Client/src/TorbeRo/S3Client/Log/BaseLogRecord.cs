/*
 * Holds the request fields common to log records and a helper that splits a log line into
 * whitespace-separated fields, with each call resuming where the previous one stopped.
 */
using System;

namespace TorbeRo.S3Client.Log
{
    using System.Reflection;
    [Obfuscation]
    public class BaseLogRecord
    {
        public DateTime Time { get; set; }
        public string RequestURI { get; set; }
        public string Referrer { get; set; }
        public string UserAgent { get; set; }

        /// <summary>
        /// Skips leading whitespace, then returns the following run of non-whitespace characters
        /// and leaves index just past it; once value is exhausted it returns an empty string.
        /// </summary>
        protected static string ReadNextField(
            string value, ref int index)
        {
            string s = null;
            while (index < value.Length &&
                   Char.IsWhiteSpace(value[index]))
            {
                index++;
            }
            int begin = index;
            while (index < value.Length &&
                   !char.IsWhiteSpace(value[index]))
            {
                index++;
            }
            s = value.Substring(begin, index - begin);
            return s;
        }
    }
}
