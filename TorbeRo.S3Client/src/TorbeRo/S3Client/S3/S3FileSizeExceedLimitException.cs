/*
 * Exception holding a length, whose message is built on each read by filling a resource format
 * string with that length.
 */
#region Using

using System;

using TorbeRo.S3Client.Properties;

#endregion

namespace TorbeRo.S3Client.S3
{
    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    public class S3FileSizeExceedLimitException : Exception
    {
        public S3FileSizeExceedLimitException(long length)
        {
            Length = length;
        }

        public long Length { get; private set; }

        public override string Message
        {
            // String.Format passes Length as argument {0} of the resource template.
            get { return String.Format(Resources.strUploadLimitWarning, Length); }
        }
    }
}
