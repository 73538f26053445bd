/*
 * An Exception whose only constructor supplies a fixed message about chunks not all being
 * uploaded.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.Chunks
{
    [Obfuscation]
    public class NotAllChunksUploadedException : System.Exception
    {
        public NotAllChunksUploadedException() : base("Not all chunks were uploaded")
        {
        }
    }
}
