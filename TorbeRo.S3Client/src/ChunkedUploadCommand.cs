/*
 * Uploads the target object in parts. Execute fills a RestorePlanner with the parent's part size
 * and count limits, the global chunk size and the completed part indexes from the encryption
 * options. It then starts a chunk uploader with that planner and the PartUploader from
 * CreateChunkUpload, inside the planner's using block, so the planner is disposed when Start
 * returns. The planner's Finished event records the restored bytes, and uploader progress is
 * reported as this command's own.
 */
using UploadRequest = ChunkUploader;

using System;
using System.Collections.Generic;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;

/// <summary>
/// Uploads an object in parts.
/// </summary>
public class ChunkedUploadCommand : UploadCommandBase
{
	/// <summary>
	/// Passed to the planner as its chunk size, in bytes.
	/// </summary>
	public const int DefaultBufferSize = 8192;
	private long m_TotalBytes;

	public long GetTotalBytes()
	{
		return m_TotalBytes;
	}

	internal void SetTotalBytes(long totalBytes)
	{
		m_TotalBytes = totalBytes;
	}

	public ChunkedUploadCommand(CloudNode item, StorageFolder parent, EncryptionOptions options)
		: base(item, parent, options)
	{
	}

	protected override void Execute()
	{
		bool useParallelUpload = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseParallelUpload;
		EncryptionOptions options = GetEncryptionOptions();
		IChunkUpload uploader = CreateChunkUpload();
		using (RestorePlanner planner = new RestorePlanner())
		{
			planner.AddFinished(new EventHandler(Planner_Finished));
			planner.SetChunkSize(DefaultBufferSize);
			planner.SetMaximumSize(GetParentItem().GetSettings().MaxUploadPartSize);
			planner.SetMinimumSize(GetParentItem().GetSettings().MinUploadPartSize);
			planner.SetMinimumPartSize(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSize);
			planner.SetMaximumPartSize(GetParentItem().GetSettings().DefaultInCloudPartSize());
			planner.SetRestoredIndexes(options.GetCompletedParts());
			planner.SetTotalLength(((ArchiveObject)GetTargetItem()).GetLength());
			planner.SetPartCount(GetParentItem().GetSettings().MaxUploadPartCount());
			UploadRequest request = new UploadRequest(planner, useParallelUpload, false, uploader);
			request.AddProgress(new EventHandler<ProgressEventArgs>(Request_Progress));
			request.Start(((ArchiveObject)GetTargetItem()).GetLength(), this);
		}
	}

	private void Planner_Finished(object sender, EventArgs e)
	{
		RestorePlanner planner = (RestorePlanner)sender;
		// RestoredBytes from the planner becomes this command's total byte count.
		SetTotalBytes(planner.RestoredBytes);
	}

	protected override IChunkUpload CreateChunkUpload()
	{
		CloudFolder folder = (CloudFolder)GetParentItem();
		string bucketName = ((CloudNode)folder.GetPermission()).GetName();
		// The key comes from the parent's child with the target's short name, so parts go to the
		// destination object.
		string key = ((CloudNode)GetParentItem().GetChild(GetTargetItem().GetShortName())).GetKey();
		CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
		// Headers are added under each header's own Name, not the dictionary key. Dictionary.Add
		// throws if two headers share a name.
		if (GetHeaders() != null)
		{
			foreach (KeyValuePair<string, HttpFileHeader> header in (Dictionary<string, HttpFileHeader>)GetHeaders())
			{
				((Dictionary<string, string>)headers).Add(header.Value.Name, header.Value.Value);
			}
		}
		HeaderHelper.AddHeader(ref headers, ((ArchiveObject)GetTargetItem()).GetHeaderValue(), S3Constants.SignatureHeaders.SigningHeader34);
		StorageClient client = S3ClientFactory.CreateClient((S3Storage)GetParentItem().GetStorage());
		PartUploader uploader = new PartUploader(bucketName, key, null, CopyPermissionHelper.GetTargetAcl(this), (ArchiveObject)GetTargetItem(), CopyPermissionHelper.GetSourceAcl(this), client, headers, null, this);
		return uploader;
	}

	public override ICloudObject Prepare()
	{
		GetEncryptionOptions().SetResumable(true);
		return this;
	}

	public override CommandType GetCommandType()
	{
		return CommandType.UploadChunk;
	}

	/// <summary>
	/// Always the full object length, regardless of how many parts were restored.
	/// </summary>
	public override long GetDataSize()
	{
		return ((ArchiveObject)GetTargetItem()).GetLength();
	}

	private void Request_Progress(object sender, ProgressEventArgs e)
	{
		this.ReportProgress(e);
	}
}
