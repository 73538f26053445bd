/*
 * Describes a chunked object as an XML-serializable map. It holds the key, total size, chunk
 * count, multipart upload id, optional compression and encryption details, and the ordered
 * ChunkNode list. GetMapStream and CreateMapFromStream round-trip the map through XmlSerializer.
 * CreateHeaderString flattens the size, encryption and compression into a semicolon-separated
 * version-1 header. CreateFromHeaders rebuilds a map from a header parsed by EncodingHeader. Clone
 * copies the map under a new key and renames every chunk.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using TorbeRo.Client.Chunks;
using System.Reflection;
using TorbeRo.Base.StreamImpl;
using System;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Properties;
namespace TorbeRo.Client.Chunks
{
    /// <summary>
    /// The XmlType attribute makes this class serialize under the type name ChunkMap.
    /// </summary>
    [Serializable]
    [XmlType("ChunkMap")]
    [Obfuscation]
    public class ChunkManifest
    {
        /// <summary>
        /// Kept separately from Chunks.Count; Clone copies it unchanged.
        /// </summary>
        public uint ChunkCount { get; set; }
        public string Key { get; set; }
        public long Size { get; set; }
        public bool Completed { get; set; }
        /// <summary>
        /// The storage's id of the multipart upload the chunks are sent in; empty when none.
        /// </summary>
        public string UploadId { get; set; }
        public ChunkCompressionInfo CompressionInfo { get; set; }
        public ChunkEncryptionInfo EncryptionInfo { get; set; }
        /// <summary>
        /// Stays null until AddNode or a setter supplies a list.
        /// </summary>
        public virtual List<ChunkNode> Chunks { get; set; }

        /// <summary>
        /// Creates the list on first use, then appends, so nodes keep the order in which they were
        /// added.
        /// </summary>
        public virtual void AddNode(ChunkNode node)
        {
            if (Chunks == null)
            {
                Chunks = new List<ChunkNode>();
            }

            Chunks.Add(node);
        }

        /// <summary>
        /// Method converts chunk map to the list of strings (returns chunk names)
        /// </summary>
        /// <returns>List of strings (chunk names)</returns>
        public List<string> GetChunkNameList()
        {
            // Capacity is preset to the node count, and names come out in list order.
            var list = new List<string>(Chunks.Count);
            foreach (var node in Chunks)
            {
                list.Add(node.Name);
            }

            return list;
        }

        /// <summary>
        /// Method generates chunk map for the current object
        /// </summary>
        /// <param name="bucket">Bucket the object is placed at</param>
        /// <param name="key">Key of the object</param>
        /// <returns>Generated chunk map</returns>
        public static ChunkManifest GenerateChunkMap(string bucket, string key, long length, ChunkSettings chunkSettings)
        {
            throw new NotImplementedException(Resources.strGenerateMapIsNotImplenented);
        }

        /// <summary>
        /// Method converts the whole map object to the stream
        /// </summary>
        /// <returns>Map stream</returns>
        public virtual MemoryStream GetMapStream()
        {
            // The serializer is built from GetType(), so a derived map serializes with its own
            // members. On success the stream is rewound and handed to the caller; on failure it is
            // disposed before rethrowing.
            XmlSerializer serializer = new XmlSerializer(GetType());
            MemoryStream stream = new MemoryStream();
            try
            {
                serializer.Serialize(stream, this);
                stream.Seek(0, SeekOrigin.Begin);
            }
            catch
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
                throw;
            }

            return stream;
        }

        /// <summary>
        /// Method creates ChunkMap object from the map stream (MemoryStream)
        /// </summary>
        /// <param name="stream">Source map stream</param>
        /// <returns>Created map object</returns>
        public static ChunkManifest CreateMapFromStream(Stream stream)
        {
            // Always deserializes as the base ChunkManifest type. The as cast yields null if the
            // result is not a ChunkManifest.
            XmlSerializer serializer = new XmlSerializer(typeof(ChunkManifest));
            return serializer.Deserialize(stream) as ChunkManifest;
        }

        /// <summary>
        /// Throws on a null node and returns null when no list exists. Otherwise the entry is built
        /// from the given node's name and size, whether or not the node belongs to this map.
        /// </summary>
        public virtual ChunkEntry GetChunkInfo(ChunkNode node)
        {
            if (node is null) { throw new ArgumentNullException("node"); }

            if (Chunks == null)
            {
                return null;
            }

            return new ChunkEntry(node.Name, node.Size);
        }

        /// <summary>
        /// Builds a temporary map just to produce the header. Compression is always recorded as
        /// GZip when requested, and encryption details are added only when the algorithm is not
        /// None.
        /// </summary>
        public static string CreateHeaderString(bool useCompression, EncryptionSettings encryptionSettings, byte[] iv, long originalSize, long compressedSize)
        {
            ChunkManifest map = new ChunkManifest();
            map.Size = originalSize;

            if (useCompression)
            {
                map.CompressionInfo = new ChunkCompressionInfo(ChunkCompressionInfo.CompressionAlgorithm.GZip);
                map.CompressionInfo.CompressedSize = compressedSize;
            }

            if (encryptionSettings.Algorithm != EncryptionAlgorithm.None)
            {
                map.EncryptionInfo = new ChunkEncryptionInfo(encryptionSettings.Algorithm);
                map.EncryptionInfo.KeySize = encryptionSettings.KeySize;
                map.EncryptionInfo.IV = iv;
            }

            return map.CreateHeaderString();
        }
        /// <summary>
        /// The layout is version;size;encAlgo;keySize;iv;hash;compAlgo;compSize, with empty fields
        /// where nothing applies and the hash field always empty. For example, Size 5000 with no
        /// encryption and GZip at 1200 gives 1;5000;;;;;GZip;1200.
        /// </summary>
        public virtual string CreateHeaderString()
        {
            StringBuilder hdr = new StringBuilder();
            string vers = "1";
            hdr.Append(vers);

            string objSize = Size.ToString();
            string encAlgo = string.Empty;
            string keySize = string.Empty;
            string ivString = string.Empty;
            string hashString = string.Empty;
            string compAlgo = string.Empty;
            string compSize = string.Empty;

            if (vers == "1")
            {
                if (EncryptionInfo != null)
                {
                    encAlgo = EncryptionInfo.Algo.ToString();
                    keySize = EncryptionInfo.KeySize.ToString();
                    // The IV is Base64-encoded and left empty when null.
                    if (EncryptionInfo.IV != null)
                        ivString = Base64Helper.Encode(EncryptionInfo.IV);
                }

                if (CompressionInfo != null)
                {
                    compAlgo = CompressionInfo.compressionAlgo.ToString();
                    compSize = CompressionInfo.CompressedSize.ToString();
                }

                hdr.Append(";");
                hdr.Append(objSize);
                hdr.Append(";");
                hdr.Append(encAlgo);
                hdr.Append(";");
                hdr.Append(keySize);
                hdr.Append(";");
                hdr.Append(ivString);
                hdr.Append(";");
                hdr.Append(hashString);
                hdr.Append(";");
                hdr.Append(compAlgo);
                hdr.Append(";");
                hdr.Append(compSize);
            }

            return hdr.ToString();
        }

        /// <summary>
        /// The size comes from StoredLength. Encryption fields, including the hash, are copied only
        /// when the header marks the data as encrypted.
        /// </summary>
        public static ChunkManifest CreateFromHeaders(string encryptionHeader)
        {
            ChunkManifest map = new ChunkManifest();
            EncodingHeader headerStruct = EncodingHeader.Parse(encryptionHeader);

            map.Size = headerStruct.StoredLength;

            if (headerStruct.IsEncrypted)
            {
                map.EncryptionInfo = new ChunkEncryptionInfo();
                map.EncryptionInfo.Algo = headerStruct.Encryption.Algorithm;
                map.EncryptionInfo.KeySize = headerStruct.Encryption.KeySize;
                map.EncryptionInfo.IV = headerStruct.Encryption.IV;
                map.EncryptionInfo.Hash = headerStruct.Encryption.Hash;
            }

            if (headerStruct.IsCompressed)
            {
                map.CompressionInfo = new ChunkCompressionInfo();
                // Only None and GZip map to a compression value; any other algorithm raises
                // NotSupportedException.
                switch (headerStruct.Compression)
                {
                    case CompressionAlgorithm.GZip:
                        map.CompressionInfo.compressionAlgo = ChunkCompressionInfo.CompressionAlgorithm.GZip;
                        break;
                    case CompressionAlgorithm.None:
                        map.CompressionInfo.compressionAlgo = ChunkCompressionInfo.CompressionAlgorithm.None;
                        break;
                    default:
                        throw new NotSupportedException(string.Format("The copmression algorithm '{0}' is not supported. Please, download new version of a product.", headerStruct.Compression));
                }
            }
            return map;
        }
        
        /// <summary>
        /// Chunk names are regenerated with 1-based numbers through
        /// ChunkNaming.MakeChunkName(newKey, i), and the sizes are kept. The info objects are
        /// cloned, and UploadId is not carried over.
        /// </summary>
        public virtual object Clone(string newKey)
        {
            ChunkManifest newManifest = new ChunkManifest();

            List<ChunkNode> nodes = Chunks == null ? null : new List<ChunkNode>(Chunks.Count);
            if (nodes != null)
            {
                for (int i = 1; i <= Chunks.Count; i++)
                {
                    nodes.Add(new ChunkNode(ChunkNaming.MakeChunkName(newKey, (uint)i), Chunks[i - 1].Size));
                }
            }
            
            newManifest.Key = newKey;
            newManifest.Size = Size;
            newManifest.Chunks = nodes;
            newManifest.ChunkCount = ChunkCount;
            newManifest.EncryptionInfo = EncryptionInfo == null ? null : (ChunkEncryptionInfo)EncryptionInfo.Clone();
            newManifest.CompressionInfo = CompressionInfo == null ? null : (ChunkCompressionInfo)CompressionInfo.Clone();
            newManifest.Completed = Completed;

            return newManifest;
        }

    }
}
