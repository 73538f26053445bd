/*
 * XML-serializable chunking options: whether to chunk, whether chunks are transparent, and a chunk
 * size kept in kilobytes. Callers read the size in bytes through Size.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace TorbeRo.Client.Chunks
{
    [Serializable]
    [XmlType("ChunkSettings")]
    [Obfuscation]
    public class ChunkSettings: ICloneable
    {
        /// <summary>
        /// XmlIgnore keeps this out of the XML. The value is 10240 kilobytes, which Size turns into
        /// 10 MB.
        /// </summary>
        [XmlIgnore]
        public static readonly int DefaultChunkSize = 10 * 1024;    // 10 MB

        #region Private members
        private bool m_useChunks;
        /// <summary>
        /// Null reads back as DefaultChunkSize.
        /// </summary>
        private long? m_chunkSize = DefaultChunkSize;
        private bool m_transparentChunks;
        #endregion

        #region Constructors and Destructor
        // XML serialization requires parameterless constructor
        public ChunkSettings()
            : this(DefaultChunkSize)
        { }

        public ChunkSettings(long chunkSizeKbytes) 
            : this(chunkSizeKbytes, true)
        { }

        public ChunkSettings(long chunkSizeKbytes, bool transparentChunks)
        {
            // Every constructor path turns chunking on. The four-argument constructor overrides
            // useChunks only after this runs.
            m_useChunks = true;
            SizeKbytes = chunkSizeKbytes;
            m_transparentChunks = transparentChunks;
        }

        public ChunkSettings(bool useChunks, long chunkSizeKbytes, bool transparentChunks) : this(chunkSizeKbytes, transparentChunks)
        {
            m_useChunks = useChunks;
        }
        #endregion

        #region Public methods and properties
        public bool UseChunks
        {
            get { return m_useChunks; }
            set { m_useChunks = value; }
        }

        public bool TransparentChunks
        {
            get { return m_transparentChunks; }
            set { m_transparentChunks = value; }
        }

        /// <summary>
        /// Chunk size in kbytes
        /// </summary>
        public long SizeKbytes
        {
            get { return m_chunkSize == null ? DefaultChunkSize : (int)m_chunkSize; }
            set 
            { 
                // Zero is stored as DefaultChunkSize, so SizeKbytes never reads 0 after a set.
                // Negative values are stored as given.
                if (value == 0)
                {
                    m_chunkSize = DefaultChunkSize;
                }
                else
                {
                    m_chunkSize = value; 
                }
            }
        }

        public long Size
        {
            // Converts kilobytes to bytes; for example, 10240 becomes 10,485,760.
            get { return SizeKbytes*1024; }
        }

        public object Clone()
        {
            // Copies all three settings through the full constructor.
            ChunkSettings cs = new ChunkSettings(UseChunks, SizeKbytes, TransparentChunks);
            return cs;
        }
        #endregion
    }
}
