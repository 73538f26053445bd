/*
 * Signals a failed delete; CloudFrontApi passes only the response's error code as its message.
 */
using System;
using System.Reflection;

namespace TorbeRo.S3Client.CloudFront
{
    [Obfuscation(ApplyToMembers = false)]
    internal class DistributionDeleteException : Exception
    {
        public DistributionDeleteException(string message) : base(message)
        {
        }
    }
}
