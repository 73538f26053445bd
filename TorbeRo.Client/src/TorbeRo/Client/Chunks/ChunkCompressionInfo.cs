/*
 * XML-serialized as CompressionInfo, recording a chunk's compression algorithm and a compressed
 * size that starts at 0. The parameterless constructor, which XmlSerializer needs, selects None,
 * and Clone copies both values into a new instance.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.Chunks
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false, Exclude = false)]
    [System.Xml.Serialization.XmlType("CompressionInfo")]
    public class ChunkCompressionInfo : ICloneable
    {
        [Obfuscation(Feature = "renaming")]
        public enum CompressionAlgorithm { None, GZip }

        /// <summary>
        /// A public field, so XmlSerializer writes it under this field name.
        /// </summary>
        public CompressionAlgorithm compressionAlgo;

        public long CompressedSize
        {
            get;
            set;
        }

        public ChunkCompressionInfo()
            : this(CompressionAlgorithm.None)
        {
        }

        public ChunkCompressionInfo(CompressionAlgorithm algo)
        {
            compressionAlgo = algo;
            CompressedSize = 0;
        }

        public object Clone()
        {
            ChunkCompressionInfo copy = new ChunkCompressionInfo();

            copy.compressionAlgo = compressionAlgo;
            copy.CompressedSize = CompressedSize;

            return copy;
        }
    }
}
