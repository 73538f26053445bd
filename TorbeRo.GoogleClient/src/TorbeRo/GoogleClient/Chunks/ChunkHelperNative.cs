/*
 * Names and reads the manifest objects that sit next to chunked uploads, and inspects multipart
 * state on the server. A manifest name is the key plus the fixed mark "..chunk..mapx", and the
 * static helpers convert between the two forms. LoadManifest reads and XML-deserializes a manifest
 * only after checking that mark, while GetChunkMapWithNovalidate skips the check.
 * GetPreviousUploadParts pages through the pending multipart uploads for one key, aborts all but
 * the newest and returns that upload's parts. CompareExistingS3Chunk matches a local chunk to a
 * listed part by size and quoted MD5.
 */
using ChunkHelperBase = ChunkNaming;
using StorageConnection = IStorageClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.GoogleClient.Data;
using TorbeRo.Client.Command;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;
using TorbeRo.Client.Encryption.Google;
using TorbeRo.Client.Attributes;
using TorbeRo.Base.BinaryUtils;
using TorbeRo.Base.Logger;

namespace TorbeRo.GoogleClient.Chunks
{
    class ChunkHelperNative : ChunkHelperBase
    {
  
        public static readonly string mapId = "mapx";
        public static readonly string chunkedId = "..chunk..";
    
        /// <summary>
        /// Example: key "docs/a.txt" gives the map name "docs/a.txt..chunk..mapx".
        /// </summary>
        private static readonly string mapNameMark = chunkedId + mapId;

        /// <summary>
        /// Captures everything before the mark, which must end the name; the key part needs at
        /// least one character for a match.
        /// </summary>
        private static readonly Regex regKeyNameFromMapName = new Regex ("(?<keyName>.+)" + Regex.Escape (mapNameMark) + "$");


        public static string MapNameFromKeyName (string keyName)
        {
            return keyName + mapNameMark;
        }

        public static bool IsMapName (string keyName)
        {
            return keyName.EndsWith (mapNameMark);
        }

        /// <summary>
        /// Returns null for names without the mark instead of throwing; otherwise the regex strips
        /// the trailing mark, reversing MapNameFromKeyName.
        /// </summary>
        public static string KeyNameFromMapName (string mapName)
        {
            string result = null;
            if (IsMapName (mapName)) {
                result = regKeyNameFromMapName.Match (mapName).Result ("${keyName}");
            }

            return result;
        }
    
        protected static void CheckMapName (string mapName)
        {
            if (!IsMapName (mapName)) {
                throw new NonChunkedException ("Not chunked!");
            }
        }

        public ChunkHelperNative (StorageConnection connection, ChunkSettings chunkSettings):
            base(connection, chunkSettings)
        {

        }

        /// <summary>
        /// Throws NonChunkedException for a name without the mark before any read; the read stream
        /// is disposed after deserialization.
        /// </summary>
        public override ChunkManifest LoadManifest (string bucket, string mapName, CancelToken streamSync)
        {
            ChunkManifestNative map = null;
            CheckMapName (mapName);

            using (var mapStream = storage.ReadObject (bucket, mapName, streamSync)) {

                XmlSerializer s = new XmlSerializer (typeof(ChunkManifestNative));
                map = (ChunkManifestNative) s.Deserialize (mapStream);
            }
        
            return map;
        }

        public ChunkManifest GetChunkMapWithNovalidate (string bucket, string mapName, CancelToken streamSync)
        {
            ChunkManifestNative map = null;
        
            using (var mapStream = storage.ReadObject (bucket, mapName, streamSync)) {
                XmlSerializer s = new XmlSerializer (typeof(ChunkManifestNative));
                map = (ChunkManifestNative) s.Deserialize (mapStream);
            }
        
            return map;
        }

        /// <summary>
        /// Returns an empty list and a null upload ID when no pending upload matches the key
        /// exactly.
        /// </summary>
        private static List<UploadPartDetailed> GetPreviousUploadParts (GoogleConnection connection, string bucket, string key, out string existingUploadId, CancelToken streamSync)
        {
            existingUploadId = null;
            List<UploadPartDetailed> uploadedParts = new List<UploadPartDetailed> ();

            ListMultipartUploadsResult listMultipartUploadsResponse = null;

            string keyMarker = key;
            string uploadMarker = null;
            List <Upload> expiredUploads = new List<Upload> ();
            Upload lastUpload = null;

            // Uploads are listed 500 per page; paging stops when the listing is not truncated or
            // when the next key marker differs from this key.
            do {
                listMultipartUploadsResponse = connection.ListMultipartUploads (RequestStyle.VHost, 
				                                                               bucket, 
				                                                               500, 
				                                                               keyMarker, 
				                                                               uploadMarker, 
                    streamSync);

                keyMarker = listMultipartUploadsResponse.NextKeyMarker;
                uploadMarker = listMultipartUploadsResponse.NextUploadIdMarker;

                foreach (Upload upload in listMultipartUploadsResponse.UploadList) {
                    // Keeps the newest upload by Initiated and sends every other match to the
                    // abort list. Example: matches seen as t1, t2, t3 with t1<t2<t3 leave t3 kept
                    // and t1 and t2 aborted; on equal times the one seen later is aborted.
                    if (upload.Key == key) {
                        if (lastUpload == null) {
                            lastUpload = upload;
                        } else if (lastUpload.Initiated < upload.Initiated) {
                            expiredUploads.Add (lastUpload);
                            lastUpload = upload;
                        } else {
                            expiredUploads.Add (upload);
                        }
                    }
                }
            } while (listMultipartUploadsResponse.IsTruncated && keyMarker == key);


            RollbackExpiredUploads (connection, bucket, expiredUploads, streamSync);

            if (lastUpload != null) {
                existingUploadId = lastUpload.UploadId;
                ListPartsResult listPartsResult = null;

                // Parts are listed 1000 per page starting from marker "0", and each page's
                // NextPartNumberMarker feeds the next request.
                long partNumber = 0;
                do {
                    listPartsResult = connection.ListParts (bucket, 
                                                                  key, 
                                                                  existingUploadId, 
                                                                  1000, 
                                                                  partNumber.ToString (),
                        streamSync);

                    partNumber = listPartsResult.NextPartNumberMarker;

                    uploadedParts.AddRange (listPartsResult.PartList);
                } while (listPartsResult.IsTruncated);
            }

            return uploadedParts;
        }

 
        private static void RollbackExpiredUploads (GoogleConnection connection, string m_bucket, List<Upload> expiredUploads, CancelToken streamSync)
        {
            // Each abort is a separate request; an exception stops the remaining aborts.
            foreach (Upload expiredUpload in expiredUploads) {
                connection.AbortMultipartUpload (m_bucket, expiredUpload.Key, expiredUpload.UploadId, streamSync);
            }
        }

        /// <summary>
        /// Sizes must match before any hashing. The digest is rendered as lowercase hex inside
        /// double quotes and compared exactly, so an ETag in upper case or without quotes never
        /// matches; e.g. a digest starting 0x0A 0xFF renders as a quoted string beginning 0aff.
        /// </summary>
        public bool CompareExistingS3Chunk (Stream inputChunkStream, UploadPartDetailed detailedPart)
        {
            if (inputChunkStream.Length != detailedPart.Size) {
                return false;
            }

            byte[] md5 = CollectionHelper.GetMD5BytesUnseekable (inputChunkStream);

            StringBuilder sb = new StringBuilder ();
            sb.Append ("\"");
            foreach (byte t in md5) {
                sb.AppendFormat ("{0:x2}", t);
            }
            sb.Append ("\"");

            string md5Stream = sb.ToString ();

            // Rewinds to the start so the chunk can still be sent after hashing; on a size
            // mismatch the stream is left untouched.
            inputChunkStream.Position = 0;

            return detailedPart.ETag == md5Stream;
        }
    }
}
