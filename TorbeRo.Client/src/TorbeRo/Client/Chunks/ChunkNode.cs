/*
 * XML-serializable entry holding one chunk's name and its size in bytes. Every constructor and
 * Clone set only these two values; the parameterless constructor, which XmlSerializer needs, gives
 * an empty name and size 0.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace TorbeRo.Client.Chunks
{
    [Serializable]
    [XmlType("Chunk")]
    [Obfuscation]
    public class ChunkNode: ICloneable
    {
        public ChunkNode()
            : this("", 0, new byte[0])
        { }

        public ChunkNode(string name, long size) : this(name, size, null)
        { }

        public ChunkNode(string name, long size, byte[] hash)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; set; }
        public long Size { get; set; }

        public object Clone()
        {
            return new ChunkNode(Name, Size);
        }
    }
}
