/*
 * Checks for a non-null storage class holder and an IStorageItem target, stores the holder as
 * parameters, and gives an S3FileItem target any source customer key. On run, only S3FileItem
 * targets change class; any other IStorageItem target is left as it is.
 */
using System;
using TorbeRo.Client.Command;
using App.Strings;

/// <summary>
/// Changes the storage class of an object.
/// </summary>
public class KeyedCommand : S3CommandBase
{
	public KeyedCommand(CloudNode item, StorageClassHolder storageClass)
		: base(item, null)
	{
		if (storageClass == null)
		{
			throw new ArgumentNullException(StringTable.GetString424());
		}
		if (!(item is IStorageItem))
		{
			throw new ArgumentException(StringTable.GetString425());
		}
		commandParams = storageClass;
		ObjectInfoBase info = storageClass.GetInfo() as ObjectInfoBase;
		if (info != null && item is S3FileItem)
		{
			((S3FileItem)item).SetEncryptionKey(info.source);
		}
	}

	protected override void Execute()
	{
		S3FileItem file = GetTargetItem() as S3FileItem;
		if (file != null)
		{
			file.ChangeStorageClass(((StorageClassHolder)commandParams).StorageClass, this);
		}
	}

	public override CommandType GetCommandType()
	{
		return CommandType.SetStorageClass;
	}
}
