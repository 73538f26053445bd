/*
 * Extends the chunk manifest with a list of block nodes and a blob type, and re-wraps the chunk
 * info the base class computes so that it also carries that blob type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.AzureClient.Azure;
using TorbeRo.Client.Chunks;

namespace TorbeRo.AzureClient.Chunks
{
    [Serializable, XmlType("AzureChunkMap"), Obfuscation]
    public class AzureChunkManifest : ChunkManifest
    {
        public List<AzureBlockNode> Blocks;

        public BlobType BlobType;

        public AzureChunkManifest()
        {
        }

        public override ChunkInfo GetChunkInfo(ChunkNode node)
        {
            ChunkInfo chunkInfo = base.GetChunkInfo(node);
            // Start position and length come unchanged from the base class; only the current
            // BlobType value is added.
            return new AzureChunkInfo(chunkInfo.StartPosition, chunkInfo.Length, BlobType);
        }

        public void AddBlockNode(AzureBlockNode blockNode)
        {
            if (blockNode == null)
                throw new ArgumentNullException("blockNode");
            // Blocks stays null until the first block is added, so code reading Blocks must handle
            // null.
            if (Blocks == null)
                Blocks = new List<AzureBlockNode>();
            Blocks.Add(blockNode);
        }
    }
}
