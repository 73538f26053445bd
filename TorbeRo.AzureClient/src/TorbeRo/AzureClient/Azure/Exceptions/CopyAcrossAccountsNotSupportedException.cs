/*
 * Exception type that wraps an inner exception under a caller-supplied message for cross-account
 * copy requests.
 */
using System;
using System.Reflection;

namespace TorbeRo.AzureClient.Azure.Exceptions
{
    [Obfuscation(ApplyToMembers=false)]
    public class CopyAcrossAccountsNotSupportedException : Exception
    {
        public CopyAcrossAccountsNotSupportedException(string message, Exception exception)
            :base(message, exception)
        {

        }
    }
}
