/*
 * Sync command that is also its own key holder. ObjectInfo parameters seed the label and digest,
 * and each Completed event replaces the label with the event's ETag. Execute sends folder targets
 * with at least one child to ProcessFolder. Any other target runs the base sync between building a
 * permission task, with kept headers applied, and running that task.
 */
using ProgressEventArgs3 = MessageEventArgs;
using System;

public class SyncedTransfer : SyncCommandBase, MetadataProvider, MetadataTarget, IEncryptionKey
{
	private EventHandler<ProgressEventArgs3> m_Completed;
	private string m_Label;
	private byte[] m_Digest;
	private byte[] m_Salt;

	public SyncedTransfer(CloudNode item, StorageFolder parent, OperationParams parameters)
		: base(item, parent, parameters)
	{
		if (parameters != null)
		{
			// A non-null info that is not an ObjectInfo throws InvalidCastException here; a null
			// info leaves the label and digest unset.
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
		AddCompleted(new EventHandler<ProgressEventArgs3>(OnCompleted));
	}

	private void OnCompleted(object sender, ProgressEventArgs3 e)
	{
		SetLabel(e.GetETag());
	}

	protected override void Execute()
	{
		// Children are listed through this command. An empty folder falls through to the
		// single-object path.
		if (targetItem is IParentItem && ((IParentItem)targetItem).GetChildItems(this).Length > 0)
		{
			ProcessFolder();
			return;
		}
		ICloudObject permissionTask = CopyPermissionHelper.BuildPermissionTask(this);
		CopyPermissionHelper.ApplyKeepHeaders(this);
		base.Execute();
		if (permissionTask != null)
		{
			permissionTask.Run();
		}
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
		// Handlers run in the order they were added, so the constructor's label update comes
		// before any later listener.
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
