/*
 * Runs queued S3 storage operations through one shared worker instance. It handles some command
 * types itself, maps each command type to a concrete command object, and splits large jobs into
 * many queued sub-commands. Multi-object deletes are gathered into batches of up to 1000 keys, and
 * cache invalidations into InvalidationBatch parts sent whenever a part is full. Storage class and
 * encryption changes are fanned out per file. Folder children are listed under a wait command
 * whose done event is set in a finally block. Folder creation also queues an ACL task inherited
 * from the parent folder, depending on the global inheritance option.
 */
using HeadersState = AclContext;
using PermissionSet = PendingCounter;
using ItemWaiter = WaitCommand;
using PermissionEntry = UploadRule;
using PermissionSetTask = CreateFolderCommand;
using PermissionScope = PermissionScopes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Options;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.S3Client.Data;
using ObjectType = TorbeRo.Client.IO.ObjectType;

public class PermissionCopyWorker : CommandExecutor
{
	/// <summary>
	/// Raised before a delegable copy starts. If Cancel is true after the handlers run, the command
	/// is dropped without reaching the base worker.
	/// </summary>
	public CancelEventHandler CancelRequested;

	/// <summary>
	/// Declared as CommandExecutor but assigned only a PermissionCopyWorker here, so GetInstance
	/// can cast it back. Volatile lets the unlocked first check see a fully built instance.
	/// </summary>
	private static volatile CommandExecutor instance;

	private static object instanceLock = new object();

	/// <summary>
	/// Double-checked locking: the outer check avoids taking the lock once the instance exists, and
	/// the inner check stops two threads from each creating one. The public constructor still
	/// allows other, separate instances.
	/// </summary>
	public static PermissionCopyWorker GetInstance()
	{
		if (instance == null)
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					instance = new PermissionCopyWorker();
				}
			}
		}
		return (PermissionCopyWorker)instance;
	}

	public PermissionCopyWorker()
	{
	}

	/// <summary>
	/// True for s3(->s3|<->local) that should be processed as one portion
	/// </summary>
	public bool CanDelegateCopyMove(IQueueCommand command)
	{
		// A command is delegated only when all of these hold: location and target are CloudFolders
		// with S3Settings, CompareS3Credential between them returns false, the type is Copy or
		// SyncCopy, background copy is enabled, and the location's permission object is a Bucket
		// with search enabled. Each failed check returns false at once.
		if (command == null)
			return false;

		if (!(command.GetLocation() is CloudFolder) || !(command.GetTarget() is CloudFolder))
			return false;

		if (!(((CloudNode)command.GetLocation()).GetSettings() is S3Settings))
			return false;

		if (!(((CloudNode)command.GetTarget()).GetSettings() is S3Settings))
			return false;

		if (((S3Settings)((CloudNode)command.GetLocation()).GetSettings()).CompareS3Credential((S3Settings)((CloudNode)command.GetTarget()).GetSettings()))
			return false;

		if (command.GetCommandType() != CommandType.Copy && command.GetCommandType() != CommandType.SyncCopy)
			return false;

		if (!ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.IsBackgroundCopyEnabled())
			return false;

		CloudFolder destinationParent = ((CloudFolder)command.GetLocation()).GetPermission();
		if (destinationParent == null || destinationParent.GetObjectType() != ObjectType.Bucket)
			return false;

		return destinationParent.IsSearchEnabled();
	}


	protected override void OnDoWork(object sender, DoWorkEventArgs e)
	{
		var command = (IQueueCommand)e.Argument;

		if (CanDelegateCopyMove(command))
		{
			bool cancel = false;

			if (this.CancelRequested != null)
			{
				// Handlers start from Cancel=false.
				CancelEventArgs args = new CancelEventArgs(false);
				CancelRequested(this, args);
				cancel = args.Cancel;
			}

			if (cancel)
			{
				return;
			}

			((CloudFolder)command.GetTarget()).GetPermission().SetExternal(true);
		}
		base.OnDoWork(sender, e);
	}

	protected override ICloudObject CreateExternalBucketCommand(CloudNode item)
	{
		return new RemoveSharedCommand(item, null);
	}

	/// <summary>
	/// Five types are handled here; all others go to the base class. Despite the method names,
	/// SetStorageClass is routed to ApplyPermissions and ChangeServerSideEncryption to
	/// ApplyAclToItems.
	/// </summary>
	public override void ProcessCommand(IQueueCommand context)
	{
		CommandType commandType = context.GetCommandType();
		switch (commandType)
		{
			case CommandType.SetStorageClass:
				ApplyPermissions(context);
				break;
			case CommandType.Invalidate:
				ProcessPermissionBatches(context);
				break;
			case CommandType.AbortMultipartUpload:
				ObjectCommand objectCommand = new ObjectCommand((ObjectRequest)context.GetArgument());
				base.DispatchCommands(new List<ICloudObject>() { objectCommand }, context);
				break;
			case CommandType.UploadChunk:
				StartChunkedUpload(context);
				break;
			case CommandType.ChangeServerSideEncryption:
				ApplyAclToItems(context);
				break;
			default:
				{
					base.ProcessCommand(context);
					break;
				}
		}
	}

	protected override void ProcessDelete(IQueueCommand context)
	{
		// Batch deletion applies only when the first item is on S3 and the command is not
		// DeleteVersions. An empty item list also takes the base path.
		bool useMultiDelete = context.GetItems().Count > 0
			&& ((CloudNode)context.GetItems()[0]).GetSettings().CloudType == CloudType.S3
			&& context.GetCommandType() != CommandType.DeleteVersions;

		if (!useMultiDelete)
		{
			base.ProcessDelete(context);
			return;
		}

		// A single plain file, not a version, gets one DeleteCommand rather than a multi-delete
		// request.
		if (context.GetItems().Count == 1 && context.GetItems()[0] is S3FileItem && !((S3FileItem)context.GetItems()[0]).IsVersion())
		{
			CommandBase singleDelete = new DeleteCommand((S3FileItem)context.GetItems()[0], null, null);
			base.QueueCommand(singleDelete, context);
			return;
		}

		// Pending keys for the next request. bucket holds the bucket of the last item seen, and
		// the final flush sends to it.
		var batch = new List<MultiDeleteObject>(1000);
		int folderCount = 0;
		BucketItem bucket = null;

		foreach (CloudNode item in context.GetItems())
		{
			if (item is ObjectGroupItem)
			{
				bucket = (BucketItem)((S3FileItem)item).GetPermission();
				// Every version key is added, then the latest version's key. The flush after each
				// add sends only once 1000 keys are pending.
				foreach (S3FileItem version in ((ObjectGroupItem)item).GetVersions())
				{
					batch.Add(new MultiDeleteObject(version.GetKey(), null));
					FlushDeleteBatch(ref batch, bucket, context, false);
				}

				S3FileItem latest = ((ObjectGroupItem)item).GetLatestVersion();
				if (latest != null)
				{
					batch.Add(new MultiDeleteObject(latest.GetKey(), null));
					FlushDeleteBatch(ref batch, bucket, context, false);
				}
			}
			else if (item is S3FileItem)
			{
				bucket = (BucketItem)((S3FileItem)item).GetPermission();
				batch.Add(new MultiDeleteObject(item.GetKey(), ((S3FileItem)item).Path()));
				FlushDeleteBatch(ref batch, bucket, context, false);
			}
			else if (item is CloudFolder && !(item is BucketItem))
			{
				// While folderCount is a multiple of ten (the 10th, 20th and so on), force is
				// true. Each key listed for that folder is then sent in its own request.
				folderCount++;
				ManualResetEvent doneEvent = new ManualResetEvent(false);
				try
				{
					// The wait command is tied to doneEvent. The finally block sets the event even
					// when listing throws, so the wait always ends.
					ItemWaiter waiter = base.StartWaitCommand(item, doneEvent, context);
					bucket = (BucketItem)((CloudFolder)item).GetPermission();
					string marker = null;
					string prefix = item.GetKey();
					InternalListBucketResult page;
					// Lists pages of up to 1000 keys under the folder's prefix and passes each
					// page's Marker forward until IsTruncated is false. A new client is created
					// for every page.
					do
					{
						StorageClient client = S3ClientFactory.CreateClient((S3Storage)item.GetStorage());
						page = client.ListBucketPage(((CloudFolder)item).GetBucketName(), prefix, marker, 1000, null, waiter);
						foreach (ObjectEntry obj in page.Objects)
						{
							batch.Add(new MultiDeleteObject(obj.GetKey(), null));
							FlushDeleteBatch(ref batch, bucket, context, folderCount % 10 == 0);
						}
						marker = page.Marker;
					}
					while (page.IsTruncated);
				}
				finally
				{
					doneEvent.Set();
				}
			}
			else if (item is BucketItem)
			{
				// A Bucket-type item is removed through CreateExternalBucketCommand, which builds
				// a RemoveSharedCommand, instead of having its contents deleted.
				if (item.GetObjectType() == ObjectType.Bucket)
				{
					base.DispatchCommands(new List<ICloudObject>() { CreateExternalBucketCommand(item) }, context);
				}
				else if (item.GetObjectType() == ObjectType.Bucket)
				{
					ManualResetEvent doneEvent = new ManualResetEvent(false);
					try
					{
						ItemWaiter waiter = base.StartWaitCommand(item, doneEvent, context);
						PermissionSet permissionSet = new PermissionSet();
						StorageClient client = S3ClientFactory.CreateClient((S3Storage)item.GetStorage());
						string keyMarker = null;
						string versionIdMarker = null;
						InternalListVersionsResult page;
						do
						{
							page = client.ListVersionsPage(item.GetName(), null, keyMarker, versionIdMarker, 1000, null, waiter);
							foreach (ObjectVersion version in page.Objects)
							{
								batch.Add(new MultiDeleteObject(((ObjectEntry)version).GetKey(), version.VersionId, true));
							}
							keyMarker = page.NextKeyMarker;
							versionIdMarker = page.NextVersionIdMarker;
							if (page.Objects.Count > 0)
							{
								var request = new MultiDeleteRequest2();
								request.SetObjects(batch);
								request.SetOptions(permissionSet);
								permissionSet.NextBatch();
								CommandBase deleteVersions = new MultiDeleteCommand(item, request);
								base.QueueCommand(deleteVersions, context);
								batch = new List<MultiDeleteObject>();
							}
						}
						while (page.IsTruncated);

						bool preserve = true;
						var option = context.GetArgument() as PreserveVersionOption;
						if (option != null)
						{
							preserve = option.IsPreserved();
						}
						var bucketOption = new PreserveVersionOption(preserve);
						bucketOption.SetPermissionSet(permissionSet);
						CommandBase deleteBucket = new DeleteCommand(item, null, bucketOption);
						base.QueueCommand(deleteBucket, context);
					}
					finally
					{
						doneEvent.Set();
					}
				}
			}
			else
			{
				// Any other item type throws, and the message names the object type.
				throw new NotImplementedException(string.Format(StringTable.UnsupportedObjectType(), item.GetObjectType()));
			}
		}

		// The final forced flush sends whatever is still pending; an empty batch sends nothing.
		FlushDeleteBatch(ref batch, bucket, context, true);
	}

	/// <summary>
	/// Sends the pending keys as one MultiDeleteCommand when exactly 1000 are pending or force is
	/// set, then gives the caller a fresh list through ref. Because the test is ==1000, callers
	/// must flush after every add. Example: 999 pending with force false sends nothing, and the
	/// 1000th add sends all 1000.
	/// </summary>
	private void FlushDeleteBatch(ref List<MultiDeleteObject> batch, CloudNode bucket, IQueueCommand context, bool force)
	{
		if (batch.Count == 1000 || force)
		{
			if (batch.Count > 0)
			{
				var request = new MultiDeleteRequest2();
				request.SetObjects(batch);
				CommandBase command = new MultiDeleteCommand(bucket, request);
				base.QueueCommand(command, context);
				batch = new List<MultiDeleteObject>();
			}
		}
	}

	private void StartChunkedUpload(IQueueCommand context)
	{
		// Only the first item is used. It must be an ArchiveObject, and the argument must be
		// EncryptionOptions, or a cast throws.
		ChunkedUploadCommand command = new ChunkedUploadCommand((ArchiveObject)context.GetItems()[0], context.GetTarget(), (EncryptionOptions)context.GetArgument());

		base.DispatchCommands(new List<ICloudObject>() { command }, context);
	}

	#region Get Commands
	/// <summary>
	/// Maps each command type to its command class; unlisted types go to the base. Casts on
	/// parameters or argument throw InvalidCastException for the wrong type.
	/// </summary>
	public override ICloudObject BuildCommand(CloudNode item, StorageFolder parent, OperationParams parameters, CommandType commandType, object argument)
	{
		ICloudObject operation = null;
		switch (commandType)
		{
			case CommandType.PutPolicy:
				operation = new TextUploadCommand(item, (KeyHolder)parameters);
				break;
			case CommandType.DeletePolicy:
				operation = new NotifyCommand(item);
				break;
			case CommandType.GetPolicy:
				operation = new LoadBucketCommand(item);
				break;
			case CommandType.SetStorageClass:
				operation = new KeyedCommand(item, (StorageClassHolder)parameters);
				break;
			case CommandType.ChangeServerSideEncryption:
				operation = new AttachOriginAccessIdentityCommand(item, (EncryptionRequest)parameters);
				break;
			case CommandType.CreateDistribution2:
			case CommandType.SetPublicSettings:
				operation = new TypedCommand(item, null, commandType);
				break;
			case CommandType.CreateStreamingDistribution:
				operation = new SaveS3DistributionCommand(item, null, commandType);
				break;
			case CommandType.DeleteStreamingDistribution:
				operation = new LoadDistributionCommand(item, null);
				break;
			case CommandType.Invalidate:
				operation = new CacheInvalidateCommand((InvalidationBatch)parameters);
				break;
			case CommandType.CreateDistribution:
			case CommandType.EditDistribution:
				operation = new SaveCustomOriginDistributionCommand(item, null, commandType);
				break;
			case CommandType.DeleteDistribution:
				operation = new RefreshDistributionCommand(item, null);
				break;
			case CommandType.RemoveExternalBucket:
				operation = new RemoveSharedCommand(item, null);
				break;
			case CommandType.SaveACL:
				operation = new PermissionTask(item, null);
				operation.SetData(argument);
				break;
			case CommandType.ForceACL:
				operation = new PermissionTask(item, null);
				operation.SetData(argument);
				break;
			case CommandType.ChangeLogging:
				operation = new SetUserPrincipalCommand(item, argument);
				break;
			case CommandType.ChangePrivateContentDistribution:
				operation = new SaveDistributionCommand(item, argument);
				break;
			case CommandType.Copy:
				operation = new ResumableTransfer(item, parent, parameters);
				break;
			case CommandType.SyncCopy:
				operation = new SyncedTransfer(item, parent, parameters);
				break;
			case CommandType.Upload:
				operation = new AclPolicyCommand(item, parent, parameters);
				break;
			case CommandType.Restore:
				operation = new ConditionalCommand(item, parent, parameters);
				break;
			case CommandType.Move:
				operation = new WrapperCommand(item, parent, parameters);
				break;
			case CommandType.ContinueUpload:
				operation = new PrefetchCommand(item, parent, parameters);
				break;
			case CommandType.UploadChunk:
				operation = new ItemCommand(item, parent, (ChunkUploadPart)parameters);
				break;
			case CommandType.PutWebsite:
				operation = new DescriptorCommand(item, (WebsiteConfigRequest)argument);
				break;
			case CommandType.DeleteWebsite:
				operation = new ForwardCommand(item);
				break;
			case CommandType.SimpleDiffUpload:
				operation = new S3ChunkUploader(item, parent, (EncryptionOptions)argument);
				break;

			default:
				operation = base.BuildCommand(item, parent, parameters, commandType, argument);
				break;
		}

		// Runs on every path, so any data set inside a case, as for SaveACL and ForceACL, is set
		// again to argument.
		operation.SetData(argument);
		return operation;
	}
	#endregion

	protected override bool ShouldInvalidateCloudFront(StorageFolder folder)
	{
		if (folder != null && folder is CloudFolder)
		{
			// Only CloudFolders whose permission object is a root BucketItem ask for invalidation;
			// null or any other folder returns false.
			BucketItem rootObject = ((CloudFolder)folder).GetPermission() as BucketItem;

			if (rootObject != null && rootObject.IsRoot())
			{
				return true;
			}
		}

		return false;
	}

	protected override ICloudObject CreateInvalidationCommand(SyncSettings settings)
	{
		return new CacheInvalidateCommand(settings);
	}

	/// <summary>
	/// After checking the command and argument, queues one AttachOriginAccessIdentityCommand per S3
	/// file. A selected S3FileItem is queued directly; for a parent item, each S3FileItem child is
	/// queued, listed under a wait command. Items of other kinds are ignored.
	/// </summary>
	protected virtual void ApplyAclToItems(IQueueCommand command)
	{
		if (command == null)
		{
			throw new ArgumentNullException(StringTable.NullCommandParameter());
		}

		if (command.GetArgument() == null)
		{
			throw new ArgumentException(StringTable.WrongCommandArgument());
		}

		var arg = (EncryptionRequest)command.GetArgument();

		for (int i = 0; i < command.GetItems().Count; i++)
		{
			CloudNode item = command.GetItems()[i] as CloudNode;

			if (item is IParentItem)
			{
				ManualResetEvent doneEvent1 = new ManualResetEvent(false);
				try
				{
					var token = base.StartWaitCommand((CloudNode)command.GetItems()[i], doneEvent1, command);

					foreach (CloudNode item1 in ((IParentItem)command.GetItems()[i]).GetChildItems(token))
					{
						if (item1 is S3FileItem)
						{
							var updateCommand = new AttachOriginAccessIdentityCommand((S3FileItem)item1, arg);

							base.QueueCommand(updateCommand, command);
						}
					}
				}
				finally
				{
					doneEvent1.Set();
				}
			}
			else if (item is S3FileItem)
			{
				var updateCommand = new AttachOriginAccessIdentityCommand(item, arg);

				base.QueueCommand(updateCommand, command);
			}
		}
	}

	/// <summary>
	/// Same fan-out as ApplyAclToItems, using StorageClassHolder. Children already in the requested
	/// class are skipped, but a directly selected file is queued even if its class already matches.
	/// </summary>
	protected virtual void ApplyPermissions(IQueueCommand command)
	{
		if (command == null)
		{
			throw new ArgumentNullException(StringTable.NullCommandParameter());
		}

		if (command.GetArgument() == null)
		{
			throw new ArgumentException(StringTable.WrongCommandArgument());
		}

		var arg = (StorageClassHolder)command.GetArgument();

		for (int i = 0; i < command.GetItems().Count; i++)
		{
			CloudNode item = command.GetItems()[i] as CloudNode;

			if (item is IParentItem)
			{
				ManualResetEvent doneEvent1 = new ManualResetEvent(false);
				try
				{
					var token = base.StartWaitCommand((CloudNode)command.GetItems()[i], doneEvent1, command);

					foreach (CloudNode item1 in ((IParentItem)command.GetItems()[i]).GetChildItems(token))
					{
						var kitem1 = item1 as S3FileItem;

						if (kitem1 != null && kitem1.GetStorageClass() != arg.StorageClass)
						{
							var updateCommand = new KeyedCommand(kitem1, arg);

							base.QueueCommand(updateCommand, command);
						}
					}
				}
				finally
				{
					doneEvent1.Set();
				}
			}
			else if (item is S3FileItem)
			{
				var updateCommand = new KeyedCommand(item, arg);

				base.QueueCommand(updateCommand, command);
			}
		}
	}

	/// <summary>
	/// Keeps the rules that apply to the parent's bucket. All always applies; Roots and NonRoots
	/// depend on IsRoot; Selected and NotSelected depend on whether the bucket's full name is in
	/// the rule's list. Rules with any other scope are dropped. Every path returns a collection,
	/// empty when there are no rules, the parent is not a CloudFolder, or there is no bucket.
	/// Example: a Selected rule listing a is kept for a bucket whose full name is a.
	/// </summary>
	protected override UploadRuleCollection BuildFilterSet(UploadRuleCollection permissions, StorageFolder parent)
	{
		if (permissions == null || !(parent is CloudFolder))
		{
			return new UploadRuleCollection();
		}

		BucketItem bucket = (BucketItem)((CloudFolder)parent).GetPermission();

		if (bucket == null)
		{
			return new UploadRuleCollection();
		}

		UploadRuleCollection result = new UploadRuleCollection();

		foreach (PermissionEntry item in permissions.GetApplicable(((CloudNode)parent).GetSettings()))
		{
			switch (item.GetTarget().GetScope())
			{
				case PermissionScope.All:
					result.Add(item);
					break;
				case PermissionScope.Roots:
					{
						if (bucket.IsRoot())
						{
							result.Add(item);
						}
						break;
					}
				case PermissionScope.NonRoots:
					{
						if (!bucket.IsRoot())
						{
							result.Add(item);
						}
						break;
					}
				case PermissionScope.Selected:
					{
						if (item.GetTarget().GetBuckets().Contains(bucket.GetFullName()))
						{
							result.Add(item);
						}
						break;
					}
				case PermissionScope.NotSelected:
					{
						if (!item.GetTarget().GetBuckets().Contains(bucket.GetFullName()))
						{
							result.Add(item);
						}
						break;
					}
			}
		}
		return result;
	}

	protected override void ProcessCreateFolder(IQueueCommand command)
	{
		// Commands are dispatched in list order: first the folder-create command with the filtered
		// rules, then, when inheritance applies, the ACL task for the new folder.
		List<ICloudObject> cmdList = new List<ICloudObject>();
		UploadRuleCollection ruleMap = BuildFilterSet(command.GetPermissions(), command.GetLocation());
		var resetRULEScmd = new PermissionSetTask(command.GetLocation(), CreateEncryptedArgs(GetCipher()), (string)command.GetArgument());
		base.ApplyCommandSettings(ruleMap, resetRULEScmd);
		cmdList.Add(resetRULEScmd);
		var setInheritance = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.GetPermissionsInheritance();
		if (setInheritance != PermissionsInheritance.DoNotInherit)
		{
			bool setAcl = true;

			// OnlyForCloudFront sets the ACL only under a root bucket, as in CopyPermissionHelper.
			if (setInheritance == PermissionsInheritance.OnlyForCloudFront)
			{
				var bucket = ((IStorageItem)command.GetLocation()).GetPermission() as BucketItem;
				setAcl = bucket != null && bucket.IsRoot();
			}

			if (setAcl)
			{
				// The key joins the location key, the folder name from the argument and
				// StringTable.GetString4(). CanWriteTo refuses folders whose name equals that same
				// string.
				string folderKey = ((CloudNode)command.GetLocation()).GetKey() + (string)command.GetArgument() + StringTable.GetString4();
				var newItem = new CloudFolder((S3Storage)((CloudNode)command.GetLocation()).GetStorage(), ((CloudFolder)command.GetLocation()).GetBucketName(), folderKey);
				var setAclCmd = new PermissionTask(newItem, null);
				// Null here means no folder up the parent chain gave an ACL, and then no ACL task
				// is queued.
				var acl = CloneAce(command.GetLocation() as CloudFolder);
				if (acl != null)
				{
					setAclCmd.SetData(acl);
					cmdList.Add(setAclCmd);
				}
			}
		}
		base.DispatchCommands(cmdList, command);
	}

	/// <summary>
	/// Returns the rule update for the folder's parent, followed by an ACL task that applies the
	/// folder's own ACL. The ACL task carries the caller's mainDone and subTaskDone events.
	/// </summary>
	protected override List<ICloudObject> CreateVirtualFolderCommands(IQueueCommand command, CloudNode folder, ManualResetEvent mainDone, ManualResetEvent subTaskDone)
	{
		var cmdList = new List<ICloudObject>();
		var ruleMap = BuildFilterSet(command.GetPermissions(), (IParentItem)folder.GetParent());
		var updateRules = new PermissionSetTask((IParentItem)folder.GetParent(), CreateEncryptedArgs(GetCipher()), folder.GetFullName());
		base.ApplyCommandSettings(ruleMap, updateRules);
		cmdList.Add(updateRules);
		var updateAcl = new PermissionTask(folder, null);
		updateAcl.SetData(((CloudFolder)folder).GetFolderAcl());
		updateAcl.SetMainDoneEvent(mainDone);
		updateAcl.SetSubTaskDoneEvent(subTaskDone);
		cmdList.Add(updateAcl);
		return cmdList;
	}

	/// <summary>
	/// Splits an invalidation into InvalidationBatch parts. A part is dispatched whenever it
	/// becomes full, and once more for any non-empty remainder. Paths come from three places: S3
	/// files among the items (only when the location is not VirtualRoot), the request's own paths
	/// (only when there are no items), and children of parent items.
	/// </summary>
	protected void ProcessPermissionBatches(IQueueCommand argument)
	{
		var loc = (CloudFolder)argument.GetLocation();
		bool isBucket = loc.GetObjectType() == ObjectType.VirtualRoot;
		var iup = argument.GetArgument() as InvalidationBatch;

		InvalidationBatch part = null;

		if (iup == null)
		{
			// An argument that is not an InvalidationBatch stops processing before anything is
			// queued.
			throw new Exception(StringTable.UnexpectedCommandArguments());
		}

		if (!isBucket)
		{
			part = new InvalidationBatch(iup.BucketName, iup.Settings);
			foreach (var item in argument.GetItems())
			{
				if (item is S3FileItem)
				{
					part.AddPath((S3FileItem)item);
					if (part.IsFull)
					{
						EnqueueInvalidation(ref part, argument);
						part = new InvalidationBatch(iup.BucketName, iup.Settings);
					}
				}
			}
			if (!part.IsEmpty)
			{
				EnqueueInvalidation(ref part, argument);
				part = new InvalidationBatch(iup.BucketName, iup.Settings);
			}
		}

		if (argument.GetItems().Count == 0)
		{
			part = new InvalidationBatch(iup.BucketName, iup.Settings);
			foreach (var str in iup.Batch.paths)
			{
				part.AddPath(str);
				if (part.IsFull)
				{
					EnqueueInvalidation(ref part, argument);
					part = new InvalidationBatch(iup.BucketName, iup.Settings);
				}
			}
			if (!part.IsEmpty)
			{
				EnqueueInvalidation(ref part, argument);
				part = new InvalidationBatch(iup.BucketName, iup.Settings);
			}
		}

		foreach (CloudNode item in argument.GetItems())
		{
			var gb = item as IParentItem;
			if (gb != null)
			{
				// Under VirtualRoot, each parent item starts its own part, because the first block
				// was skipped and part would otherwise still be null. Otherwise the fresh part
				// left by the first block is reused.
				if (isBucket)
				{
					part = new InvalidationBatch(iup.BucketName, iup.Settings);
				}

				ManualResetEvent doneEvent1 = new ManualResetEvent(false);
				try
				{
					var token = base.StartWaitCommand(item, doneEvent1, argument);

					foreach (CloudNode sitem in gb.GetChildItems(token))
					{
						var kitem = sitem as S3FileItem;
						if (kitem != null)
						{
							part.AddPath(kitem);
							if (part.IsFull)
							{
								EnqueueInvalidation(ref part, argument);
								part = new InvalidationBatch(iup.BucketName, iup.Settings);
							}
						}
					}
				}
				finally
				{
					doneEvent1.Set();
				}

				if (!part.IsEmpty)
				{
					EnqueueInvalidation(ref part, argument);
					part = new InvalidationBatch(iup.BucketName, iup.Settings);
				}
			}
		}
	}


	/// <summary>
	/// Sends the part as one CacheInvalidateCommand; callers start a new part after each call.
	/// </summary>
	private void EnqueueInvalidation(ref InvalidationBatch part, IQueueCommand argument)
	{
		var commandList = new List<ICloudObject>();

		var command = new CacheInvalidateCommand(part);

		commandList.Add(command);
		base.DispatchCommands(commandList, argument);
	}

	/// <summary>
	/// Get client's ACL
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	private static CloudClientACL CloneAce(CloudFolder item)
	{
		if (item == null)
		{
			return null;
		}
		else
		{
			try
			{
				return FakeCloudClientACL.Clone(item.GetAcl());
			}
			catch
			{
				return CloneAce(item.GetParent() as CloudFolder);
			}
		}

	}


	protected override UserResponseHandler CreateResponse()
	{
		return new UserResponseHandler();
	}

	/// <summary>
	/// For S3 files, returns the ACL clone paired with the file's headers in one HeadersState; the
	/// ACL is null when the settings lack ACL support. Other items use the base result. Any
	/// exception is logged and gives null.
	/// </summary>
	protected override object CloneAcl(CloudNode item)
	{
		try
		{
			if (item is S3FileItem)
			{
				return new HeadersState((CloudClientACL)(item.GetSettings().IsAclSupported ? FakeCloudClientACL.Clone(item.GetAcl()) : null),
					((S3FileItem)item).Headers
					);
			}

			return base.CloneAcl(item);
		}
		catch (Exception ex)
		{
			LogFacade.Warn2(StringTable.FailToGetAcl(), ex);
		}
		return null;
	}

	protected override List<CloudNode> GetChildren(StorageFolder folder, CancelToken attributes)
	{
		var attrs = attributes as CommandBase;
		// DeleteVersions commands list children through the folder's ListChildren, passing the
		// command; everything else uses the base listing.
		if (attrs != null && attrs.GetCommandType() == CommandType.DeleteVersions
			&& folder is CloudFolder)
		{
			return ((CloudFolder)folder).ListChildren(attrs);
		}
		return base.GetChildren(folder, attributes);
	}

	protected override bool CanWriteTo(StorageFolder folder)
	{
		if (folder is CloudFolder && ((CloudNode)folder).GetName() == StringTable.GetString4())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each of the four Create*Args overrides attaches a new ObjectInfo to the base result, so
	/// every argument object built here carries object info.
	/// </summary>
	public override CopySettings CreateDefaultArgs()
	{
		var result = base.CreateDefaultArgs();
		result.SetObjectInfo(new ObjectInfo());
		return result;
	}

	public override CopySettings CreateNamedArgs(string name)
	{
		var result = base.CreateNamedArgs(name);
		result.SetObjectInfo(new ObjectInfo());
		return result;
	}

	public override CopySettings CreateArgs(string name, StorageFolder parent)
	{
		var result = base.CreateArgs(name, parent);
		result.SetObjectInfo(new ObjectInfo());
		return result;
	}

	public override StreamSourceInfo CreateStreamArgs(Stream stream)
	{
		var result = base.CreateStreamArgs(stream);
		result.SetObjectInfo(new ObjectInfo());
		return result;
	}
}
