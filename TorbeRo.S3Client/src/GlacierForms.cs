using System;
using TorbeRo.Base.Json;

/// <summary>
/// The calls the archive (Glacier) classes of this part make on lower parts' types under their own
/// names: each is the lower member of that meaning (005's chunk assembler, work items, chunk
/// ranges and queue items, 003's JSON reader and cancel token).
/// </summary>
internal static class GlacierForms
{
    // 003's JSON reader: F() reads the next token, a() is the token read.
    public static bool F(this JsonReader reader) { return reader.Read(); }
    public static JsonToken a(this JsonReader reader) { return reader.TokenType; }

    // 003's cancel token (a command): ap() cancels it.
    public static void ap(this CancelToken token) { token.Cancel(); }

    // The signing values kept on a request: C() is the canonical request.
    public static string C(this AuthorizationParts parts) { return parts.CanonicalRequest; }

    // An endpoint entry of an archive account: B() is its region (the entry's description).
    public static string B(this StorageClassInfo entry) { return entry.Description; }

    // An archive's vault (a storage node): its name.
    public static string GetVaultName(this CloudNode vault) { return vault.Name; }

    // 005's chunk of an upload: its part number.
    public static uint GetPartNumber(this ChunkSegment chunk) { return chunk.Index; }

    // 005's byte range: its first byte.
    public static long GetStart(this ChunkRange range) { return range.A(); }

    // 005's numbered part of a download: A() its number, a() its byte range.
    public static int A(this IndexedItem part) { return part.GetOwner(); }
    public static ChunkRange a(this IndexedItem part) { return part.GetItem(); }

    // 005's interval request of a timed work item: A(delay) answers it, A() is the answer.
    public static void A(this CountChangedEventArgs e, int? delay) { e.Count(delay); }
    public static int? A(this CountChangedEventArgs e) { return e.Count(); }

    // 005's work item of a command: BU(scheduled) whether it runs first (idle), BR() starts it,
    // Bq() whether it runs, BW(handler) asks a timed one for its next delay.
    public static void BU(this IWorkItem worker, bool scheduled) { worker.SetScheduled(scheduled); }
    public static void BR(this IWorkItem worker) { worker.Execute(); }
    public static bool Bq(this IWorkItem worker) { return worker.IsActive(); }
    public static void BW(this ITimedWorkItem worker, EventHandler<CountChangedEventArgs> handler) { worker.AddTimestampListener(handler); }

    // 005's queue of the parts of a download: A(handler) hears each finished part, A(items)
    // queues parts, j() cancels the queue.
    public static void A(this CommandQueueManager queue, EventHandler<ItemStatusEventArgs> handler) { queue.AddItemCompletedHandler(handler); }
    public static void A(this CommandQueueManager queue, System.Collections.Generic.List<QueueItem> items) { queue.Enqueue(items); }
    public static void j(this CommandQueueManager queue) { queue.Cancel(); }

    // 005's command: GetContext() its parameters, GetOwner() its item, GetOptions() its target
    // folder, BU(scheduled) whether its work item runs first.
    public static OperationParams GetContext(this CommandBase command) { return command.Status; }
    public static CloudNode GetOwner(this CommandBase command) { return command.Settings; }
    public static StorageFolder GetOptions(this CommandBase command) { return command.Policy; }
    public static void BU(this CommandBase command, bool scheduled) { command.Worker.SetScheduled(scheduled); }

    // 005's operation parameters: the state they belong to (an upload's resumable state).
    public static OperationState GetTracker(this OperationParams parameters) { return parameters.GetOwner(); }

    // 005's chunked upload: the plan of its chunks.
    public static ChunkBase GetPlan(this ChunkUploader upload) { return upload.GetSummary(); }

    // 005's file: A(size) sets its known size.
    public static void A(this IOFile file, long size) { file.SetBaseSize(size); }

    // 005's chunk assembler of a download: A(chunk) adds a part, a() assembles the file, A()
    // commits the parts written so far.
    public static void A(this ChunkAssembler session, UploadStatus chunk) { session.AddChunk(chunk); }
    public static void a(this ChunkAssembler session) { session.Assemble(); }
    public static void A(this ChunkAssembler session) { session.CommitChunks(); }
}
