/*
 * Splits one server access log line into seventeen text fields exposed read-only. Parse walks the
 * line with one shared position, and ReadUntil cuts each field at its delimiter and moves the
 * position past it. No field is converted to a number or time.
 */
using System.Reflection;

namespace TorbeRo.NirvanixClient.Data
{
    /// <summary>
    /// One line of a server access log.
    /// </summary>
    [Obfuscation]
    public class LogRecord
    {
        /// <summary>
        /// Set only by Parse through its object initializer; a record created with new has every
        /// field null.
        /// </summary>
        private string _bucketOwner;
        private string _bucket;
        private string _time;
        private string _remoteIP;
        private string _requestor;
        private string _requestID;
        private string _operation;
        private string _key;
        private string _requestURI;
        private string _httpStatus;
        private string _errorCode;
        private string _bytesSent;
        private string _objectSize;
        private string _totalTime;
        private string _turnAroundTime;
        private string _referrer;
        private string _userAgent;

        public string BucketOwner { get { return _bucketOwner; } }

        public string Bucket { get { return _bucket; } }

        public string Time { get { return _time; } }

        public string RemoteIP { get { return _remoteIP; } }

        public string Requestor { get { return _requestor; } }

        public string RequestID { get { return _requestID; } }

        public string Operation { get { return _operation; } }

        public string Key { get { return _key; } }

        public string RequestURI { get { return _requestURI; } }

        public string HTTPStatus { get { return _httpStatus; } }

        public string ErrorCode { get { return _errorCode; } }

        public string BytesSent { get { return _bytesSent; } }

        public string ObjectSize { get { return _objectSize; } }

        public string TotalTime { get { return _totalTime; } }

        public string TurnAroundTime { get { return _turnAroundTime; } }

        public string Referrer { get { return _referrer; } }

        public string UserAgent { get { return _userAgent; } }

        /// <summary>
        /// Parses a single log line.
        /// </summary>
        /// <param name="value">The log line.</param>
        /// <returns></returns>
        public static LogRecord Parse(string value)
        {
            // Each ReadUntil starts where the previous one stopped, so the assignments below must
            // follow the field order of the line.
            var position = 0;

            // Time is read up to ']' because it contains spaces; the request URI, referrer and
            // user agent are quoted and read up to '"'.
            return new LogRecord
            {
                _bucketOwner = ReadUntil(value, ref position, ' '),
                _bucket = ReadUntil(value, ref position, ' '),
                _time = ReadUntil(value, ref position, ']'),
                _remoteIP = ReadUntil(value, ref position, ' '),
                _requestor = ReadUntil(value, ref position, ' '),
                _requestID = ReadUntil(value, ref position, ' '),
                _operation = ReadUntil(value, ref position, ' '),
                _key = ReadUntil(value, ref position, ' '),
                _requestURI = ReadUntil(value, ref position, '"'),
                _httpStatus = ReadUntil(value, ref position, ' '),
                _errorCode = ReadUntil(value, ref position, ' '),
                _bytesSent = ReadUntil(value, ref position, ' '),
                _objectSize = ReadUntil(value, ref position, ' '),
                _totalTime = ReadUntil(value, ref position, ' '),
                _turnAroundTime = ReadUntil(value, ref position, ' '),
                _referrer = ReadUntil(value, ref position, '"'),
                _userAgent = ReadUntil(value, ref position, '"')
            };
        }

        /// <summary>
        /// For a line starting "o b [t] x", position 0 with ' ' gives "o" and moves to 2, then "b"
        /// and 4; ']' steps to 5 past '[', stops at 6, gives "t" and moves to 8.
        /// </summary>
        private static string ReadUntil(string value, ref int index, char end)
        {
            // delimited fields start after their opening character
            if (end != ' ')
                index++;

            // A missing delimiter makes IndexOf return -1 and Substring throw
            // ArgumentOutOfRangeException.
            var stop = value.IndexOf(end, index);
            var field = value.Substring(index, stop - index);

            // skip the closing character and, for delimited fields, the following space
            index = stop + (end == ' ' ? 1 : 2);
            return field;
        }
    }
}
