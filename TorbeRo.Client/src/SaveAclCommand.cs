using System;
using System.Threading;

using TorbeRo.Client.Command;
using TorbeRo.Client.Data;
using TorbeRo.Client.IO;
using TorbeRo.Client.Security;

/// <summary>
/// Set ACL command class.
/// </summary>
public class SaveAclCommand : CommandBase
{
	/// <summary>
	/// Gets the wait event.
	/// </summary>
	/// <returns></returns>
	public ManualResetEvent GetWaitEvent()
	{
		return waitEvent;
	}

	/// <summary>
	/// Sets the wait event.
	/// </summary>
	/// <param name="value">The value.</param>
	public void SetWaitEvent(ManualResetEvent value)
	{
		waitEvent = value;
	}

	/// <summary>
	/// Gets the completion event.
	/// </summary>
	/// <returns></returns>
	public ManualResetEvent GetCompletionEvent()
	{
		return completionEvent;
	}

	/// <summary>
	/// Sets the completion event.
	/// </summary>
	/// <param name="value">The value.</param>
	public void SetCompletionEvent(ManualResetEvent value)
	{
		completionEvent = value;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SaveAclCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	public SaveAclCommand(CloudNode source, StorageFolder destination)
		: base(source, destination)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SaveAclCommand"/> class.
	/// </summary>
	/// <param name="parameters">The parameters.</param>
	public SaveAclCommand(object parameters)
		: base(parameters)
	{
	}

	public override CommandType CommandKind()
	{
		return CommandType.SaveACL;
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		// Blocks before any work, even when the file system turns out not to support ACLs.
		WaitForSignal();

		if (!Settings.GetChildren().GetSettings().IsAclSupported)
		{
			Logger.Debug(
			  TorbeRo.Client.Properties.Resources.strFileSystemDoesntSupportAcl);

			// This early return signals the completion event first.
			SignalCompletion();
			return;
		}

		try
		{
			if (this.Tag is CloudNode)
			{
				CloudNode parent = (CloudNode)this.Tag;
				// Walks up to the nearest ancestor that has its own ACL. Reaching the top without
				// one leaves null.
				while (parent.Kind == ObjectType.VirtualFolder)
				{
					parent = parent.Parent;
					if (parent == null)
					{
						break;
					}
				}

				if (parent == null)
				{
					throw new Exception(TorbeRo.Client.Properties.Resources.AclcannotBeSetOnItemOutsideOfStorage);
				}

				// The source takes the ACL of that ancestor.
				CloudClientACL.Replace(Settings.Acl, parent.Acl);
			}
			else if (this.Tag is AclContext)
			{
				CloudClientACL.Replace(Settings.Acl, ((AclContext)this.Tag).GetAcl());
			}
			else if (this.Tag is CloudClientACL)
			{
				CloudClientACL.Replace(Settings.Acl, (CloudClientACL)this.Tag);
			}
			else if (this.Tag is AclEdit)
			{
				CloudClientACL.Replace(Settings.Acl, (AclEdit)this.Tag);
			}
			// Saved for every Tag type. An unmatched type saves the ACL unchanged.
			Settings.Acl.Save();
			// After its ACL is saved, a virtual folder becomes a real folder and is committed.
			if (Settings.Kind == ObjectType.VirtualFolder)
			{
				Settings.SetKind(ObjectType.Folder);
				((StorageFolder)Settings).Refresh();
			}
			SignalCompletion();
		}
		catch (System.Exception)
		{
			// Completion is signalled on failure too, so waiters are released. The item's ACL is
			// reloaded on its next read.
			SignalCompletion();
			Settings.ResetAcl();

			throw;
		}

	}

	/// <summary>
	/// Blocks the command thread until the wait event is signaled.
	/// </summary>
	private void WaitForSignal()
	{
		// A null wait event means no waiting.
		if (GetWaitEvent() != null)
			GetWaitEvent().WaitOne();
	}

	/// <summary>
	/// Signals the completion event.
	/// </summary>
	private void SignalCompletion()
	{
		if (GetCompletionEvent() != null)
			GetCompletionEvent().Set();
	}

	private ManualResetEvent waitEvent;

	private ManualResetEvent completionEvent;
}
