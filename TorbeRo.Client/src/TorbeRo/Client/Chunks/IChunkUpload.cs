/*
 * Declares the steps a ChunkUploader drives, passing itself into each call: setup, per-segment
 * upload with a CancelToken, finalization, a single-object path, and creating a ChunkUploadCommand
 * for one segment.
 */
using TorbeRo.Base;
using TorbeRo.Base.Data;

using TorbeRo.Client.Command.CommandQueue;


namespace TorbeRo.Client.Chunks {
	[System.Reflection.Obfuscation]
	public interface IChunkUpload {
		void Init(ChunkUploader sender);
		void UploadChunk(ChunkUploader sender, ChunkSegment chunk, CancelToken sync);
		void FinalizeUpload(ChunkUploader sender);

		void UploadSingleObject(ChunkUploader sender, ChunkSegment chunk, CancelToken sync);

		ChunkUploadCommand GenerateUploadChunkCommand(ChunkUploader sender, ChunkSegment chunk);
		
		string GetObjectName();
	}
}
