/*
 * Tracks a resumable, chunked upload of one target object. It works from a chunk manifest stored
 * beside the object and from the list of parts the server already holds for that manifest's upload
 * id. GetBrokenState fetches and caches the manifest, lists the uploaded parts page by page and
 * sets flags for what is missing. Upload uses those flags to finish the missing parts with Write,
 * save an empty manifest, or fall back to MoveTo. The manifest, upload id and part list are cached
 * in fields shared by every member, so they are fetched again only when a field is null or
 * LoadChunkManifest(true) is called.
 */
using ContentSource = IOFile;
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;

using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.IO;
using TorbeRo.Base.IO.Headers;
using TorbeRo.Base.PropertyClasses;
using TorbeRo.Base.Provision;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Options;
using TorbeRo.Client.Providers;
using TorbeRo.GoogleClient;
using TorbeRo.GoogleClient.Chunks;
using TorbeRo.GoogleClient.Data;
using Strings;
using log4net;

public class ResumableUploadSession : ChunkedFileNode
{
    /// <summary>
    /// Created lazily by EnsureInitialized around the current Storage connection, and needed by
    /// FetchChunkManifest.
    /// </summary>
    private ChunkHelperNative _chunkHelper;
    /// <summary>
    /// Cache behind FirstChunk: null until first read, then the manifest's upload id, which may be
    /// empty.
    /// </summary>
    private string _uploadId = null;
    /// <summary>
    /// Parts listed from the server for the upload id; null means not yet listed, and
    /// LoadUploadParts replaces the whole list.
    /// </summary>
    private List<UploadPartDetailed> _uploadParts = null;
    /// <summary>
    /// Last manifest fetched; ReleaseChunks clears it when a file was attached, so the next access
    /// fetches it again.
    /// </summary>
    private ChunkManifestNative _chunkManifest = null;
    /// <summary>
    /// The one non-chunked file attached by AddChunk and released together with this session.
    /// </summary>
    private StorageFile _upload;

    public ResumableUploadSession(Settings settings, StorageEntry target, string prefix, string suffix, long chunkSize)
        : base(settings, target, prefix, suffix, chunkSize, DateTime.MinValue)
    {
    }

    /// <summary>
    /// Creates the connection and the chunk helper only when they are absent, so repeated calls are
    /// cheap; the helper stays bound to the Storage that existed when it was first made.
    /// </summary>
    protected override void EnsureInitialized() 
    {
        if (Storage == null)
            Storage = CreateConnection();
        if (_chunkHelper == null)
            _chunkHelper = new ChunkHelperNative(Storage, Storage.InvariantCulture);
    }

    private ChunkManifest LoadChunkManifest()
    {
        return LoadChunkManifest(false);
    }

    /// <summary>
    /// Returns the cached manifest unless fetchNewOne is set, and merges the server's listed parts
    /// into it when it has an upload id. An empty upload id, or a 404 from the parts listing, only
    /// logs a warning, and the manifest comes back without parts. A 404 from the manifest fetch
    /// itself is not caught here.
    /// </summary>
    private ChunkManifest LoadChunkManifest(bool fetchNewOne)
    {
        if (fetchNewOne || _chunkManifest == null)
        {
            _chunkManifest = FetchChunkManifest();
        }

        if (!String.IsNullOrEmpty(_chunkManifest.UploadId))
        {
            // Parts are listed only on a forced refresh or when none are cached; otherwise the
            // manifest's nodes are left unchanged.
            if (fetchNewOne || _uploadParts == null)
            {
                try
                {
                    LoadUploadParts(_chunkManifest.UploadId);
                    foreach (var part in _uploadParts)
                    {
                        _chunkManifest.AddNode(part);
                    }
                }
                catch (Status404Exception)
                {
                    Logger.WarnFormat(StringTable.DecodedText298(), _chunkManifest.UploadId);
                }
            }
        }
        else
        {
            Logger.WarnFormat(StringTable.DecodedText299(), ((EntryState)Parent).Container, Target);
        }
        return _chunkManifest;
    }

    /// <summary>
    /// Reads the manifest stored under the name mapped from Target in the parent's container.
    /// Exceptions from the helper propagate, and GetBrokenState catches them to classify the state.
    /// </summary>
    private ChunkManifestNative FetchChunkManifest()
    {
        EnsureInitialized();
        var bucket = ((EntryState)Parent).Container;
        var objName = ChunkHelperNative.MapNameFromKeyName(Target);

        Logger.DebugFormat(StringTable.DecodedText300(), bucket, objName);
        return (ChunkManifestNative)_chunkHelper.LoadManifest(bucket, objName, null);
    }


    /// <summary>
    /// The upload id is loaded on first read and then cached; an empty id is cached too, but a null
    /// one makes the next read load again.
    /// </summary>
    public string FirstChunk
    {
        get
        {
            if (_uploadId == null)
            {
                LoadChunkManifest();
                _uploadId = _chunkManifest.UploadId;
            }
            return _uploadId;
        }
    }

    /// <summary>
    /// Lists parts for FirstChunk on first read; later reads return the same list until
    /// LoadUploadParts runs again.
    /// </summary>
    public List<UploadPartDetailed> MetadataChunk
    {
        get 
        {
            if(_uploadParts == null)
                LoadUploadParts(FirstChunk);
            return _uploadParts;
        }
    }

    /// <summary>
    /// Sums the sizes of all listed parts, e.g. parts of 5, 5 and 2 give 12; the checked addition
    /// throws OverflowException instead of wrapping past long.MaxValue.
    /// </summary>
    public override long TotalSize
    {
        get
        {
            long totalSize = 0;
            foreach (var part in MetadataChunk)
            {
                totalSize = checked(totalSize + part.Size);
            }
            return totalSize;
        }
    }

    /// <summary>
    /// Pages through the server's part listing. Each request starts at the previous
    /// NextPartNumberMarker, beginning at 0, and the loop repeats while the result is truncated.
    /// The list is reset first, so a failed request leaves _uploadParts with only the pages read
    /// before it.
    /// </summary>
    private void LoadUploadParts(string uploadId)
    {
        _uploadParts = new List<UploadPartDetailed>();
        ListPartsResult listPartsResult = null;
        long partNumber = 0;
        do
        {
            listPartsResult = CreateConnection().ListParts(((EntryState)Parent).Container, Target, uploadId, -1, partNumber.ToString(), null);
            partNumber = listPartsResult.NextPartNumberMarker;
            _uploadParts.AddRange(listPartsResult.PartList);
        } while (listPartsResult.IsTruncated);
    }

    /// <summary>
    /// Attaches a plain file and signals a state change. Null and chunked files are rejected with
    /// argument exceptions, and a later call replaces the earlier file.
    /// </summary>
    public void AddChunk(StorageFile v) 
    {
        if (v == null)
        {
            throw new ArgumentNullException(StringTable.DecodedText41());
        }

        if (v is ChunkedFileNode)
        {
            throw new ArgumentException(StringTable.DecodedText42(), StringTable.DecodedText41());
        }

        _upload = v;

        RaiseStateChanged(true);
    }

    /// <summary>
    /// Aborts the server-side multipart upload when an upload id exists. If a file is attached, it
    /// then releases that file's chunks and drops it along with the cached manifest.
    /// </summary>
    public override void ReleaseChunks(CancelToken token)
    {
        LoadChunkManifest();
        if (!String.IsNullOrEmpty(FirstChunk))
        {
            CreateConnection().AbortMultipartUpload(((CloudNode)Parent).Container, Target, FirstChunk, (CancelToken)token);
        }
        if (_upload != null)
        {
            ((EntryState)_upload).ReleaseChunks(token);
            _upload = null;
            _chunkManifest = null;
        }
    }

    /// <summary>
    /// Resumes according to GetBrokenState. A valid state saves an empty manifest and returns. A
    /// missing or unreadable manifest, or any other flag combination without PartMissing, falls
    /// back to MoveTo. Missing parts are written only when the stored compression and encryption
    /// match the settings in effect now; otherwise it also falls back to MoveTo.
    /// </summary>
    public override EntryState Upload(ContentSource source, CancelToken token)
    {
        var key = Target;
        var bucket = ((EntryState)Parent).Container;

        if (source == null)
            throw new ArgumentNullException(StringTable.DecodedText44());


        var brokenState = GetBrokenState();

        Logger.InfoFormat(StringTable.DecodedText45(), bucket, key, brokenState);

        if (brokenState == BrokenState.Valid)
        {
            Logger.WarnFormat(StringTable.DecodedText301(), Container);
            CreateConnection().SaveEmptyChunkManifest(bucket, ChunkHelperNative.MapNameFromKeyName(key), null);
            return this;
        }

        // States are bit flags and are tested one at a time, so either manifest flag takes
        // precedence over PartMissing.
        if (((brokenState & BrokenState.ManifestMissing) == BrokenState.ManifestMissing) || ((brokenState & BrokenState.ManifestInvalid) == BrokenState.ManifestInvalid))
        {
            Logger.WarnFormat(StringTable.DecodedText302(), bucket, key, brokenState);
            return MoveTo(source, token);
        }

        if ((brokenState & BrokenState.PartMissing) == BrokenState.PartMissing)
        {
            var manifest = LoadChunkManifest();
            using (var stream = source.CreateOpenStream((CancelToken)token))
            {
                //setting up parameters for upload part (encryption, compression, chunk size)
                EnsureInitialized();
                // With no token, the application-wide advanced options supply encryption and
                // compression; otherwise the token, read as upload options, supplies them.
                var encryptionConfig = token == null ? AppContext.Instance.Settings.AdvancedOptions.EncryptionSettings : ((UploadOptions)(object)token).EncryptionSettings;
                var useCompression = token == null ? AppContext.Instance.Settings.AdvancedOptions.UseCompression : ((UploadOptions)(object)token).UseCompression;

                //verify that manifest has parameters similar to new file one
                if ((manifest.CompressionInfo != null && manifest.CompressionInfo.compressionAlgo == ChunkCompressionInfo.CompressionAlgorithm.gz) != useCompression)
                {
                    Logger.WarnFormat(StringTable.DecodedText303(), bucket, key);
                    return MoveTo(source, token);
                }

                // Encryption must agree in three ways: whether it is used, the algorithm and the
                // key size. A mismatch in any one of them restarts the upload through MoveTo.
                if ((manifest.EncryptionInfo == null && EncryptionSettings.IsEncryptionUsed(encryptionConfig)) ||
                    (manifest.EncryptionInfo != null &&
                    (!EncryptionSettings.IsEncryptionUsed(encryptionConfig) || manifest.EncryptionInfo.Algo != encryptionConfig.Algorithm || manifest.EncryptionInfo.KeySize != encryptionConfig.KeySize)))
                {
                    Logger.WarnFormat(StringTable.DecodedText304(), bucket, key);
                    return MoveTo(source, token);
                }

                // Writes the whole stream from offset 0 and passes the manifest that now carries
                // the listed parts.
                Write(stream, stream.Length, (CancelToken)token, encryptionConfig, useCompression, 0, (ChunkManifestNative)manifest, null);
            }
        }
        else
        {
            Logger.WarnFormat(StringTable.DecodedText305(), bucket, key, brokenState);
            return MoveTo(source, token);
        }
        Logger.InfoFormat(StringTable.DecodedText306(), bucket, key);
        return this;
    }

    /// <summary>
    /// Sets flags from the manifest and the server's part list, returning at the first fault. A 404
    /// fetch gives ManifestMissing; unreadable XML, an empty upload id or a 404 part listing give
    /// ManifestInvalid. Otherwise it rebuilds the manifest's node lists from the parts and adds
    /// PartMissing when the manifest is not Completed.
    /// </summary>
    public override BrokenState GetBrokenState()
    {
        BrokenState brokenState = BrokenState.Valid;
        string bucket = ((EntryState)Parent).Container;
        string keyName = Target;

        ChunkManifestNative chunkManifest = null;
        try
        {
            // Caches the fetched manifest so later calls and Upload reuse it.
            chunkManifest = _chunkManifest ?? FetchChunkManifest();
            _chunkManifest = chunkManifest;
        }
        catch (Status404Exception)
        {
            brokenState |= BrokenState.ManifestMissing;
            return brokenState;
        }
        catch (XmlException ex)
        {
            Logger.WarnFormat(StringTable.DecodedText307(), bucket, keyName, ex.Message);
            brokenState |= BrokenState.ManifestInvalid;
            return brokenState;
        }

        if (String.IsNullOrEmpty(chunkManifest.UploadId))
        {
            Logger.WarnFormat(StringTable.DecodedText308(), bucket, keyName);
            brokenState |= BrokenState.ManifestInvalid;
            return brokenState;
        }

        //list all uploaded parts and add them to the ChunkMap
        try
        {
            if (this._uploadParts == null)
            {
                LoadUploadParts(chunkManifest.UploadId);
            }
            // The node lists and the count are cleared before parts are re-added, so repeated
            // calls don't add the same part twice.
            chunkManifest.UploadParts.Clear();
            chunkManifest.UploadPartList.Clear();
            chunkManifest.ChunkCount = 0;
            foreach (var part in _uploadParts)
            {
                chunkManifest.AddNode(part);
            }
        }
        catch (Status404Exception)
        {
            Logger.WarnFormat(StringTable.DecodedText309(), bucket, keyName, chunkManifest.UploadId);
            brokenState |= BrokenState.ManifestInvalid;
            return brokenState;
        }

        if (!chunkManifest.Completed)
        {
            brokenState |= BrokenState.PartMissing;
        }

        return brokenState;
    }

    #region NeedsRepair

    /// <summary>
    /// Always reports that repair is needed, whatever the broken state.
    /// </summary>
    public override bool NeedsRepair
    {
        get
        {
            return true;
        }
    }

    #endregion

    #region IsChunked

    public override bool IsChunked
    {
        get
        {
            return true;
        }
    }

    #endregion

    /// <summary>
    /// Returns a new connection from Settings on each call; only EnsureInitialized keeps one, in
    /// Storage, for the chunk helper.
    /// </summary>
    private GoogleConnection CreateConnection()
    {
        return RequestFactory.CreateRequest(Settings);
    }
}
