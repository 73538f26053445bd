/*
 * Transfer command that is also its own key holder. ObjectInfo parameters seed the label with the
 * ETag and the digest with the content, and each Completed event replaces the label with the
 * event's ETag. Execute ends at once for read-only folder targets. Otherwise a plain transfer runs
 * the base step between building a permission task with kept headers and running that task. A
 * group member is instead added to its object group, taken from the options or found by name in
 * the parent, and falls back to the plain base run when no group is found.
 */
using ProgressEventArgs3 = MessageEventArgs;
using System;

public class ResumableTransfer : TransferCommandBase, MetadataProvider, MetadataTarget, IEncryptionKey
{
	private EventHandler<ProgressEventArgs3> m_Completed;
	private string m_Label;
	private byte[] m_Digest;
	private byte[] m_Salt;

	public ResumableTransfer(CloudNode item, StorageFolder parent, OperationParams parameters)
		: base(item, parent, parameters)
	{
		if (parameters != null)
		{
			// The info is cast to ObjectInfo, so a non-null info of any other type throws
			// InvalidCastException; a null info leaves the label and digest unset.
			ObjectInfo info = (ObjectInfo)parameters.GetInfo();
			if (info != null)
			{
				SetLabel(info.GetETag());
				SetDigest(info.GetContent());
				if (item is S3FileItem)
				{
					((S3FileItem)item).SetEncryptionKey(info.source);
				}
			}
		}
		// Registered before any outside listener, so the label is already updated when later
		// handlers run.
		AddCompleted(new EventHandler<ProgressEventArgs3>(OnCompleted));
	}

	private void OnCompleted(object sender, ProgressEventArgs3 e)
	{
		SetLabel(e.GetETag());
	}

	protected override void Execute()
	{
		if (targetItem is IParentItem && ((IParentItem)targetItem).IsReadOnly())
		{
			return;
		}
		if (!GetTransferOptions().IsGroupMember())
		{
			ICloudObject permissionTask = CopyPermissionHelper.BuildPermissionTask(this);
			CopyPermissionHelper.ApplyKeepHeaders(this);
			base.Execute();
			if (permissionTask != null)
			{
				permissionTask.Run();
			}
		}
		else
		{
			ObjectGroupItem group = null;
			if (GetTransferOptions().GetGroupItem() == null)
			{
				// A file that is found but is not an ObjectGroupItem counts as no group.
				S3FileItem file = ((CloudFolder)GetParentItem()).FindFile(GetTargetItem().GetName(), true);
				group = file as ObjectGroupItem;
			}
			else
			{
				group = GetTransferOptions().GetGroupItem() as ObjectGroupItem;
			}
			if (group == null)
			{
				base.Execute();
				return;
			}
			group.AddObject((ArchiveObject)GetTargetItem(), this);
		}
	}

	/// <summary>
	/// Returns itself without calling the base Prepare; its only effect is to flag group-member
	/// targets in the transfer options.
	/// </summary>
	public override ICloudObject Prepare()
	{
		if (GetTargetItem() is GroupMemberItem)
		{
			GetTransferOptions().SetGroupMember(true);
		}
		return this;
	}

	public string GetLabel()
	{
		return m_Label;
	}

	public void SetLabel(string label)
	{
		m_Label = label;
	}

	public byte[] GetDigest()
	{
		return m_Digest;
	}

	public void SetDigest(byte[] digest)
	{
		m_Digest = digest;
	}

	public byte[] GetSalt()
	{
		return m_Salt;
	}

	public void SetSalt(byte[] salt)
	{
		m_Salt = salt;
	}

	public void AddCompleted(EventHandler<ProgressEventArgs3> handler)
	{
		m_Completed += handler;
	}

	public void RemoveCompleted(EventHandler<ProgressEventArgs3> handler)
	{
		m_Completed -= handler;
	}

	public void RaiseCompleted(ProgressEventArgs3 args)
	{
		if (m_Completed != null)
		{
			m_Completed(this, args);
		}
	}

	// 005's copy hands what the target file reports (the multipart upload's id) to its command as an
	// IEncryptionKey: the label, digest and salt under that interface's names, Apply raising Completed.
	string IEncryptionKey.Password { get { return GetLabel(); } }
	void IEncryptionKey.SetPassword(string password) { SetLabel(password); }
	byte[] IKeyMaterial.Key { get { return GetDigest(); } }
	void IKeyMaterial.SetKey(byte[] key) { SetDigest(key); }
	byte[] IKeyMaterial.Iv { get { return GetSalt(); } }
	void IKeyMaterial.SetIv(byte[] iv) { SetSalt(iv); }
	void IEncryptionKey.AddKeyChangedListener(EventHandler<MessageEventArgs> handler) { AddCompleted(handler); }
	void IEncryptionKey.RemoveKeyChangedListener(EventHandler<MessageEventArgs> handler) { RemoveCompleted(handler); }
	void IEncryptionKey.Apply(MessageEventArgs args) { RaiseCompleted(args); }
}
