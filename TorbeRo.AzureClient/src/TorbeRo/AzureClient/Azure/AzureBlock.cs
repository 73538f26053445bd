using System;

namespace TorbeRo.AzureClient.Azure
{
    /// <summary>
    /// One block of a block blob: its id, its size and the list it belongs to. A block made for an
    /// upload is marked Latest, so committing the block list takes the newest upload of that id.
    /// </summary>
    public class AzureBlock
    {
        private readonly byte[] m_id;
        private readonly long m_size;
        private readonly AzureBlockType m_blockType;

        public AzureBlock(byte[] id, long size)
            : this(id, size, AzureBlockType.Latest)
        {
        }

        public AzureBlock(byte[] id, long size, AzureBlockType blockType)
        {
            m_id = id;
            m_size = size;
            m_blockType = blockType;
        }

        public byte[] Id
        {
            get { return m_id; }
        }

        public long Size
        {
            get { return m_size; }
        }

        public AzureBlockType BlockType
        {
            get { return m_blockType; }
        }

        /// <summary>
        /// The id as the service lists it in the block list: Base64 text.
        /// </summary>
        public string Base64stringId
        {
            get { return Convert.ToBase64String(m_id); }
        }
    }
}
