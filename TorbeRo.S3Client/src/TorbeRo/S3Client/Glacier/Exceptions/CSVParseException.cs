/*
 * Exception type for CSV parsing failures, visible only inside this assembly. Its constructors
 * pass the message, and an optional inner cause, straight to Exception.
 */
using System;
using System.Reflection;

namespace TorbeRo.S3Client.Glacier.Exceptions
{
    [Obfuscation,]
    internal class CSVParseException : Exception
    {
        public CSVParseException(string message)
            : base(message)
        {
        }
        
        public CSVParseException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
