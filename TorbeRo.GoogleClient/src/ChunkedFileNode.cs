/*
 * Models one file stored as numbered chunk objects plus a map object, with optional legacy-named
 * and manifest-named objects, inside a storage folder, and resumes an interrupted chunked upload
 * of it. AddChunk sorts listed storage objects by name into a chunk dictionary indexed by number
 * or into one of three single-object fields. GetBrokenState compares those objects with the
 * manifest, which is read from the map object and then cached, and returns a set of flags. Upload
 * acts on the flags: it discards everything and reuploads, trims surplus chunks, or skips the
 * source bytes already stored and appends new chunks, rewriting the map after each one.
 * EnsureInitialized must create the connection and the manifest reader before the manifest is
 * loaded.
 */
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using ContentSource = IOFile;
using FileTask = CommandBase;
using ChunkHelperBase = ChunkNaming;
using System;
using System.Collections.Generic;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using System.IO;
using TorbeRo.Client.Options;
using TorbeRo.Base.Encryption;
using System.Collections.Specialized;
using TorbeRo.GoogleClient;
using TorbeRo.GoogleClient.Properties;
using Strings;

public class ChunkedFileNode : StorageFile
{
    /// <summary>
    /// Created on first need by EnsureInitialized; every PutSingleObject and DeleteObject call in
    /// Upload goes through it.
    /// </summary>
    protected GoogleConnection Storage;

    /// <summary>
    /// Keyed by the index parsed from each chunk's name; GetBrokenState expects indexes 1 through
    /// the manifest's chunk count.
    /// </summary>
    private Dictionary<int, StorageFile> m_dictChunks = new Dictionary<int, StorageFile>();
    /// <summary>
    /// Holds the object whose name passes IsChunkMap; the manifest is loaded from its key, and a
    /// size of zero or less marks the map invalid.
    /// </summary>
    private StorageFile m_firstChunk;
    /// <summary>
    /// Holds the legacy-named object; its presence adds the Fixing flag and makes NeedsRepair true.
    /// </summary>
    private StorageFile m_lastChunk;
    /// <summary>
    /// Holds the manifest-named object; its presence adds the Uploading flag and makes NeedsRepair
    /// true.
    /// </summary>
    private StorageFile m_manifestFile;
    private ChunkHelperBase readerChunkManifest;
    /// <summary>
    /// Null until the first GetChunkManifest call, and null again after RecalculateCachedManifest,
    /// which forces the next call to reload.
    /// </summary>
    private ChunkManifest m_cachedManifest;
    /// <summary>
    /// Held while NeedsRepair and GetBrokenState walk the chunk dictionary.
    /// </summary>
    private readonly object m_syncRoot = new object();

    public ChunkedFileNode() {}

    public ChunkedFileNode(Settings oSettings, StorageEntry oParent, string sStorageClass, string sContainer, long lSize, DateTime oTime)
        : base(oSettings, oParent, sStorageClass, sContainer, lSize, oTime)
    {
    }

    public ChunkedFileNode(Settings oSettings, StorageEntry oParent, string sStorageClass, string sContainer, long lSize, DateTime oTime, string sBucket, string sPath, int iStorageTypeNumb, Boolean fUsePublicLink, bool forceSimpleUpload)
        : base(oSettings, oParent, sStorageClass, sContainer, lSize, oTime, null, sBucket, sPath, iStorageTypeNumb, fUsePublicLink, forceSimpleUpload) {}

    public override bool IsChunked => true;

    public void ApplyName(string sPath)
    {
    }

    /// <summary>
    /// Files one listed object into the matching slot; the name tests run in order, and the first
    /// one that matches wins.
    /// </summary>
    public void AddChunk(StorageFile node)
    {
        if (node == null)
            throw new ArgumentNullException(StringTable.DecodedText41());

        // A chunked node cannot itself be a chunk of another chunked node.
        if (node is ChunkedFileNode)
            throw new ArgumentException(StringTable.DecodedText42(), StringTable.DecodedText41());

        if (ChunkHelperBase.IsChunkName(node.Name))
        {
            int index = ChunkHelperBase.GetChunkIndex(node.Name);
            // Dictionary.Add throws on a duplicate key, so two objects that parse to the same
            // index make the second call fail.
            m_dictChunks.Add(index, node);
        }
        else if (ChunkHelperBase.IsChunkMap(node.Name))
        {
            // A later map-named object replaces an earlier one without error; the same holds for
            // the two fields below.
            m_firstChunk = node;
        }
        else if (ChunkHelperBase.IsLegacyName(node.Name))
        {
            m_lastChunk = node;
        }
        else if (ChunkHelperBase.IsManifestName(node.Name))
        {
            m_manifestFile = node;
        }
        else
            throw new NonChunkedException(StringTable.DecodedText43());
    }

    #region Upload
    /// <summary>
    /// Returns this node when nothing is broken or after a resumed upload, and returns the result
    /// of oDest.OpenWith when the stored chunks are thrown away; oDest is the content read as the
    /// source.
    /// </summary>
    public virtual EntryState Upload(ContentSource oDest, CancelToken oCancel)
    {
        var sContainer = Key;
        var sChunkFolder = GetDetails().Name;

        if (oDest == null)
            throw new ArgumentNullException(StringTable.DecodedText44());
        #region check state
        // The result is a flag set, so several of the tests below can match in one call.
        var state = GetBrokenState();

        Logger.DebugFormat(StringTable.DecodedText45(), sChunkFolder, sContainer, state);

        // No flags means the stored chunk set is complete and consistent, so nothing is uploaded.
        if (state == BrokenState.None)
        {
            Logger.WarnFormat(StringTable.DecodedText46(), Name);
            return this;
        }

        // Any of these four flags means the stored chunks cannot be resumed. The code releases all
        // of them and uploads the whole content again, and oCancel must then be a
        // ResumableRangeTracker or null for the cast to succeed.
        if (((state & BrokenState.NoMap) == BrokenState.NoMap) ||
            ((state & BrokenState.InvalidMap) == BrokenState.InvalidMap) ||
            ((state & BrokenState.NotAllChunksPresent) == BrokenState.NotAllChunksPresent) ||
            ((state & BrokenState.BrokenChunks) == BrokenState.BrokenChunks))
        {
            Logger.WarnFormat(StringTable.DecodedText47(), sChunkFolder, sContainer, state);
            #region This is broken chunk set; we won't try to fix it; remove and reupload one pass
            ReleaseChunks(oCancel);
            return oDest.OpenWith((StorageEntry)(object) this.Parent, null, (ResumableRangeTracker)oCancel);
            #endregion
        }

        if ((state & BrokenState.SurplusChunksPresent) == BrokenState.SurplusChunksPresent)
        {
            Logger.WarnFormat(StringTable.DecodedText48(), sChunkFolder, sContainer);
            #region This is broken chunk set; and we will remove unnecessary chunks
            // Indexes are collected first and removed afterwards because removing keys from a
            // dictionary while enumerating it throws; for example, a manifest listing 3 chunks
            // with chunks 1 to 5 present removes 4 and 5.
            var removeChunks = new List<int>();
            var chunkManifest = GetChunkManifest();
            foreach (int ind in m_dictChunks.Keys)
            {
                if (ind > chunkManifest.Chunks.Count)
                {
                    Logger.DebugFormat(StringTable.DecodedText49(), m_dictChunks[ind].GetDetails().Name, m_dictChunks[ind].Key);
                    removeChunks.Add(ind);
                }
            }
            foreach (int ind in removeChunks)
            {
                Logger.InfoFormat(StringTable.DecodedText50(), m_dictChunks[ind].GetDetails().Name, m_dictChunks[ind].Key);
                // Deletes the surplus chunk object from storage before dropping it from the
                // dictionary.
                m_dictChunks[ind].Remove2();
                m_dictChunks.Remove(ind);
            }
            #endregion
        }
        #endregion

        #region Check that map file is ok
        // An incomplete map means an earlier upload stopped partway. If only Fixing or Uploading
        // is set, control falls through and returns this node with no upload.
        if ((state & BrokenState.IncompleteMap) == BrokenState.IncompleteMap)
        {
            #region count chunks size
            // nTotalSize is the number of bytes already stored; chunkCount is the number of chunks
            // listed so far and becomes the starting chunk number.
            var nTotalSize = 0L;
            var chunkCount = 0U;

            foreach (
                ChunkNode node in
                    this.GetChunkManifest().Chunks)
            {
                nTotalSize += node.Size;
                chunkCount++;
            }

            Logger.DebugFormat(StringTable.DecodedText51(), sChunkFolder, sContainer, nTotalSize);

            // Opened before the try, so the finally block below disposes it only once it exists.
            Stream source = oDest.OpenStream(oCancel);
            #endregion

            #region Ranged upload
            try
            {
                // Storage must exist before the PutSingleObject calls below.
                EnsureInitialized();

                long totalLength = source.Length;
                EventHandler<ProgressEventArgs> eventUploadProgress = null;
                var chunkSettings = new ChunkSettings(true, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSizeKB, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency);
                EncryptionSettings encriptSettings = null;
                // New data is encrypted only when the stored manifest records encryption, so
                // appended chunks use the same settings as the stored ones.
                if (GetChunkManifest().EncryptionInfo == null)
                {
                    encriptSettings = new EncryptionSettings();
                }
                else
                {
                    Logger.DebugFormat(StringTable.DecodedText52(),
                        sChunkFolder, sContainer, GetChunkManifest().EncryptionInfo.Algo, GetChunkManifest().EncryptionInfo.KeySize);

                    var sPassword = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings.Password;
                    // The key is derived from the configured password at the manifest's key size;
                    // its SHA-1 is compared with the stored hash so that chunks are never appended
                    // under a different key. A null stored hash skips the check.
                    var rgbKey = CryptoHelper.DeriveKey(sPassword, GetChunkManifest().EncryptionInfo.KeySize);

                    if(GetChunkManifest().EncryptionInfo.Hash != null && !CryptoHelper.BytesEqual(CryptoHelper.ComputeSha1(rgbKey), GetChunkManifest().EncryptionInfo.Hash))
                    {
                        Logger.ErrorFormat(StringTable.DecodedText53(), sChunkFolder, sContainer);
                        throw new InvalidKeyException(StringTable.DecodedText54());
                    }

                    encriptSettings = new EncryptionSettings(true, sPassword, GetChunkManifest().EncryptionInfo.Algo, GetChunkManifest().EncryptionInfo.KeySize);
                }
                // Compression is used only when the manifest records GZip; any other algorithm, or
                // no compression info, means plain chunks.
                var useCompression = GetChunkManifest().CompressionInfo != null && GetChunkManifest().CompressionInfo.compressionAlgo == ChunkCompressionInfo.CompressionAlgorithm.GZip;
                if(useCompression)
                {
                    Logger.DebugFormat(StringTable.DecodedText55(), sChunkFolder, sContainer);
                }
                // Compression combined with encryption is refused before any data is written.
                if (useCompression && encriptSettings.UseEncryption)
                    throw new NotSupportedException(string.Format(StringTable.DecodedText56()));

                #region Check chunk size is not 0
                // A chunk size of zero or less would never fill a chunk, so it is rejected here.
                if (chunkSettings.SizeKbytes <= 0)
                {
                    throw ClientLibException.A(Resources.strFormatInvalidChunkSizekB, chunkSettings.SizeKbytes);
                }
                #endregion

                // Numbering continues after the stored chunks; with 3 stored, the next chunk is
                // number 4.
                var chunkNo = chunkCount;
                // Tracks the byte position reported to the task. It starts at the stored byte
                // count and grows by each uploaded chunk's length.
                long lForceAppend = 0;
                long remaining = totalLength;
                Stream currentPipe = null;

                Stream previousPipe = null;

                // A legacy-named stub is written before chunk 1 and deleted once the map is marked
                // complete; its presence while uploading sets the Fixing flag.
                var firstChunkStub0 = ChunkHelperBase.ToLegacyName(sContainer);

                // The buffer capacity is twice the smaller of the source length and the chunk
                // size; for a 1000-byte source with 4096-byte chunks, it is 2000.
                int maxcisize;
                if (totalLength < chunkSettings.Size)
                    maxcisize = (int)totalLength;
                else
                    maxcisize = (int)chunkSettings.Size;

                var uploadChunkFileMs = new MemoryStream(maxcisize * 2);
                using (uploadChunkFileMs)
                {
                    // Splits the buffer's contents into chunk-sized streams for upload.
                    var curMs = new StreamChunker(uploadChunkFileMs, chunkSettings.Size, totalLength);

                    try
                    {
                        lForceAppend += nTotalSize;
                        var reporter = oCancel as FileTask;
                        if (reporter != null)
                            reporter.SetPosition(lForceAppend);
                        EncryptingStream encryptionStream = null;
                        CompressionStream compressionStream = null;
                        var chunkNames = new StringCollection();
                        try
                        {
                            EventHandler cancelUploadProgress = null;

                            // The pipeline is built inner to outer: data written to currentPipe
                            // goes through compression, if used, then through encryption, if used,
                            // and lands in uploadChunkFileMs. Encryption reuses the manifest's IV.
                            if (encriptSettings.UseEncryption)
                            {
                                encryptionStream = new EncryptingStream(uploadChunkFileMs, encriptSettings.Algorithm,
                                    encriptSettings.Key, GetChunkManifest().EncryptionInfo.IV, null);
                                previousPipe = encryptionStream;
                            }
                            else
                            {
                                previousPipe = uploadChunkFileMs;
                            }

                            if (useCompression)
                            {
                                compressionStream = new CompressionStream(previousPipe);
                                currentPipe = compressionStream;
                            }
                            else
                                currentPipe = previousPipe;

                            var cancelSync = new CancelSync();
                            // Progress is reported from the source position when the source can
                            // seek, and otherwise from totalLength minus remaining.
                            eventUploadProgress = delegate(object sender, ProgressEventArgs args)
                            {
                                if (oCancel != null)
                                {
                                    long position = 0;
                                    if (source.CanSeek)
                                        position = source.Position;
                                    else
                                        position = totalLength - remaining;

                                    var cur = new ProgressEventArgs(position, totalLength);
                                    oCancel.ApplyRange(cur);
                                }
                            };
                            cancelSync.AddProgressListener(eventUploadProgress);

                            if (oCancel != null)
                            {
                                // Cancelling oCancel cancels cancelSync, which every copy and put
                                // below receives.
                                cancelUploadProgress = delegate { cancelSync.Cancel(); };
                                oCancel.WasCancelled += cancelUploadProgress;
                            }
                            var n = nTotalSize;
                            const long lBufferSize = 65536;
                            // Skipped data is fed in blocks of 64 KiB, or of one chunk if the
                            // chunk size is smaller.
                            long lChunkUploadSize = lBufferSize;

                            if (lChunkUploadSize > chunkSettings.Size)
                                lChunkUploadSize = chunkSettings.Size;

                            long lCopiedToStream = 0;
                            // Re-runs the already-stored part of the source through the pipeline,
                            // rewinding the buffer each pass, so that compression and encryption
                            // state line up with the stored data. n falls by the bytes the
                            // pipeline wrote each pass, which is stored (output) size.
                            while (n > 0)
                            {
                                uploadChunkFileMs.Position = 0;

                                long current =
                                    StreamChunker.CopyBytes(source, currentPipe, lChunkUploadSize);
                                // A source shorter than the stored data ends here, and the check
                                // below refuses it.
                                if (current == 0)
                                    break;

                                lCopiedToStream += current;

                                n -= uploadChunkFileMs.Position;
                            }

                            // After this, remaining is the number of source bytes not yet read.
                            remaining -= lCopiedToStream;
                            Logger.DebugFormat(StringTable.DecodedText57(), sChunkFolder,
                                sContainer, remaining);

                            // Zero or less means the skipped data consumed the whole source,
                            // leaving nothing to append.
                            if (remaining <= 0)
                            {
                                Logger.ErrorFormat(
                                    StringTable.DecodedText58(),
                                    sChunkFolder, sContainer, 0 - remaining);
                                throw new ClientLibException(StringTable.DecodedText59());
                            }

                            // nChunkAppend is how far the last skip pass overshot the stored data.
                            // With neither compression nor encryption, 100000 stored bytes and
                            // 65536-byte blocks leave n at 34464 and then -31072, so 31072 bytes
                            // starting at buffer offset 34464 are past the stored data.
                            var nChunkAppend = 0 - n;
                            Logger.DebugFormat(StringTable.DecodedText60(), sChunkFolder, sContainer, nChunkAppend);
                            Base64Helper.A(uploadChunkFileMs, uploadChunkFileMs.Position - nChunkAppend, 0,
                                nChunkAppend, null);

                            var reachedChunkSettingsSize = false;
                            // Each pass copies up to one chunk of the remaining source. When
                            // remaining reaches zero, FinishEncryption and the compression
                            // stream's call run before the buffer is split.
                            while (!reachedChunkSettingsSize)
                            {
                                long result =
                                    StreamChunker.CopyBytes(source,
                                        currentPipe,
                                        chunkSettings.Size, remaining, cancelSync);
                                remaining -= result;
                                if (remaining <= 0)
                                {
                                    reachedChunkSettingsSize = true;
                                }

                                if (reachedChunkSettingsSize)
                                {
                                    if (useCompression)
                                        compressionStream.A();
                                    if (encriptSettings.UseEncryption)
                                        encryptionStream.FinishEncryption();
                                }

                                curMs.Distribute();

                                List<Stream> chunks = curMs.GetFilledStreams();
                                // Full streams are uploaded on every pass; the partly filled last
                                // stream is added only after the source is exhausted.
                                if (reachedChunkSettingsSize || chunks.Count > 0)
                                {
                                    if (reachedChunkSettingsSize)
                                    {
                                        Stream last = curMs.GetLastStreamAtStart();
                                        if (last != null && last.Length > 0)
                                            chunks.Add(last);
                                    }

                                    foreach (Stream stream in chunks)
                                    {
                                        var aChunk = stream;
                                        // An empty stream ends this pass's uploads.
                                        if (aChunk.Length == 0)
                                        {
                                            break;
                                        }
                                        chunkNo++;
                                        var lAppendToChunkFileSize = aChunk.Length;

                                        // Chunk 1 is reached only when nothing was stored before,
                                        // so the stub is written only for a fresh chunk set.
                                        if (chunkNo == 1)
                                        {
                                            Storage.PutSingleObject(sChunkFolder, firstChunkStub0, null, null, true, 0L, cancelSync);
                                            chunkNames.Add(firstChunkStub0);
                                        }
                                        string sChunkFileName = ChunkHelperBase.MakeChunkName(sContainer, chunkNo);
                                        if (!chunkNames.Contains(sChunkFileName))
                                        {
                                            chunkNames.Insert(0, sChunkFileName);
                                        }
                                        // The chunk stream is handed over through a factory
                                        // together with its length.
                                        Storage.PutSingleObject(sChunkFolder, sChunkFileName, null, new Fn<Stream>(() =>
                                        {
                                            return aChunk;
                                        }), true, lAppendToChunkFileSize, cancelSync);

                                        lForceAppend += lAppendToChunkFileSize;

                                        if (oCancel is FileTask)
                                            ((FileTask)oCancel).SetPosition(lForceAppend);

                                        if (useCompression)
                                        {
                                            // Compressed size grows by each appended chunk, whose
                                            // length is already compressed output.
                                            GetChunkManifest().CompressionInfo.CompressedSize += lAppendToChunkFileSize;
                                        }
                                        // The manifest, the chunk dictionary and ChunkCount are
                                        // updated, and the map is rewritten after every chunk. An
                                        // interruption then leaves a map listing exactly the
                                        // stored chunks, still not complete, which the next call
                                        // resumes from.
                                        GetChunkManifest().AddNode(new ChunkNode(sChunkFileName,
                                            lAppendToChunkFileSize));
                                        AddChunk(new StorageFile(Settings, Parent as StorageEntry, sChunkFolder, sChunkFileName, lAppendToChunkFileSize, ModifiedTime()));
                                        GetChunkManifest().ChunkCount = chunkNo;

                                        Stream ms =
                                            GetChunkManifest().GetMapStream();
                                        try
                                        {
                                            Storage.PutSingleObject(sChunkFolder,
                                                      ChunkHelperBase.ToChunkMapName(sContainer),
                                                      null, () => ms,
                                                      true, ms.Length, cancelSync);
                                            if (!chunkNames.Contains(ChunkHelperBase.ToChunkMapName(sContainer)))
                                                chunkNames.Add(ChunkHelperBase.ToChunkMapName(sContainer));
                                        }
                                        finally
                                        {
                                            // The map stream is disposed even when the put fails.
                                            if (ms != null)
                                                ms.Dispose();
                                        }
                                    }
                                    // After the last pass the chunker is reset; otherwise only
                                    // full streams are dropped, and partial data stays for the
                                    // next pass.
                                    if (reachedChunkSettingsSize)
                                        curMs.Reset();
                                    else
                                        curMs.RemoveFullStreams();
                                }
                            }
                        }
                        finally
                        {
                            if (compressionStream != null)
                                compressionStream.Dispose();
                            if (encryptionStream != null)
                                encryptionStream.Dispose();
                        }
                    }
                    finally
                    {
                        curMs.Dispose();
                    }
                }
                #region Dump chunk map
                Logger.DebugFormat(StringTable.DecodedText61(), sChunkFolder, sContainer);
                var pManifest = GetChunkManifest();

                pManifest.ChunkCount = chunkNo;
                // Marking the map complete clears the IncompleteMap state on the next check, so
                // later calls do not resume again.
                pManifest.Completed = true;

                using (Stream stMs = pManifest.GetMapStream())
                {
                    Storage.PutSingleObject(sChunkFolder,
                              ChunkHelperBase.ToChunkMapName(sContainer),
                              null, () => stMs,
                              true, stMs.Length, oCancel);
                }

                Logger.DebugFormat(StringTable.DecodedText62(), sChunkFolder, firstChunkStub0);
                // The stub is removed only after the completed map has been written.
                Storage.DeleteObject(sChunkFolder, firstChunkStub0, null);
                #endregion
            }
            finally
            {
                if (source != null)
                    source.Dispose();
            }
            #endregion
        }
        #endregion

        return this;
    }
    #endregion

    public void Finish()
    {

    }

    /// <summary>
    /// Releases every held object and empties each slot. The cached manifest is cleared only when a
    /// manifest-named object was held.
    /// </summary>
    public override void ReleaseChunks(CancelToken oCancel)
    {
        foreach (StorageFile oNode in m_dictChunks.Values)
        {
            oNode.ReleaseChunks(oCancel);
        }
        m_dictChunks.Clear();
        if (m_manifestFile != null)
        {
            m_manifestFile.ReleaseChunks(oCancel);
            m_manifestFile = null;
            RecalculateCachedManifest();
        }

        if (m_firstChunk != null)
        {
            m_firstChunk.ReleaseChunks(oCancel);
            m_firstChunk = null;
        }
        if (m_lastChunk != null)
        {
            m_lastChunk.ReleaseChunks(oCancel);
            m_lastChunk = null;
        }
    }


    public List<StorageFile> ChunkList()
    {
        // Returns a copy, so callers cannot change the dictionary. Its order is dictionary
        // enumeration order, not chunk index order.
        return new List<StorageFile>(m_dictChunks.Values);
    }

    public StorageFile FirstChunk()
    {
        return m_firstChunk;
    }

    /// <summary>
    /// Returns the legacy-named object.
    /// </summary>
    public StorageFile MetadataChunk()
    {
        return m_lastChunk;
    }

    /// <summary>
    /// Returns the manifest-named object.
    /// </summary>
    public StorageFile LastChunk()
    {
        return m_manifestFile;
    }

    /// <summary>
    /// Sums only the numbered chunks, so the map and stub objects are excluded; it is zero when no
    /// chunks are held.
    /// </summary>
    public override long TotalSize()
    {
        long lSize = 0;
        foreach (StorageFile oNode in m_dictChunks.Values)
        {
            lSize += oNode.TotalSize();
        }
        return lSize;
    }

    /// <summary>
    /// Taken from the map object; it is DateTime.MinValue when there is none.
    /// </summary>
    public override DateTime ModifiedTime()
    {
        if (m_firstChunk != null)
            return m_firstChunk.ModifiedTime();
        return DateTime.MinValue;
    }

    private void RecalculateCachedManifest()
    {
        m_cachedManifest = null;
    }

    private ChunkManifest GetChunkManifest()
    {
        return GetChunkManifest(false);
    }

    /// <summary>
    /// forceRefresh bypasses the cache. Without a map object the result is null and nothing is
    /// cached.
    /// </summary>
    private ChunkManifest GetChunkManifest(bool forceRefresh)
    {
        if (m_cachedManifest != null && !forceRefresh)
            return m_cachedManifest;

        if (m_firstChunk == null)
            return null;

        // The reader is created lazily, so it must exist before LoadManifest.
        this.EnsureInitialized();
        Logger.DebugFormat(StringTable.DecodedText63(), GetDetails().Name, m_firstChunk.Key);
        m_cachedManifest =
            readerChunkManifest.LoadManifest(GetDetails().Name, m_firstChunk.Key, null);

        return m_cachedManifest;
    }

    public EntryState MoveTo(ContentSource oDest, CancelToken oCancel)
    {
        ReleaseChunks(oCancel);
        // Same as the broken-set path in Upload: all chunks are released and the content is
        // uploaded again through OpenWith.
        return oDest.OpenWith((StorageEntry)(object)this.Parent, null, (ResumableRangeTracker)oCancel);
    }

    public override bool NeedsRepair
    {
        get
        {
            // A missing map, no chunks, a map of at most 1 byte, or a leftover legacy or manifest
            // object always needs repair.
            if (m_firstChunk == null || m_dictChunks.Count == 0 || m_firstChunk.TotalSize() <= 1 ||
                m_lastChunk != null || m_manifestFile != null)
                return true;

            lock (m_syncRoot)
            {
                foreach (StorageFile oNode in m_dictChunks.Values)
                {
                    // An empty chunk needs repair. A 1-byte chunk is checked against the manifest;
                    // a chunk of any other size passes.
                    if (oNode.TotalSize() == 0)
                        return true;
                    if (oNode.TotalSize() == 1)
                    {
                        ChunkManifest manifest = null;
                        try
                        {
                            manifest = GetChunkManifest();
                        }
                        catch (System.Xml.XmlException ex)
                        {
                            Logger.WarnFormat(StringTable.DecodedText64(), GetDetails().Name, Key, ex.Message);
                            // A manifest that fails to parse as XML counts as needing repair.
                            return true;
                        }
                        if (manifest.ChunkCount > m_dictChunks.Count)
                            return true;

                        if (!manifest.Completed)
                            return true;

                        int ind = ChunkHelperBase.GetChunkIndex(oNode.Name);

                        // A 1-byte chunk is accepted only if the manifest also lists it at 1 byte.
                        // An index past the manifest's count skips this check.
                        if (ind <= manifest.Chunks.Count &&
                            manifest.Chunks[ind - 1].Size != 1)
                            return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Builds flags from the held objects. Fixing and Uploading are set independently of the map
    /// checks.
    /// </summary>
    public virtual BrokenState GetBrokenState()
    {
        BrokenState state = BrokenState.None;
        if (this.m_lastChunk != null)
        {
            state |= BrokenState.Fixing;
        }
        if (this.m_manifestFile != null)
        {
            state |= BrokenState.Uploading;
        }
        if (this.m_firstChunk == null)
        {
            state |= BrokenState.NoMap;
        }
        else
        {
            // An empty map returns early, so chunks are not compared.
            if (m_firstChunk.TotalSize() <= 0)
            {
                state |= BrokenState.InvalidMap;
                return state;
            }

            ChunkManifest manifest = null;
            try
            {
                manifest = GetChunkManifest();
            }
            catch (System.Xml.XmlException ex)
            {
                Logger.WarnFormat(StringTable.DecodedText64(), GetDetails().Name, Key, ex.Message);
                state |= BrokenState.InvalidMap;
                return state;
            }

            if (!manifest.Completed)
            {
                // map doesn't have attribute COMPLETE
                state |= BrokenState.IncompleteMap;
            }
            lock (m_syncRoot)
            {
                // Walks indexes 1 to the manifest count. With 3 listed and chunks {1,2,4} held,
                // missing chunk 3 sets NotAllChunksPresent, and chunk 4 then sets
                // SurplusChunksPresent.
                for (int i = 1; i <= manifest.Chunks.Count; i++)
                {
                    if (!m_dictChunks.ContainsKey(i))
                    // map contains more chunks than we have
                    {
                        state |= BrokenState.NotAllChunksPresent;
                    }
                    else
                    {
                        // Compares each chunk's size in the manifest with its stored size.
                        if (manifest.Chunks[i - 1].Size != m_dictChunks[i].TotalSize())
                            // size of chunk in manifest and in storage is different
                        {
                            state |= BrokenState.BrokenChunks;
                        }
                    }
                }
                foreach (int ind in m_dictChunks.Keys)
                {
                    if (ind > manifest.Chunks.Count)
                    {
                        // we have unexpected chunks
                        state |= BrokenState.SurplusChunksPresent;
                        // One surplus index is enough to set the flag.
                        break;
                    }

                }
            }
            return state;
        }

        // Reached only when there is no map, so NoMap is set and chunks are not compared.
        return state;
    }


    /// <summary>
    /// This method initializes client and request for reading chunk map files
    /// </summary>
    protected virtual void EnsureInitialized()
    {
        // Each object is created once; the reader is built after the connection because it takes
        // Storage and its chunk settings.
        if (Storage == null)
            Storage = CreateConnection();
        if (readerChunkManifest == null)
            readerChunkManifest = new ChunkHelperBase(Storage, Storage.GetChunkSettings());
    }

    #region properties


    public override long ManifestSize()
    {
        // This and the two properties below use the manifest without a null check, so they need
        // the map object present.
        ChunkManifest manifest = GetChunkManifest();
        return manifest.Size;
    }

    public override bool IsCompressed
    {
        get
        {
            ChunkManifest manifest = GetChunkManifest();
            if (manifest.CompressionInfo == null)
                return false;
            // No compression info, or the None algorithm, counts as uncompressed.
            return manifest.CompressionInfo.compressionAlgo != ChunkCompressionInfo.CompressionAlgorithm.None;
        }
    }

    public override bool IsEncrypted
    {
        get
        {
            ChunkManifest manifest = GetChunkManifest();
            if (manifest.EncryptionInfo == null)
                return false;

            // No encryption info, or the None algorithm, counts as unencrypted.
            return manifest.EncryptionInfo.Algo != EncryptionAlgorithm.None;

        }
    }
    public override DateTime ReferenceTime()
    {
        // Taken from the map object; it is DateTime.MinValue when there is none.
        if (m_firstChunk == null)
            return DateTime.MinValue;
        return m_firstChunk.ReferenceTime();

    }
    #endregion
}
