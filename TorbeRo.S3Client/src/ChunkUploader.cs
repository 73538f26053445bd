/*
 * Uploads an archive to a vault either as one object or as numbered parts. Init either starts a
 * new upload and stores its id on the archive and progress tracker, or resumes the stored id by
 * listing the parts already on the server, starting over when that listing returns 404 or its part
 * size differs from the plan. UploadChunk tree-hashes each chunk, skips sending a part whose
 * server checksum matches, and records the hash and length under a lock. FinalizeUpload then
 * combines the hashes in part order, sends them with the byte total, and stores the returned key
 * as the result. Init must run before any chunk, and parts 1 through the count must all be
 * recorded before FinalizeUpload.
 */
using ProgressEventArgs3 = MessageEventArgs;
using UploadRequest = ChunkUploader;
using ChunkDescriptor = ChunkSegment;
using ChunkUploadBase = ChunkUploadContext;

using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Chunks;

/// <summary>
/// implementation of IChunkUpload, contains logic to create or resume the upload, upload particular chunk, finalize upload and create upload chunk commands
/// </summary>
internal class GlacierChunkUploader : IChunkUpload
{
    private ArchiveRecord archive;
    private GlacierClient client;
    private UploadRequest request;
    private CommandBase command;
    private ProgressTracker progress;
    /// <summary>
    /// Tree hash per part number. Add throws on a repeated part number, and FinalizeUpload reads
    /// keys 1..Count, so numbering must start at 1 with no gaps.
    /// </summary>
    private Dictionary<uint, byte[]> partHashes;
    /// <summary>
    /// Stays null for a new upload, so every chunk is sent; filled only when a resumed upload has a
    /// matching part size.
    /// </summary>
    private Dictionary<int, GlacierPart> existingParts;
    private EventHandler<ProgressEventArgs3> statusChanged;
    private UploadResult result;
    /// <summary>
    /// Sum of chunk lengths, skipped parts included, so it equals the archive size at finalization.
    /// </summary>
    private long bytesUploaded;
    /// <summary>
    /// Guards bytesUploaded and partHashes when UploadChunk calls overlap.
    /// </summary>
    private object syncRoot = new object();

    /// <summary>
    /// upload result
    /// </summary>
    public UploadResult GetResult()
    {
        return result;
    }

    private void SetResult(UploadResult value)
    {
        result = value;
    }

    /// <summary>
    /// length of uploaded data
    /// </summary>
    public long GetBytesUploaded()
    {
        return bytesUploaded;
    }

    private void SetBytesUploaded(long value)
    {
        bytesUploaded = value;
    }

    /// <summary>
    /// adds a handler for status changes
    /// </summary>
    /// <param name="handler">handler to add</param>
    public void AddStatusChangedHandler(EventHandler<ProgressEventArgs3> handler)
    {
        // Lock-free add: the combined list is published only if the field still holds the
        // snapshot; otherwise the loop retries with the newer value, so adds running at the same
        // time are not lost.
        EventHandler<ProgressEventArgs3> current = statusChanged;
        EventHandler<ProgressEventArgs3> original;
        do
        {
            original = current;
            EventHandler<ProgressEventArgs3> combined = (EventHandler<ProgressEventArgs3>)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, combined, original);
        }
        while (current != original);
    }

    /// <summary>
    /// removes a handler for status changes
    /// </summary>
    /// <param name="handler">handler to remove</param>
    public void RemoveStatusChangedHandler(EventHandler<ProgressEventArgs3> handler)
    {
        // Same retry loop as the add; removing a handler that was never added leaves the list
        // unchanged.
        EventHandler<ProgressEventArgs3> current = statusChanged;
        EventHandler<ProgressEventArgs3> original;
        do
        {
            original = current;
            EventHandler<ProgressEventArgs3> remaining = (EventHandler<ProgressEventArgs3>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, remaining, original);
        }
        while (current != original);
    }

    /// <summary>
    /// creates new chunk uploader
    /// </summary>
    /// <param name="client">client object</param>
    /// <param name="archive">archive to upload</param>
    /// <param name="command">owning command</param>
    public GlacierChunkUploader(GlacierClient client, ArchiveRecord archive, CommandBase command)
    {
        this.archive = archive;
        this.client = client;
        this.command = command;
        // Throws InvalidCastException if the command's tracker is not a ProgressTracker.
        progress = (ProgressTracker)command.GetContext().GetTracker();
        partHashes = new Dictionary<uint, byte[]>();
    }

    /// <summary>
    /// raises the status changed handlers
    /// </summary>
    /// <param name="args">value to emit</param>
    public void OnStatusChanged(ProgressEventArgs3 args)
    {
        // With no handlers attached, nothing is raised.
        if (statusChanged != null)
        {
            statusChanged(this, args);
        }
    }

    /// <summary>
    /// initialization of upload process:
    /// - create new upload
    /// - resume aborted upload
    /// - restart the upload when the stored part size differs
    /// </summary>
    /// <param name="data">init request</param>
    public void Init(UploadRequest data)
    {
        request = data;
        ChunkPlan plan;
        NameValuePair upload;
        // No stored upload id, so a new upload is started with the plan's chunk size.
        if (string.IsNullOrEmpty(archive.GetUploadId()))
        {
            plan = (ChunkPlan)request.GetPlan();
            upload = client.InitiateArchiveRetrieval(archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName(), archive.GetDescription(), plan.GetChunkSize(), (CancelToken)command);
            archive.SetUploadId(upload.Name());
            progress.SetUploadId(upload.Name());
            // The new id is reported to handlers; the method returns without existingParts, so
            // nothing is skipped later.
            OnStatusChanged(new ProgressEventArgs3(upload.Name()));
            return;
        }
        LogFacade.InfoFormat5(StringTable.GetString192(), archive.GetUploadId());
        PartList parts;
        try
        {
            parts = archive.GetVault().ListParts(archive.GetUploadId(), (CancelToken)command);
        }
        catch (Status404Exception)
        {
            // 404 means the stored id is unknown to the server; clearing it and recursing takes
            // the new-upload branch.
            LogFacade.WarnFormat5(StringTable.GetString1041(), archive.GetUploadId());
            archive.SetUploadId(null);
            Init(data);
            return;
        }
        if ((long)parts.GetPartSize() == ((ChunkPlan)request.GetPlan()).GetChunkSize())
        {
            existingParts = new Dictionary<int, GlacierPart>();
            int partNumber;
            foreach (GlacierPart item in parts.Parts)
            {
                // Part numbers are 1-based and come from the byte offset: part size 1,048,576 and
                // range start 2,097,152 give 2 + 1 = 3.
                partNumber = (int)(item.GetRange().GetStart() / (long)parts.GetPartSize()) + 1;
                // Add throws if two listed parts start at the same offset.
                existingParts.Add(partNumber, item);
            }
        }
        else
        {
            LogFacade.WarnFormat3(StringTable.GetString1042(), ((ChunkPlan)request.GetPlan()).GetChunkSize(), parts.GetPartSize(), archive.GetUploadId());
            // Part size mismatch: the client is called with the old id, which is then cleared so
            // the recursive Init starts a new upload.
            client.DeleteVaultPolicy(archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName(), archive.GetUploadId(), (CancelToken)command);
            archive.SetUploadId(null);
            Init(data);
        }
    }

    /// <summary>
    /// uploads particular chunk
    /// </summary>
    /// <param name="data">upload request</param>
    /// <param name="chunk">chunk to upload</param>
    /// <param name="state">cancellation state</param>
    public void UploadChunk(UploadRequest data, ChunkDescriptor chunk, CancelToken state)
    {
        ChunkPayload payload = (ChunkPayload)chunk;
        // Hashed even when the part is skipped, because FinalizeUpload needs a hash for every
        // part.
        byte[] hash = TreeHash.ComputeTreeHash(payload.GetStream());
        bool exists = false;
        if (existingParts != null && existingParts.ContainsKey((int)chunk.GetPartNumber()))
        {
            // A part counts as already present only if its hex hash equals the server checksum;
            // otherwise it is sent again.
            if (ByteFormatter.ToHex(hash) == existingParts[(int)chunk.GetPartNumber()].GetChecksum())
            {
                exists = true;
                LogFacade.InfoFormat2(StringTable.GetString1043(), new object[] { chunk.GetPartNumber(), archive.GetUploadId(), archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName() });
            }
            else
            {
                LogFacade.InfoFormat2(StringTable.GetString1044(), new object[] { chunk.GetPartNumber(), archive.GetUploadId(), archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName() });
            }
        }
        if (!exists)
        {
            LogFacade.InfoFormat4(StringTable.GetString1045(), chunk.GetPartNumber(), archive.GetUploadId());
            // The last argument is the end of the byte range: offset 1,048,576 with length
            // 1,048,576 gives 2,097,152.
            client.UploadPart(archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName(), archive.GetUploadId(), payload.GetStream(), hash, chunk.GetOffset(), chunk.GetLength(), chunk.IsLast(), chunk.GetOffset() + chunk.GetLength(), (CancelToken)state);
            LogFacade.InfoFormat2(StringTable.GetString1046(), new object[] { chunk.GetPartNumber(), archive.GetUploadId(), archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName(), chunk.GetOffset(), chunk.GetLength() });
        }
        lock (syncRoot)
        {
            // Skipped parts are counted too, so the total passed to FinalizeUpload covers the
            // whole archive.
            SetBytesUploaded(GetBytesUploaded() + chunk.GetLength());
            partHashes.Add(chunk.GetPartNumber(), hash);
        }
        // Progress is added only when a state is supplied.
        if (state != null)
        {
            state.AddProgress(chunk.GetLength());
        }
    }

    /// <summary>
    /// finalizes upload (multipart upload)
    /// </summary>
    /// <param name="data">init request</param>
    public void FinalizeUpload(UploadRequest data)
    {
        List<byte[]> hashes = new List<byte[]>();
        uint partNumber;
        // Walks part numbers 1..Count; if parts 1, 2 and 4 were recorded, Count is 3 and the
        // lookup of 3 throws KeyNotFoundException.
        for (partNumber = 1u; (long)partNumber <= partHashes.Count; partNumber++)
        {
            hashes.Add(partHashes[partNumber]);
        }
        // One combined hash built from the part hashes in part order.
        byte[] treeHash = TreeHash.CombineHashes(hashes.ToArray());
        StorageKey key = client.UploadMultipartPart(archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName(), archive.GetUploadId(), archive.GetDescription(), treeHash, GetBytesUploaded(), command);
        LogFacade.InfoFormat2(StringTable.GetString1047(), new object[] { archive.GetUploadId(), archive.GetVault().GetAccount(), ((CloudNode)archive.GetVault()).GetVaultName(), key.GetKey(), GetBytesUploaded() });
        // The result is set only after the client call returns.
        SetResult(new UploadResult(key.GetKey(), key.GetChecksum(), key.GetLocation(), GetBytesUploaded()));
    }

    /// <summary>
    /// upload single object
    /// </summary>
    /// <param name="data">upload request</param>
    /// <param name="chunk">whole object data</param>
    /// <param name="state">cancellation state</param>
    public void UploadSingleObject(UploadRequest data, ChunkDescriptor chunk, CancelToken state)
    {
        // Single-object path: Init, part hashes and bytesUploaded are not used, and the result
        // takes the id, hash and location that the archive holds after the call.
        archive.Upload(((ChunkPayload)chunk).GetStream(), chunk.GetLength(), (CancelToken)state);
        SetResult(new UploadResult(archive.GetArchiveId(), archive.GetTreeHash(), archive.GetLocation(), chunk.GetLength()));
    }

    /// <summary>
    /// creates new chunk upload command
    /// </summary>
    /// <param name="data">init request</param>
    /// <param name="chunk">chunk to upload</param>
    /// <returns>upload command</returns>
    public ChunkUploadCommand GenerateUploadChunkCommand(UploadRequest data, ChunkDescriptor chunk)
    {
        // The context keeps a reference to this uploader, so the returned command can call back
        // into it for its chunk.
        ChunkUploadBase upload = new ChunkUploadBase(chunk, this, data);
        CopyTask task = new CopyTask(command.GetOwner(), command.GetOptions(), upload);
        return task;
    }

    /// <summary>
    /// return object name
    /// </summary>
    /// <returns></returns>
    public string GetObjectName()
    {
        return archive.GetName();
    }
}
