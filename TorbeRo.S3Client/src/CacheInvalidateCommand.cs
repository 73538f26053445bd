/*
 * Sends CloudFront invalidations in two ways, and both can happen in one run. An InvalidationBatch
 * given as parameters is sent as it is. SyncSettings as the argument causes a wait on its optional
 * locker first. Then the resulting files of the error-free copy tasks are grouped into batches for
 * each distribution of their bucket, and every non-empty batch is sent through its own signer.
 */
using System.Collections.Generic;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

/// <summary>
/// Invalidates CloudFront cached objects.
/// </summary>
public class CacheInvalidateCommand : S3CommandBase
{
	public CacheInvalidateCommand(object state)
		: base(state)
	{
		OperationParams parameters = state as OperationParams;
		SetParams(parameters);
	}

	protected override void Execute()
	{
		InvalidationBatch batch = GetParams() as InvalidationBatch;
		CloudFrontApi api;
		if (batch != null)
		{
			api = S3ClientFactory.CreateSigner((Settings)batch.Settings);
			api.CreateInvalidation(batch.BucketName, batch.Batch);
		}
		SyncSettings syncSettings = GetArgument() as SyncSettings;
		if (syncSettings != null)
		{
			if (syncSettings.Locker != null)
			{
				syncSettings.Locker.Wait();
			}
			if (syncSettings.ObjectsToInvalidate == null || syncSettings.ObjectsToInvalidate.Count == 0)
			{
				return;
			}
			Dictionary<string, List<InvalidationBatch>> batches = new Dictionary<string, List<InvalidationBatch>>();
			foreach (ICloudObject task in syncSettings.ObjectsToInvalidate)
			{
				// A task is skipped when it failed, when its folder is not a CloudFolder, or when
				// its bucket is not a BucketItem with distributions.
				if (task.GetError() != null)
				{
					continue;
				}
				CopySettings result = (CopySettings)task.GetParams();
				CloudFolder folder = result.GetFolder() as CloudFolder;
				if (folder == null)
				{
					continue;
				}
				BucketItem bucket = folder.GetPermission() as BucketItem;
				if (bucket == null || !bucket.HasDistributions())
				{
					continue;
				}
				// The file is looked up by name in the task's parent. It is cast to S3FileItem
				// when its path is added to a batch.
				ArchiveObject obj = task.GetParentItem().GetChild(task.GetTargetItem().GetName());
				foreach (KeyValuePair<string, RuleResult> distribution in bucket.GetDistributions())
				{
					string distributionId = distribution.Value.GetId();
					if (!batches.ContainsKey(distributionId))
					{
						List<InvalidationBatch> newList = new List<InvalidationBatch>();
						newList.Add(new InvalidationBatch(distributionId, ((CloudNode)bucket).GetSettings()));
						batches.Add(distributionId, newList);
					}
					List<InvalidationBatch> list = batches[distributionId];
					// Example: a bucket with two distributions adds the file's path to the last
					// batch of each of the two lists. A full last batch gets a fresh one appended
					// first.
					if (list[list.Count - 1].IsFull)
					{
						list.Add(new InvalidationBatch(distributionId, ((CloudNode)bucket).GetSettings()));
					}
					list[list.Count - 1].AddPath((S3FileItem)obj);
				}
			}
			foreach (KeyValuePair<string, List<InvalidationBatch>> pair in batches)
			{
				foreach (InvalidationBatch item in pair.Value)
				{
					if (!item.IsEmpty)
					{
						api = S3ClientFactory.CreateSigner((Settings)item.Settings);
						api.CreateInvalidation(item.BucketName, item.Batch);
					}
				}
			}
		}
	}

	public override CommandType GetCommandType()
	{
		return CommandType.Invalidate;
	}
}
