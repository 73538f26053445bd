/*
 * Turns an error array into an exception. Index 0 is the message, and index 1 is a code that picks
 * the exception type.
 */
using System;
using App.Strings;

namespace TorbeRo.S3Client.CloudFront
{
    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    public class DistributionReadException : Exception
    {
        /// <summary>The exception for a failed read, from the reply's error code and message (Create).</summary>
        public static Exception CreateFromErrors(string[] errors)
        {
            return Create(errors);
        }

        public static Exception Create(string[] errors)
        {
            // With one entry there is no code, and the plain type is used. An empty array throws
            // an IndexOutOfRangeException.
            if (errors.Length < 2)
                return new DistributionReadException(errors[0]);

            var code = errors[1];
            // Only this one code maps to NotSignedInCloudFrontException; every other code, null
            // included, gives DistributionReadException. Example: {"m", null} yields
            // DistributionReadException("m").
            if (code != null && code == StringTable.GetString266())
                return new NotSignedInCloudFrontException(errors[0]);

            return new DistributionReadException(errors[0]);
        }

        public DistributionReadException(string s) : base(s)
        {
        }
    }

    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    public class NotSignedInCloudFrontException : Exception
    {
        public NotSignedInCloudFrontException(string s) : base(s)
        {
        }

        /// <summary>
        /// Message always returns the fixed resource text, not the string passed to the
        /// constructor.
        /// </summary>
        public override string Message
        {
            get { return TorbeRo.S3Client.Properties.Resources.strSubscriptionCloudFrontRequired; }
        }
    }
}
