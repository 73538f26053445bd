/*
 * XML-serialized as EncryptionInfo, holding a chunk's encryption algorithm, key size, IV and hash
 * bytes. The parameterless constructor gives algorithm None with no IV or hash. Clone also copies
 * the byte arrays, so changing a clone's IV or Hash contents leaves the original untouched.
 */
using System;
using System.Reflection;

using TorbeRo.Base.Encryption;

namespace TorbeRo.Client.Chunks
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false, Exclude = false)]
    [System.Xml.Serialization.XmlType("EncryptionInfo")]
    public class ChunkEncryptionInfo : ICloneable
    {
        public byte[] Hash
        {
            get;
            set;
        }

        public byte[] IV
        {
            get;
            set;
        }

        public int KeySize
        {
            get;
            set;
        }

        public EncryptionAlgorithm Algo
        {
            get;
            set;
        }

        public ChunkEncryptionInfo()
            : this(EncryptionAlgorithm.None)
        {
        }

        public ChunkEncryptionInfo(EncryptionAlgorithm algo)
        {
            Algo = algo;
        }

        public object Clone()
        {
            ChunkEncryptionInfo copy = new ChunkEncryptionInfo();

            copy.Algo = Algo;
            copy.KeySize = KeySize;

            copy.IV = IV == null ? (byte[])null : (byte[])IV.Clone();
            copy.Hash = Hash == null ? (byte[])null : (byte[])Hash.Clone();

            return copy;
        }
    }
}
