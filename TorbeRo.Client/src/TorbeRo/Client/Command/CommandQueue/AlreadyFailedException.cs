/*
 * Exception wrapping another one, reusing its message; a null argument throws
 * NullReferenceException in the constructor.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.Command.CommandQueue
{
    [Obfuscation]
    class AlreadyFailedException : Exception
    {
        public AlreadyFailedException(Exception innerException)
            : base(innerException.Message, innerException)
        {        
        }
    }
}
