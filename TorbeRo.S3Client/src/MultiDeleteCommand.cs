/*
 * Deletes a bucket's listed objects in one call, after checking for a bucket target and a
 * non-empty list. If any entry names a version and the bucket's versioning has MFA enabled, a
 * token is first obtained through ResolveOverwrite. The request's options are released whether the
 * delete succeeds or throws. A retry through Prepare sends only the keys reported as failed.
 */
using MfaTokenResult = MfaPrompt;
using System;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Data;
using App.Strings;

/// <summary>
/// Deletes several objects of a bucket with one request.
/// </summary>
public class MultiDeleteCommand : S3CommandBase
{
	public MultiDeleteCommand(CloudNode item, MultiDeleteRequest2 request)
		: base(item, null)
	{
		if (item == null)
		{
			throw new ArgumentNullException(StringTable.GetString95());
		}
		if (!(item is BucketItem))
		{
			throw new ArgumentException(StringTable.GetString427());
		}
		if (request == null)
		{
			throw new ArgumentNullException(StringTable.GetString424());
		}
		if (request.GetObjects() == null || request.GetObjects().Count < 1)
		{
			throw new ArgumentException(StringTable.GetString428(), StringTable.GetString424());
		}
		SetRequest(request);
	}

	public MultiDeleteRequest2 GetRequest()
	{
		return (MultiDeleteRequest2)GetParams();
	}

	private void SetRequest(MultiDeleteRequest2 request)
	{
		SetParams(request);
	}

	protected override void Execute()
	{
		try
		{
			string mfaSerial = ((S3Settings)GetTargetItem().GetSettings()).MFASerialNumber;
			string mfaToken = null;
			bool hasVersions = false;
			// The scan stops at the first entry with a version id; a list without one skips the
			// versioning lookup entirely.
			foreach (MultiDeleteObject obj in GetRequest().GetObjects())
			{
				if (!string.IsNullOrEmpty(obj.VersionId))
				{
					hasVersions = true;
					break;
				}
			}
			BucketItem bucket = (BucketItem)GetTargetItem();
			if (hasVersions)
			{
				try
				{
					BucketVersioningInfo versioning = bucket.GetVersioning();
					// A failure while reading versioning or prompting is only logged, and the
					// delete still runs with a null token.
					if (versioning.MfaEnabled)
					{
						MfaTokenResult tokenResult = new MfaTokenResult();
						CloudNode.ResolveOverwrite(this, tokenResult);
						mfaToken = tokenResult.GetToken();
					}
				}
				catch (Exception exc)
				{
					LogFacade.Warn2(StringTable.GetString429(), exc);
				}
			}
			bucket.DeleteObjects(GetRequest().GetObjects(), mfaSerial, mfaToken, this);
		}
		finally
		{
			if (GetRequest().GetOptions() != null)
			{
				GetRequest().GetOptions().Release();
			}
		}
	}

	public override ICloudObject Prepare()
	{
		// Example: if 3 of 10 deletes failed, the list is cleared and refilled with those 3 keys
		// and version ids, and this same command is returned for the retry.
		if (GetError() is DeleteObjectsException)
		{
			GetRequest().GetObjects().Clear();
			foreach (DeletedObjectError error in ((DeleteObjectsException)GetError()).Errors)
			{
				GetRequest().GetObjects().Add(new MultiDeleteObject(error.Key, error.VersionId));
			}
			return this;
		}
		return base.Prepare();
	}

	public override string GetDescription()
	{
		return string.Format(StringTable.GetString430(), GetRequest().GetObjects().Count, GetTargetItem().GetName());
	}

	public override long GetDataSize()
	{
		return 0L;
	}

	public override CommandType GetCommandType()
	{
		return CommandType.BatchDelete;
	}

	public override bool IsTransactional()
	{
		return false;
	}
}
