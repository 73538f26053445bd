/*
 * Tracks a multipart upload's parts by part number next to its UploadId, in place of the base
 * chunk list. Parts go in through the UploadPartDetailed overload of AddNode and come out through
 * GetPart. Because UploadParts is not serialized, a manifest rebuilt by CreateMapFromStream starts
 * with no parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Client.Chunks;
using TorbeRo.S3Client.Data;

namespace TorbeRo.S3Client.S3.Chunks
{
    [Serializable]
    [XmlType("ChunkMapNative")]
    [Obfuscation]
    public class ChunkManifestNative : ChunkManifest
    {
        public string UploadId { get; set; }
       
        /// <summary>
        /// Always null and its setter discards values, so XML never writes or reads the base chunk
        /// list.
        /// </summary>
        [XmlIgnore]
        public override List<ChunkNode> Chunks
        {
            get { return null; }
            set { }
        }

        [XmlIgnore]
        public Dictionary<long, UploadPartDetailed> UploadParts = new Dictionary<long, UploadPartDetailed>();

        public ChunkManifestNative()
        {
        }


        public override void AddNode(ChunkNode node)
        {
            throw new NotSupportedException();
        }

        public void AddNode(UploadPartDetailed node)
        {
            // A part whose number is already present replaces the earlier entry.
            UploadParts[node.PartNumber] = node;
        }

        public UploadPartDetailed GetPart(int partNumber)
        {
            if (UploadParts.ContainsKey(partNumber))
            {
                return UploadParts[partNumber];
            }
            return null;
        }

        public static ChunkManifestNative CreateMapFromStream(Stream stream)
        {
            var serializer = new XmlSerializer(typeof(ChunkManifestNative));
            // Documents containing a DTD are refused, and no external resources are resolved.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = XmlReader.Create(stream, settings))
            {
                return (ChunkManifestNative)serializer.Deserialize(reader);
            }
        }
    }
}
