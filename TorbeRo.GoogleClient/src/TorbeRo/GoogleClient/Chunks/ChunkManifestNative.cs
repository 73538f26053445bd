/*
 * Manifest for a native multipart upload, serialized to XML under the type name ChunkMapNative.
 * Parts are stored in UploadPartList, the serialized field, and indexed by part number in a
 * dictionary built lazily from that list. The base Chunks list is disabled, so parts are only
 * added through AddNode(UploadPartDetailed).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TorbeRo.Client.Chunks;
using TorbeRo.GoogleClient.Data;

namespace TorbeRo.GoogleClient.Chunks
{
    [Serializable]
    [XmlType ("ChunkMapNative")]
    public class ChunkManifestNative : ChunkManifest
    {
        public string UploadId { get; set; }

        [XmlIgnore]
        private Dictionary<long, UploadPartDetailed> m_UploadParts = null;

        public List<UploadPartDetailed> UploadPartList = null;

        [XmlIgnore]
        public override List<ChunkNode> Chunks { get { return null; } set {} }

        public ChunkManifestNative ()
        {
        }

        public override void AddNode (ChunkNode node)
        {
            // Generic chunk nodes are rejected; this manifest only holds upload parts.
            throw new NotSupportedException ();
        }

        /// <summary>
        /// ChunkCount and the list grow only for a new part number; a repeated number replaces the
        /// dictionary entry and the older object in UploadPartList. checked throws
        /// OverflowException for part numbers beyond int range.
        /// </summary>
        public void AddNode (UploadPartDetailed node)
        {
            // GetPart goes through UploadParts, which also creates UploadPartList when it is null,
            // so the Add below never hits a null list.
            UploadPartDetailed existing = GetPart (checked ((int)node.PartNumber));
            if (existing == null) {
                ChunkCount++;
                UploadPartList.Add (node);
            } else {
                UploadPartList[UploadPartList.IndexOf (existing)] = node;
            }

            UploadParts[node.PartNumber] = node;
        }

        public UploadPartDetailed GetPart (int partNumber)
        {
            if (UploadParts.ContainsKey (partNumber)) {
                return UploadParts[partNumber];
            }

            return null;
        }

        /// <summary>
        /// Returns the serialized manifest rewound to position 0; the caller owns and disposes the
        /// stream, which is disposed here only when serialization fails.
        /// </summary>
        public override MemoryStream GetMapStream ()
        {
            XmlSerializer s = new XmlSerializer (typeof(ChunkManifestNative));
            MemoryStream mapStream = new MemoryStream ();

            try {
                s.Serialize (mapStream, this);
                mapStream.Seek (0, SeekOrigin.Begin);
            } catch {
                if (mapStream != null) {
                    mapStream.Dispose ();
                }
                throw;
            }

            return mapStream;
        }

        [XmlIgnore]
        public Dictionary<long, UploadPartDetailed> UploadParts
        {
            // Built once, so a later replacement of UploadPartList is not reflected; duplicate
            // part numbers in a deserialized list make Dictionary.Add throw ArgumentException.
            get {
                if (m_UploadParts == null) {
                    m_UploadParts = new Dictionary<long, UploadPartDetailed> ();
                    if (UploadPartList == null) {
                        UploadPartList = new List<UploadPartDetailed> ();
                    }
                    foreach (UploadPartDetailed p in UploadPartList) {
                        m_UploadParts.Add (p.PartNumber, p);
                    }
                }
                return m_UploadParts;
            }
        }
    }
}
