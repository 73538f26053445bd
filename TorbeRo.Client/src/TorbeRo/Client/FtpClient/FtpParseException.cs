/*
 * Signals that a listing line could not be parsed. The message is built from a resource format and
 * the offending line, and the two-argument form keeps the cause as InnerException.
 */
using System;
using TorbeRo.Client.FtpClient.Properties;

namespace TorbeRo.Client.FtpClient
{
    /// <summary>
    /// Exception thrown if some streams failed to parse
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class FtpParseException : Exception
    {
        public FtpParseException(string str)
            : this(str, null)
        {
        }

        public FtpParseException(string str, Exception innerException)
            : base(string.Format(FtpClientResources.strErrorParsingListString, str), innerException)
        {
        }
    }
}
