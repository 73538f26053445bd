using System;
using System.Xml.Serialization;
using TorbeRo.AzureClient.Azure;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace TorbeRo.AzureClient.Chunks
{
    /// <summary>
    /// Azure Block
    /// </summary>
    [Serializable]
    [Obfuscation]
    [XmlTypeAttribute("AzureBlobk")]
    public class AzureBlockNode
    {
        /// <summary>
        /// Id
        /// </summary>
        public byte[] Id;
        /// <summary>
        /// Size
        /// </summary>
        public long Size;

        /// <summary>
        /// Hash of block content
        /// </summary>
        public byte[] Hash;

        /// <summary>
        /// Parameterless constructor is required by XmlSerializer to rebuild the node from XML.
        /// </summary>
        public AzureBlockNode()
        { }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="size"></param>
        public AzureBlockNode( byte[] id, long size)
        {
            // The id array is stored by reference, so later changes to the caller's array show
            // through here.
            this.Id = id;
            this.Size = size;                                            
        }

        /// <summary>
        /// Only Id and Size are copied; Hash stays null and must be set separately if needed.
        /// </summary>
        public AzureBlockNode(AzureBlock block)
        {
            this.Id = block.Id;
            this.Size = block.Size;
        }
    }
}
