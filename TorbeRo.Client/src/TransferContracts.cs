using System;
using System.IO;

using TorbeRo.Base;

/// <summary>
/// Disposable: the owner must call Dispose once the transfer is finished.
/// </summary>
public interface IStreamTransfer : IDisposable {
	bool TryStart(CancelToken flag);
	/// <summary>
	/// Remove with the same delegate instance that was added, or the listener stays attached.
	/// </summary>
	void AddTransferProgressListener(EventHandler<ChunkEventArgs> handler);
	void RemoveTransferProgressListener(EventHandler<ChunkEventArgs> handler);
	ChunkBase Stream();
}

/// <summary>
/// Unspecified is 0, the default when no mode is given.
/// </summary>
public enum TransferMode {
	Unspecified = 0,
	Primary = 1,
	Secondary = 2
}

public interface IProgressSink {
	void Report(PortionEventArgs portion);
}

public interface IStreamFactory {
	/// <summary>
	/// Returns nothing. The written stream reaches the caller through the provider.
	/// </summary>
	void OpenWrite(IUploadContent content, CaseInsensitiveDictionary headers, StreamProvider<Stream> provider, bool overwrite, long length, CancelToken sync);
	Stream OpenRead(IUploadContent content, string key, ChunkRange range, CancelToken sync, TransferMode mode);
	/// <summary>
	/// The body of a download's response, decoded as the transfer mode says.
	/// </summary>
	Stream OpenStream(ApiResponse item, string key, TransferMode mode);
}

public interface IRangeStreamSource {
	/// <summary>
	/// Opens only the part of the source that starts at offset and spans length bytes.
	/// </summary>
	Stream OpenRange(long offset, long length, CancelToken sync);
}

public interface IDownloader {
	void Download(CancelToken sync, IProgressSink sink);
}

public interface IUploader {
	void Upload(Stream stream, long length, ResumableRangeTracker tracker, CommandObserver observer);
	IHeaderCollection UploadOptions();
}

public interface IStorageClient {
	Stream OpenReadStream(string container, string key, ChunkEntry entry, CancelToken sync);
	Stream OpenReadRange(string container, string key, ChunkEntry entry, CancelToken sync, long offset, long length);
	Stream ReadObject(string container, string key, CancelToken sync);
	bool Exists(string container, string key);
	Stream ReadObjectRange(string container, string key, ChunkRange range, CancelToken sync);
}

/// <summary>
/// A file that can be written through an IStreamFactory (IOFile.UploadStream hands itself over).
/// </summary>
public interface IUploadContent {
}

/// <summary>
/// Hands out the stream to upload when the writer is ready for it.
/// </summary>
public delegate T StreamProvider<T>();
