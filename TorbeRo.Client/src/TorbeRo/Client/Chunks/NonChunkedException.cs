/*
 * A ChunkException subclass with the usual three constructors: none, a message, or a message with
 * an inner exception.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.Chunks
{
    [Obfuscation]
    public class NonChunkedException : ChunkException
    {
        public NonChunkedException()
        {
        }

        public NonChunkedException(string message) : base(message)
        {
        }

        public NonChunkedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
