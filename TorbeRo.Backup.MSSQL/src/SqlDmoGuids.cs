/*
 * Holds COM ids both as string constants and as Guids. The readonly Guids are parsed from Messages
 * texts when the type initializes, so a text that is not a valid Guid makes the first access to
 * them throw.
 */
using System;
using App.Text;

public static class SqlDmoGuids
{
	public const string SqlServerClassId = "40700424-0080-11d2-851f-00c04fc21759";
	public const string SqlServerInterfaceId = "40700425-0080-11d2-851f-00c04fc21759";
	public const string BackupClassId = "d0e6eb07-7a62-11d2-8573-00c04fc21759";
	/// <summary>
	/// Same text as SqlServerInterfaceId.
	/// </summary>
	public const string SqlServerInterfaceIdAlias = "40700425-0080-11d2-851f-00c04fc21759";
	public static readonly Guid SqlServerClassGuid = new Guid(Messages.GetText69());
	/// <summary>
	/// Holds the same Guid value as SqlServerClassGuid.
	/// </summary>
	public static readonly Guid SqlServerClassGuidAlias = SqlServerClassGuid;
	public static readonly Guid InterfaceGuid = new Guid(Messages.GetText70());
	public static readonly Guid InterfaceGuidAlias = new Guid(Messages.GetText71());
}
