/*
 * Uploads one object to a bucket as a resumable multipart upload and mirrors its progress in a
 * manifest object stored beside it under the key plus "..chunk..mapx". Init sets compression or
 * encryption headers and either starts a new upload and writes a fresh manifest, or takes the
 * upload ID from a manifest passed in. UploadChunk must follow: it records each part in the
 * manifest, checks reused parts by size and MD5 and appends only the bytes the server lacks.
 * FinalizeUpload commits the collected parts in part-number order and deletes the manifest. Any
 * state that rules out resuming raises NeedRestartException.
 */
using Chunk = ChunkSegment;
using ChunkResponse = ApiResponse;
using FileTask = CommandBase;
using HeaderMap = CaseInsensitiveDictionary;
using StatusCodes = HttpStatusInfo;
using Uploader = ChunkUploader;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;

using TorbeRo.GoogleClient;
using TorbeRo.Client.Chunks;
using TorbeRo.GoogleClient.Data;
using TorbeRo.Client.Options;
using TorbeRo.Base;
using TorbeRo.Client.Encryption;
using TorbeRo.Client.Encryption.Google;
using TorbeRo.Base.Encryption;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Base.BinaryUtils;
using TorbeRo.Base.Pooling;
using TorbeRo.Base.Exceptions;
using System.Linq;
using TorbeRo.Base.Logger;

namespace TorbeRo.GoogleClient.Chunks
{
    public class GoogleMultipartUpload : IChunkUpload
    {
        /// <summary>
        /// Parts ready for the final commit, sorted by part number; Add throws ArgumentException if
        /// the same number arrives twice.
        /// </summary>
        SortedList<long, UploadPartDetailed> m_committedParts =
            new SortedList<long, UploadPartDetailed>();

        /// <summary>
        /// The two locks guard m_committedParts and the manifest respectively, and no shown path
        /// holds both at once.
        /// </summary>
        object m_commitedPartsLock = new object();
        object m_MapXLock = new object();

        private GoogleConnection m_Connection;
        /// <summary>
        /// Null until Init for a new upload; a manifest passed to the constructor makes Init reuse
        /// its upload ID.
        /// </summary>
        private ChunkManifestNative m_mapX;
        private HeaderMap m_Headers;
        /// <summary>
        /// Supplies Source and Destination for the per-part commands built in
        /// GenerateUploadChunkCommand.
        /// </summary>
        private FileTask m_OuterCommand;

        public string UploadId
        {
            get;
            private set;
        }

        public string BucketName
        {
            get;
            private set;
        }
        public string KeyName
        {
            get;
            private set;
        }

        public long FileLength
        {
            get;
            private set;
        }

        /// <summary>
        /// headers and mapx may be null; Init fills both in.
        /// </summary>
        public GoogleMultipartUpload(
            string bucket, string key, long fileLength, 
            GoogleConnection connection, HeaderMap headers, ChunkManifestNative mapx, FileTask cmd)
        {
            BucketName = bucket;
            KeyName = key;
            FileLength = fileLength;

            m_Connection = connection;
            m_Headers = headers;
            m_mapX = mapx;
            m_OuterCommand = cmd;            
        }

        public void Init(Uploader sender)
        {
            var cho = VerifyChunkerOptions(sender);
            var compress = cho.IsCompress;
            var encryptSettings = cho.CHUNK_ENCRYPTION_SETTINGS;

            // Encryption takes precedence: with it, the compress flag and the original FileLength
            // go into the single encryption header string; without it, compression sets the gzip
            // header and stores FileLength as metadata.
            m_Headers = m_Headers ?? new HeaderMap(false);
            if (EncryptionSettings.IsEncryptionUsed(encryptSettings))
            {
                m_Headers[GoogleConstants.MetaHeaders.MetaPrefixedNameE] =
                    ChunkManifest.CreateHeaderString(
                    compress,
                    encryptSettings,
                    cho.IV,
                    FileLength,
                    0);
            }
            else if (compress)
            {
                m_Headers[HeaderNames.HeaderKey11] = "gzip";
                m_Headers[GoogleConstants.MetaHeaders.MetaPrefixedNameA] = FileLength.ToString();
            }

            var sync = sender.Sync;

            // A null manifest means a fresh upload: the server upload is initiated, and the
            // manifest holding the new ID and a size of 0 is written at once so a later run can
            // load it and resume.
            if (m_mapX == null)
            {
                m_mapX = new ChunkManifestNative();

                m_mapX.Size = 0;
                m_mapX.Key = KeyName;
                m_mapX.UploadId = null;

                if (compress)
                {
                    m_mapX.CompressionInfo =
                        new ChunkCompressionInfo(ChunkCompressionInfo.CompressionAlgorithm.GZip);
                }

                if (EncryptionSettings.IsEncryptionUsed(encryptSettings))
                {
                    if (m_mapX.EncryptionInfo == null)
                    {
                        m_mapX.EncryptionInfo =
                            new ChunkEncryptionInfo(encryptSettings.Algorithm);
                        // Key length in bytes times 8 gives bits, e.g. a 32-byte key records 256.
                        m_mapX.EncryptionInfo.KeySize = encryptSettings.Key.Length * 8;
                        m_mapX.EncryptionInfo.IV = cho.IV;
                    }
                }

                CancelSync cancelSync = null;
                // Cancelling the uploader's sync cancels the initiate request and the manifest
                // upload through this linked CancelSync.
                if (sync != null)
                {
                    cancelSync = new CancelSync();
                    sync.WasCancelled += (sync_sender, sync_ea) => cancelSync.Cancel();
                }

                InitiateMultipartUploadResult result =
                    m_Connection.InitiateMultipartUpload(BucketName, KeyName, m_Headers
                        , cancelSync);
                m_mapX.UploadId = UploadId = result.UploadId;

                using (MemoryStream mapStream = m_mapX.GetMapStream())
                {
                    m_Connection.PutObject(BucketName,
                        GetMapName(), null, () => mapStream, true, mapStream.Length, cancelSync);
                }
            }
            else
            {
                // For a loaded manifest, the compression and encryption info are overwritten from
                // the current options, so the manifest describes these settings rather than those
                // of the earlier run.
                if (compress)
                {
                    m_mapX.CompressionInfo =
                        new ChunkCompressionInfo(ChunkCompressionInfo.CompressionAlgorithm.GZip);
                }
                else
                {
                    m_mapX.CompressionInfo = null;
                }

                if (EncryptionSettings.IsEncryptionUsed(encryptSettings))
                {
                    m_mapX.EncryptionInfo =
                        new ChunkEncryptionInfo(encryptSettings.Algorithm);
                    m_mapX.EncryptionInfo.KeySize = encryptSettings.Key.Length * 8;
                    m_mapX.EncryptionInfo.IV = cho.IV;
                }
                else
                {
                    m_mapX.EncryptionInfo = null;
                }

                CancelSync cancelSync = null;
                if (sync != null)
                {
                    cancelSync = new CancelSync();
                    sync.WasCancelled += (sync_sender, sync_ea) => cancelSync.Cancel();
                }

                // No server request is made here; the upload ID comes from the manifest.
                UploadId = m_mapX.UploadId;
            }
        }

        /// <summary>
        /// The old manifest object is deleted and then written again without headers or a cancel
        /// token; callers hold m_MapXLock so two writes never interleave.
        /// </summary>
        private void UploadMapxFile()
        {
            m_Connection.DeleteObject(BucketName, GetMapName(), null);            

            using (Stream mapStream = m_mapX.GetMapStream())
            {
                m_Connection.PutObject(BucketName,
                    GetMapName(), new HeaderMap(false), () => mapStream, true, mapStream.Length, null);
            }
        }

        public void UploadChunk(ChunkUploader sender, ChunkSegment chunk, CancelToken sync)
        {
            StreamChunk schunk = VerifyChunkType(chunk);
            // A part already in the manifest means this chunk number was recorded before, either
            // fully or partly uploaded.
            UploadPartDetailed part = m_mapX.GetPart ((int)schunk.ChunkNumber);

            bool isNewPart = false;

            if (part == null) {
                isNewPart = true;
                part = new UploadPartDetailed ();
                part.PartNumber = schunk.ChunkNumber;
                part.StartPosition = schunk.Position;
                part.Size = schunk.DataLength;                
                part.PartiallyUploaded = true;

                // The MD5 of the whole chunk is taken from position 0 and stored as the part's
                // ETag; CalcMD5 restores the position, so the stream stays at 0 for sending.
                if (schunk.GetStream ().CanSeek) {
                    schunk.GetStream ().Position = 0;
                    part.ETag = CalcMD5 (schunk.GetStream ());
                } else{
                    throw new NotSupportedException ("Unseekable streams not supported");
                }

                // The part is saved to the manifest as partially uploaded before any bytes go out,
                // so an interruption leaves a record that the next run checks against its chunk.
                lock (m_MapXLock) {
                    m_mapX.AddNode (part);
                    UploadMapxFile ();
                }
            } else {
                // A reused part must match the new chunk in length and MD5; any difference forces
                // a restart of the whole upload.
                if (!CompareExistingChunk (schunk.GetStream (), part)) {
                    Logger.InfoFormat ("Multipart upload: chunks do not match. Requesting restart upload: uploadId {0}, object name {1}",
                        UploadId,
                        GetObjectName ());
                    
                    throw new NeedRestartException ();
                }
            }

            

            // A part marked fully uploaded is only queued for the commit and counted as progress;
            // nothing is sent.
            if (!part.PartiallyUploaded) {
                lock (m_commitedPartsLock) {
                    m_committedParts.Add (part.PartNumber, part);
                }
                if (sync != null) {
                    sync.AddProgress (schunk.DataLength);
                }
            } else {

                long startPos = schunk.Position;
                long dataLength = schunk.DataLength;

                // For a partly sent part, the server is asked how far the upload got and the chunk
                // is trimmed to the missing tail; a new part is sent in full.
                if (!isNewPart) {
                    ChunkResponse hor = m_Connection.ListParts (BucketName, KeyName, UploadId, sync);

                    // NoContent means the upload is still open and reports its progress; NotFound,
                    // BadRequest and OK each force a restart, and any other status ends with a
                    // plain Exception.
                    if (hor.Status.Equals (StatusCodes.NoContent)) {
                        string range = hor.Headers [HeaderNames.HeaderKey36];
                        // The number after the first dash is the last committed byte offset.
                        // Example: a chunk at Position 1000 with 500 bytes and a value of 0-1199
                        // gives moveTo 200, so 300 bytes are sent from offset 1200 with the stream
                        // moved to 200; 0-1499 leaves 0 bytes.
                        int pos = range.IndexOf ("-") + 1;
                        long totalCommitedLength = Int64.Parse (range.Substring (pos));
                        long moveTo = totalCommitedLength - schunk.Position + 1;
                        startPos = startPos + moveTo;
                        dataLength = dataLength - moveTo;
                        schunk.GetStream().Position = moveTo;

                    } else if (hor.Status.Equals (StatusCodes.NotFound) ||
                               hor.Status.Equals (StatusCodes.BadRequest)) {
                                   //it means there is no upload with our Id, i.e. we should start form scratch

                                   Logger.InfoFormat ("Multipart upload: failed to get current position. uploadId {0} is no longer valid. Requesting restart upload: {1}",
                                       UploadId,
                                       GetObjectName ());

                                   throw new NeedRestartException ();
                    } else if (hor.Status.Equals (HttpStatusInfo.Ok)) {
                        Logger.InfoFormat ("Multipart upload: queried for current upload position but the file seems to be already uploaded. Requesting restart upload: {1}",
                                           UploadId,
                                           GetObjectName ());

                        throw new NeedRestartException ();
                    } else {
                        throw new Exception (String.Format ("Uexpected response: {0}", hor.Status));
                    }
                }

                // A positive dataLength sends the rest, 0 means the server already has the whole
                // part, and a negative value means the committed position lies past this chunk;
                // e.g. 0-1599 in the example above gives -100, which restarts.
                if (dataLength > 0) {
                    try {
                        // The total object length is given only with the last chunk, e.g. Position
                        // 1000 plus 500 bytes gives 1500; other chunks pass -1. A 404 here means
                        // the upload ID is gone and forces a restart.
                        m_Connection.AppendObjectMultipart (BucketName, 
                                                            KeyName, 
                                                            UploadId, 
                                                            schunk.IsLast ? schunk.Position + schunk.DataLength : -1, 
                                                            startPos, 
                                                            dataLength,
                                                            schunk.IsLast,
                                                            () => schunk.GetStream (),
                                                            null,
                                                            sync);

                    } catch (Status404Exception) {
                        Logger.InfoFormat ("Multipart upload: failed to upload part. uploadId {0} is no longer valid. Requesting restart upload: {1}",
                            UploadId,
                            GetObjectName ());

                        throw new NeedRestartException ();
                    }

                } else if (dataLength == 0) {
                    Logger.InfoFormat ("Multipart upload: Part already uploaded actually. Do nothing. Location {0}, file {1}",
                        UploadId,
                        GetObjectName ());
                } else {
                    Logger.InfoFormat ("Multipart upload: Current upload position is outside of known chunks. Requesting restart upload: Location {0}, file {1}",
                        UploadId,
                        GetObjectName ());


                    throw new NeedRestartException ();
                }

                lock (m_commitedPartsLock) {
                    // When the chunk number equals the count of parts already committed, the
                    // stream's final byte is stored in LastByte; e.g. with 3 parts committed,
                    // chunk 3 records it and chunk 5 does not. Reading it leaves the stream at its
                    // end.
                    if (schunk.ChunkNumber == m_committedParts.Count) {
                        schunk.GetStream().Position = schunk.GetStream().Length - 1;
                        part.LastByte = (byte) schunk.GetStream().ReadByte();
                    }
                    m_committedParts.Add (schunk.ChunkNumber, part);
                }

                // The part is marked complete and the manifest rewritten only after the bytes are
                // sent and the part is queued.
                lock (m_MapXLock) {
                    part.PartiallyUploaded = false;
                    UploadMapxFile ();
                }
            }                
        }

        /// <summary>
        /// Completed is set on the in-memory manifest only; the manifest object is deleted right
        /// after the commit rather than rewritten.
        /// </summary>
        public void FinalizeUpload (Uploader sender)
        {
            if (sender == null) {
                throw new ArgumentNullException ("uploader");
            }

            var sync = sender.Sync;

            m_mapX.Completed = true;

            CancelSync cancelSync = null;
            if (sync != null) {
                cancelSync = new CancelSync ();
                sender.Sync.WasCancelled += (sync_sender, sync_ea) => cancelSync.Cancel ();
            }

            CancelSync commitSync = null;
            if (sync != null) {
                commitSync = new CancelSync ();
                sync.WasCancelled += (sync_sender, sync_ea) => commitSync.Cancel ();
            }

            // The commit gets a copy of the queued parts in ascending part-number order, taken
            // under the lock so no part is added midway.
            lock (m_commitedPartsLock) {
                
                m_Connection.CommitMultipartUpload (BucketName, 
                	                                 KeyName, 
				                                     UploadId,
                                                    new List<UploadPartDetailed>(m_committedParts.Values),
                                                   commitSync);
            }

            // A failure to delete the manifest is logged and rethrown, so the caller sees an error
            // even though the commit already succeeded.
            try {
                m_Connection.DeleteObject (BucketName, GetMapName (), null);
            } catch {
                Logger.Error ("Multipart upload: the commit was successul, but unable to delete the map.");
                throw;
            }
        }

        private string GetMapName ()
        {
            // Uses the same naming as ChunkHelperNative, so LoadManifest there finds the manifest
            // written here.
            string result = ChunkHelperNative.MapNameFromKeyName (KeyName);
            return result;
        }

        /// <summary>
        /// Sends the whole chunk in one PutObject with the same header rules as Init, without a
        /// manifest or upload ID.
        /// </summary>
        public void UploadSingleObject(ChunkUploader sender, ChunkSegment chunk, CancelToken syncx)
        {
            StreamChunk schunk = VerifyChunkType(chunk);
            ChunkerOptions settings = VerifyChunkerOptions(sender);

            try {
                m_Headers = m_Headers ?? new HeaderMap (false);
                if (EncryptionSettings.IsEncryptionUsed (settings.CHUNK_ENCRYPTION_SETTINGS)) {
                    m_Headers [GoogleConstants.MetaHeaders.MetaPrefixedNameE] =
                        ChunkManifest.CreateHeaderString (
                        settings.IsCompress,
                        settings.CHUNK_ENCRYPTION_SETTINGS,
                        settings.IV,
                        FileLength,
                        0);
                } else if (settings.IsCompress) {
                    m_Headers [HeaderNames.HeaderKey11] = "gzip";
                    m_Headers [GoogleConstants.MetaHeaders.MetaPrefixedNameA] = FileLength.ToString ();
                }

                m_Connection.PutObject (BucketName,
                    KeyName, m_Headers, () => schunk.GetStream (), false, schunk.DataLength, syncx);
            } catch (Exception) {
                throw;
            }
        }

        #region ICommandFactory implementation

        /// <summary>
        /// Needs Init to have run, since the manifest is read; the part is null for a chunk not yet
        /// recorded. Throws ArgumentException when no outer command was given.
        /// </summary>
        public ChunkUploadCommand GenerateUploadChunkCommand(ChunkUploader sender, ChunkSegment chunk)
        {
            if (m_OuterCommand == null) { 
                throw new ArgumentException ("Outer execution command is not specified"); 
            }

            UploadPartDetailed part = m_mapX.GetPart((int)chunk.ChunkNumber);
            UploadPartTask details = new UploadPartTask(chunk, this, sender, BucketName, KeyName, UploadId, null, part);
            ChunkUploadCommand innerCommand =
                new GoogleChunkUploadCommand(m_OuterCommand.Source, m_OuterCommand.Destination, details);
            return innerCommand;
        }

        #endregion

        /// <summary>
        /// Used in log messages, e.g. bucket "b" and key "k/x" give "b/k/x".
        /// </summary>
        public string GetObjectName ()
        {
            return BucketName + "/" + KeyName;
        }

        #region Private methods

        /// <summary>
        /// A null uploader or null options throw ArgumentNullException; options of another type
        /// throw a plain Exception naming both types.
        /// </summary>
        private ChunkerOptions VerifyChunkerOptions(Uploader uploader)
        {
            if (uploader == null)
            {
                throw new ArgumentNullException("uploader");
            }
            var options = uploader.CommonOptions;
            if (options == null)
            {
                throw new ArgumentNullException("ChunkerOptions");
            }
            if (!(options is ChunkerOptions))
            {
                throw new Exception(
                    String.Format(
                        "Chunker options are of a wrong type: {0}. Expected: {1}",
                        options.GetType(),
                        typeof(ChunkerOptions)));
            }
            return (ChunkerOptions)options;
        }

        /// <summary>
        /// Only StreamChunk is accepted, because parts are hashed and repositioned through their
        /// stream.
        /// </summary>
        private StreamChunk VerifyChunkType(Chunk chunk)
        {
            if (chunk == null)
            {
                throw new ArgumentNullException("chunk");
            }
            if (!(chunk is StreamChunk))
            {
                throw new Exception(
                    String.Format(
                        "Provided chunk is of a wrong type: {0}. Expected: {1}",
                        chunk.GetType(),
                        typeof(StreamChunk)));
            }
            return (StreamChunk)chunk;
        }

        /// <summary>
        /// Unlike the ChunkHelperNative check, the stored ETag here has no quotes and the
        /// comparison ignores case; the stream position is restored after hashing, not reset to 0.
        /// </summary>
        private bool CompareExistingChunk (Stream inputChunkStream, UploadPartDetailed detailedPart)
        {
            if (inputChunkStream.Length != detailedPart.Size) {
                return false;
            }

            string md5Stream = CalcMD5 (inputChunkStream);

            return String.Compare (detailedPart.ETag, md5Stream, true) == 0;
        }

        /// <summary>
        /// Returns the digest as lowercase hex without quotes, 32 characters for MD5's 16 bytes,
        /// and puts the stream back at its starting position.
        /// </summary>
        private string CalcMD5(Stream stream)
        {
            long savedPosition = stream.Position;

            byte[] md5 = CollectionHelper.GetMD5BytesUnseekable(stream);

            StringBuilder sb = new StringBuilder();            
            foreach (byte t in md5)
            {
                sb.AppendFormat("{0:x2}", t);
            }

            string md5Stream = sb.ToString();

            stream.Position = savedPosition;

            return md5Stream;
        }

        #endregion
    }    
}
