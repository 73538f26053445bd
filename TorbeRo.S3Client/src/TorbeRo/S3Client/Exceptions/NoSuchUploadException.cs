/*
 * An exception that only passes a message and an inner exception to Exception, so callers can
 * catch this case by its type.
 */
using System;
using System.Reflection;

namespace TorbeRo.S3Client.Exceptions
{
    [Obfuscation(ApplyToMembers = false)]
    public class NoSuchUploadException : Exception
    {
        public NoSuchUploadException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
