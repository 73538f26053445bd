/*
 * Serves an archive download to the base reader in ranges: OpenRange asks the client for the slice
 * at a given offset and size, or for the whole archive when size is -1. It aborts if cancellation
 * was requested during the download, and when the length is still -1 it takes it from the
 * response, failing if none is known.
 */
using ByteRange = ChunkRange;
using System;
using System.IO;

using App.Strings;

internal class RangedDownloadStream : ReadStreamBase
{
    private CancelToken cancelToken;
    private StorageKey2 storageKey;
    private string key;
    private string fingerPrint;
    private GlacierClient client;

    /// <summary>
    /// A null range gives -1, meaning no length is known yet.
    /// </summary>
    private static long GetLength(ByteRange range)
    {
        if (range == null)
        {
            return -1;
        }
        return range.b();
    }

    public RangedDownloadStream(int id, GlacierClient client, StorageKey2 bucket, string key, string fingerPrint, ByteRange range, CancelToken progress)
        : base(id, ReadStreamBase.A(range), RangedDownloadStream.GetLength(range), ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.PreReadBufferSize)
    {
        this.client = client;
        this.storageKey = bucket;
        this.key = key;
        this.fingerPrint = fingerPrint;
        this.cancelToken = progress;
    }

    protected override Stream OpenRange(long offset, long size)
    {
        ByteRange range = null;

        if (size != -1)
        {
            range = ByteRange.A(offset, size);
        }

        ContentStream context = client.DownloadArchive(storageKey, key, fingerPrint, range, cancelToken);

        // Checked after the download call returns, so a cancel requested during it surfaces here
        // as OperationCanceledException.
        if (cancelToken != null && cancelToken.IsCancelled())
            throw new System.OperationCanceledException();

        LogFacade.InfoFormat2(StringTable.GetString1069(), new object[] { storageKey, key, fingerPrint, range });
        if (this.Zj == -1)
        {
            this.Zj = context.Size();
        }

        if (this.Zj == -1)
        {
            throw new Exception(StringTable.GetString1070());
        }

        return context.Source();
    }
}
