/*
 * Runs a multipart upload for one target object; subclasses supply how each part is produced. Init
 * either starts a new upload or resumes an existing UploadId by listing the parts already on the
 * server. If the server answers 404, it starts a new upload instead. UploadChunk reuses a listed
 * part when ShouldReusePart agrees and otherwise calls CopyPart. It records each part in
 * pendingParts, keyed by chunk index, under syncLock. FinalizeUpload then completes the upload
 * with those parts in ascending order. The calls must come in the order Init, UploadChunk for each
 * chunk, then FinalizeUpload. UploadSingleObject is a separate path that skips all three.
 */
using ProgressEventArgs3 = MessageEventArgs;
using UploadRequest = ChunkUploader;
using ChunkDescriptor = ChunkSegment;
using ChunkStream = ChunkBase;

using EventRaiser = CancelToken;
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Chunks;
using TorbeRo.S3Client.Data;

public abstract class MultipartUploadBase : IChunkUpload
{
    protected StorageClient UploadClient;
    protected CaseInsensitiveDictionary UploadOptions;
    protected SseCustomerKey StorageLocation;
    protected ICloudObject CommandSource;
    /// <summary>
    /// Stays null unless Init resumed an existing upload. It is keyed by part number, which
    /// UploadChunk compares with chunk.Index.
    /// </summary>
    protected Dictionary<uint, UploadPartDetailed> UploadedParts;

    /// <summary>
    /// Decides whether a part already on the server can stand in for this chunk instead of
    /// producing it again.
    /// </summary>
    protected abstract bool ShouldReusePart(ChunkDescriptor chunk, UploadPartDetailed existingPart);
    /// <summary>
    /// Produces the chunk's part on the server and returns the tag that UploadChunk records for it.
    /// </summary>
    protected abstract string CopyPart(ChunkDescriptor chunk, CancelToken cancellation);
    protected abstract void ProcessSingleObject(ChunkDescriptor chunk, CancelToken cancellation);

    public string UploadId { get; protected set; }

    public string Bucket { get; private set; }

    public string Key { get; private set; }

    /// <summary>
    /// Can be set by callers but read only inside the class hierarchy. When true, FinalizeUpload
    /// copies the finished object onto itself, replacing its metadata.
    /// </summary>
    public bool IsComplete { protected get; set; }

    public long ContentLength { get; private set; }

    public event EventHandler<ProgressEventArgs3> ProgressChanged;

    /// <summary>
    /// Sorted by chunk index, so completion lists the parts in ascending order whatever order the
    /// chunks finished in. SortedList.Add throws if the same index is added twice.
    /// </summary>
    protected SortedList<long, UploadPart> pendingParts = new SortedList<long, UploadPart>();
    /// <summary>
    /// UploadChunk and FinalizeUpload take this lock around pendingParts.
    /// </summary>
    protected object syncLock = new object();

    protected MultipartUploadBase(string bucket, string key, SseCustomerKey storageLocation, long contentLength, StorageClient uploadClient, CaseInsensitiveDictionary uploadOptions, string uploadId, ICloudObject commandSource)
    {
        Bucket = bucket;
        Key = key;
        StorageLocation = storageLocation;
        ContentLength = contentLength;
        UploadClient = uploadClient;
        UploadOptions = uploadOptions;
        CommandSource = commandSource;
        UploadId = uploadId;
    }

    /// <summary>
    /// Throws ArgumentNullException if either the request or the source it returns is null, so
    /// callers can use the result without checking.
    /// </summary>
    protected ChunkStream GetRequiredSource(UploadRequest request)
    {
        if (request == null)
        {
            throw new ArgumentNullException(StringTable.GetString190());
        }
        var stream = request.GetSummary();
        if (stream == null)
        {
            throw new ArgumentNullException(StringTable.GetString191());
        }
        return stream;
    }

    protected virtual void OnInitialized(UploadRequest request)
    {
    }

    /// <summary>
    /// PrepareRequest receives UploadOptions by ref, so a subclass can replace the dictionary
    /// before it is sent to the client. If there is a cancellation command, it calls Finish on the
    /// tracker that is passed to the client calls.
    /// </summary>
    public void Init(UploadRequest request)
    {
        PrepareRequest(request, ref UploadOptions);
        var cancellation = request.CurrentCommand;
        EventRaiser tracker = null;
        if (cancellation != null)
        {
            tracker = new EventRaiser();
            cancellation.AddCancelledHandler((s, e) => tracker.Finish());
        }
        if (string.IsNullOrEmpty(UploadId))
        {
            // For a new upload, the hook runs and then subscribers receive the new id through
            // ProgressChanged.
            var uploadData = UploadClient.InitiateMultipartUpload(Bucket, Key, StorageLocation, UploadOptions, tracker);
            UploadId = uploadData.UploadId;
            OnInitialized(request);
            RaiseProgressChanged(new ProgressEventArgs3(UploadId));
            return;
        }
        LogFacade.InfoFormat5(StringTable.GetString192(), UploadId);
        List<UploadPartDetailed> resumedParts;
        try
        {
            resumedParts = UploadClient.ListAllParts(Bucket, Key, UploadId, tracker);
        }
        catch (Status404Exception)
        {
            LogFacade.WarnFormat5(StringTable.GetString193(), UploadId);
            UploadId = null;
            Init(request);
            return;
        }
        // Dictionary.Add throws if the listing holds the same part number twice.
        UploadedParts = new Dictionary<uint, UploadPartDetailed>();
        foreach (var resumedPart in resumedParts)
        {
            UploadedParts.Add(resumedPart.PartNumber, resumedPart);
        }
    }

    /// <summary>
    /// Example: a resumed upload lists parts {1, 2}. For chunk 2, the existing part is kept if
    /// ShouldReusePart returns true. For chunk 3, CopyPart runs. A reused chunk still adds its full
    /// Length to progress, so the progress total covers the whole content.
    /// </summary>
    public void UploadChunk(UploadRequest request, ChunkDescriptor chunk, CancelToken cancellation)
    {
        UploadPart uploadPart = null;

        bool alreadyUploaded = false;
        if (UploadedParts != null && UploadedParts.ContainsKey(chunk.Index))
        {
            var existingPart = UploadedParts[chunk.Index];

            if (this.ShouldReusePart(chunk, existingPart))
            {
                alreadyUploaded = true;
                uploadPart = existingPart.ToUploadPart();
                LogFacade.InfoFormat2(StringTable.GetString194(), new object[] { chunk.Index, Bucket, Key, UploadId });
            }
            else
            {
                LogFacade.InfoFormat2(StringTable.GetString195(), new object[] { chunk.Index, Bucket, Key, UploadId });
            }
        }

        if (!alreadyUploaded)
        {
            string tag = CopyPart(chunk, cancellation);
            uploadPart = new UploadPart(chunk.Index, tag);
            LogFacade.InfoFormat2(StringTable.GetString196(), new object[] { chunk.Index, Bucket, Key, UploadId });
        }

        lock (syncLock)
            pendingParts.Add(chunk.Index, uploadPart);

        if (cancellation != null)
        {
            cancellation.AddProgress(chunk.Length);
        }
    }

    /// <summary>
    /// The request must not be null. Completion runs while holding syncLock and works from a
    /// snapshot of pendingParts, so no part can be added once completion has begun.
    /// </summary>
    public void FinalizeUpload(UploadRequest request)
    {
        if (request == null)
        {
            throw new ArgumentNullException(StringTable.GetString190());
        }
        var cancellation = request.CurrentCommand;
        EventRaiser progressTracker = null;
        if (cancellation != null)
        {
            progressTracker = new EventRaiser();
            request.CurrentCommand.AddCancelledHandler((s, e) => progressTracker.Finish());
        }
        EventRaiser completionTracker = null;
        if (cancellation != null)
        {
            // This tracker is what the completion call receives, so cancelling the command
            // finishes it.
            completionTracker = new EventRaiser();
            cancellation.AddCancelledHandler((s, e) => completionTracker.Finish());
        }
        lock (syncLock)
        {
            UploadClient.CompleteMultipartUpload(Bucket, Key, UploadId,
                                                 new List<UploadPart>(pendingParts.Values), completionTracker);
            if (IsComplete)
            {
                // Copies the object onto the same bucket and key with a null version and the
                // current UploadOptions, replacing its metadata.
                UploadClient.CopyObjectReplacingMetadata(Bucket, Key, null, StorageLocation, Bucket, Key, StorageLocation, UploadOptions);
            }
        }
    }

    /// <summary>
    /// Skips Init and the part flow. It prepares the options and then hands the whole chunk to the
    /// subclass.
    /// </summary>
    public void UploadSingleObject(UploadRequest request, ChunkDescriptor chunk, CancelToken cancellation)
    {
        PrepareRequest(request, ref UploadOptions);
        ProcessSingleObject(chunk, cancellation);
    }

    /// <summary>
    /// Throws ArgumentException when there is no CommandSource. The command carries a placeholder
    /// part record for the chunk index and a ChunkUploadPart that refers back to this uploader and
    /// its bucket, key and UploadId. The account and settings come from CommandSource.
    /// </summary>
    public ChunkUploadCommand GenerateUploadChunkCommand(UploadRequest request, ChunkDescriptor chunk)
    {
        if (CommandSource == null)
        {
            throw new ArgumentException(StringTable.GetString197());
        }
        var result = new UploadPartDetailed(chunk.Index, StringTable.GetString198());
        var part = new ChunkUploadPart(chunk, this, request, Bucket, Key, UploadId, null, result);
        var command = new ItemCommand(CommandSource.GetAccount(), CommandSource.GetSettings(), part);
        return command;
    }

    /// <summary>
    /// Joins Bucket and Key with a separator string taken from the string table.
    /// </summary>
    public string GetObjectName()
    {
        return Bucket + StringTable.GetString4() + Key;
    }

    public void AddProgressChanged(EventHandler<ProgressEventArgs3> handler)
    {
        ProgressChanged += handler;
    }

    /// <summary>
    /// Does nothing when there are no subscribers.
    /// </summary>
    public void RaiseProgressChanged(ProgressEventArgs3 args)
    {
        if (ProgressChanged != null)
        {
            ProgressChanged(this, args);
        }
    }

    /// <summary>
    /// A no-op hook. The ref parameter lets an override swap in a different options dictionary,
    /// which Init and UploadSingleObject then use.
    /// </summary>
    protected virtual void PrepareRequest(UploadRequest request, ref CaseInsensitiveDictionary headers)
    {
    }

    /// <summary>
    /// Returns null; ServerSideCopyUpload passes this value as the options for each part copy.
    /// </summary>
    protected CaseInsensitiveDictionary GetDefaultConfig()
    {
        return null;
    }
}
