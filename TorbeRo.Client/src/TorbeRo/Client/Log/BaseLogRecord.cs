using System;

namespace TorbeRo.Client.Log
{
    /// <summary>
    /// One record of an access log: the fields every log kind shares. Log kinds derive from it and
    /// parse their own lines with ReadNextField.
    /// </summary>
    public class BaseLogRecord
    {
        public DateTime Time { get; set; }
        public string RequestURI { get; set; }
        public string Referrer { get; set; }
        public string UserAgent { get; set; }

        /// <summary>
        /// Skips leading whitespace, then returns the run of non-whitespace; index ends just past
        /// it. At end of line it returns an empty string and leaves index at value.Length.
        /// </summary>
        protected static string ReadNextField(string value, ref int index)
        {
            while (index < value.Length && char.IsWhiteSpace(value[index]))
            {
                index++;
            }
            int begin = index;
            while (index < value.Length && !char.IsWhiteSpace(value[index]))
            {
                index++;
            }
            return value.Substring(begin, index - begin);
        }
    }
}
