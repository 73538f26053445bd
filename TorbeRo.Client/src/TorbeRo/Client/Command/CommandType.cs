/*
 * Lists every command kind with explicit integer values from 0 to 58, which
 * ICloudObject.CommandKind and IQueueCommand.CommandKind report. Because each value is written
 * out, reordering members leaves their numbers unchanged, but editing a value changes which member
 * a given number maps to.
 */
using System.Reflection;


using TorbeRo.Client.Command.CommandQueue;

namespace TorbeRo.Client.Command {
	[Obfuscation]
	public enum CommandType {
		/// <summary>
		/// Wait is 0, so a default-initialized CommandType is Wait.
		/// </summary>
		Wait = 0,
		Copy = 1,
		Move = 2,
		Delete = 3,
		RemoveExternalBucket = 4,
		Rename = 5,
		Execute = 6,
		Load = 7,
		Upload = 8,
		SaveACL = 9,
		GenerateACL = 10,
		ForceACL = 11,
		CreateDistribution = 12,
		EditDistribution = 13,
		DeleteDistribution = 14,
		SaveHeaders = 15,
		CreateFolder = 16,
		ChangeLogging = 17,
		Sync = 18,
		SyncCopy = 19,
		Compare = 20,
		ChangePrivateContentDistribution = 21,
		CreateStreamingDistribution = 22,
		EditStreamingDistribution = 23,
		DeleteStreamingDistribution = 24,
		Restore = 25,
		SyncAfterCompare = 26,
		ContinueUpload = 27,
		SetStorageClass = 28,
		DeleteVersions = 29,
		PutPolicy = 30,
		GetPolicy = 31,
		DeletePolicy = 32,
		Invalidate = 33,
		UploadChunk = 34,
		DownloadChunk = 35,
		PutWebsite = 36,
		GetWebsite = 37,
		DeleteWebsite = 38,
		DiffUpload = 39,
		DiffRestore = 40,
		DiffRestoreStream = 41,
		SimpleDiffUpload = 42,
		StorageAnalytics = 43,
		ChangeServerSideEncryption = 44,
		BatchDelete = 45,
		GetPublicSettings = 46,
		SetPublicSettings = 47,
		CreateDistribution2 = 48,
		GlacierGetInventory = 49,
		GlacierSmartRestore = 50,
		AbortMultipartUpload = 51,

		/// <summary>
		/// Numbering runs without gaps from 0 through 58, so the next unused value is 59.
		/// </summary>
		StreamUpload = 52,
		StreamDownload = 53,
		DedupRestore = 54,
		IdlyRunnableTest = 55,

		/// <summary>
		/// The mounted drive's operations: look a path up or check a folder is empty; list a folder;
		/// delete a file.
		/// </summary>
		COMMAND_RegisteredReadyMountedFlag = 56,
		COMMAND_QueryableDriveListFlag = 57,
		COMMAND_QueryableDriveObjectFlag = 58
	}
}
