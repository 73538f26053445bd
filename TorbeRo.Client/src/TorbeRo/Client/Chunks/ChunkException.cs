/*
 * Exception for chunk errors, with the three usual constructors: no arguments, a message, or a
 * message with an inner exception.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.Chunks
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = false, Exclude = false)]
    public class ChunkException : Exception
    {
        public ChunkException()
            : base()
        {
        }

        public ChunkException(string message)
            : base(message)
        {
        }

        public ChunkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
