using System;
using System.Threading;

using TorbeRo.Client.Command;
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
	public new ManualResetEvent GetEncryptionSettings()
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
	public new ManualResetEvent GetUseCompression()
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
	public SaveAclCommand(FileSystemItem source, DestinationItem destination)
		: base(source, destination)
	{
		CommandType = CommandType.SaveACL;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SaveAclCommand"/> class.
	/// </summary>
	/// <param name="parameters">The parameters.</param>
	public SaveAclCommand(object parameters)
		: base(parameters)
	{
		CommandType = CommandType.SaveACL;
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		// Blocks before any work, even when the file system turns out not to support ACLs.
		WaitForSignal();

		if (!Source.GetFileSystem().IsAclSupported)
		{
			ClientLog.Debug(
			  TorbeRo.Client.Properties.Resources.strFileSystemDoesntSupportAcl);

			// This early return does not signal the completion event.
			return;
		}

		try
		{
			if (this.Parameters is FileSystemItem)
			{
				FileSystemItem parent = (FileSystemItem)this.Parameters;
				// Walks up to the nearest ancestor that has its own ACL. Reaching the top without
				// one leaves null.
				while (!parent.HasOwnAcl())
				{
					parent = parent.GetParent();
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
				CloudClientACL.Replace(Source.GetAcl(), parent.GetAcl());
			}
			else if (this.Parameters is HeaderContainer)
			{
				CloudClientACL.Replace(Source.GetAcl(), ((HeaderContainer)this.Parameters).GetAcl());
			}
			else if (this.Parameters is CloudClientACL)
			{
				CloudClientACL.Replace(Source.GetAcl(), (CloudClientACL)this.Parameters);
			}
			else if (this.Parameters is AclDescriptor)
			{
				CloudClientACL.Replace(Source.GetAcl(), (AclDescriptor)this.Parameters);
			}
			// Saved for every Parameters type. An unmatched type saves the ACL unchanged.
			Source.GetAcl().Save();
			// After its ACL is saved, a virtual folder becomes a real folder and is committed.
			if (Source.GetObjectType() == ObjectType.VirtualFolder)
			{
				Source.SetObjectType(ObjectType.Folder);
				((DestinationItem)Source).Commit();
			}
			SignalCompletion();
		}
		catch (System.Exception)
		{
			// Completion is signalled on failure too, so waiters are released. Refresh reloads the
			// item's state before the rethrow.
			SignalCompletion();
			Source.Refresh();

			throw;
		}

	}

	/// <summary>
	/// Blocks the command thread until the wait event is signaled.
	/// </summary>
	private void WaitForSignal()
	{
		// A null wait event means no waiting.
		if (GetEncryptionSettings() != null)
			GetEncryptionSettings().WaitOne();
	}

	/// <summary>
	/// Signals the completion event.
	/// </summary>
	private void SignalCompletion()
	{
		if (GetUseCompression() != null)
			GetUseCompression().Set();
	}

	private ManualResetEvent waitEvent;

	private ManualResetEvent completionEvent;
}
