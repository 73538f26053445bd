/*
 * Holds shared value types: an UploadStats struct of counts and sizes, result, log and sort enums,
 * access flags, and the string keys used for object metadata.
 */
using System;

public struct UploadStats {
	public bool IsFolder;
	public bool IsHidden;
	public long FileCount;
	public long FolderCount;
	public long TotalSize;
}

public enum ResultKind {
	Unknown = 0,
	Success = 1,
	Warning = 2,
	Info = 3,
	Error = 4
}

/// <summary>
/// Each flag is a distinct bit, so permissions combine: Read|Write is 3 and Read|Write|Delete is 7.
/// </summary>
[Flags]
public enum AccessFlags {
	Read = 1,
	Write = 2,
	Delete = 4
}

public static class ObjectMetadataKeys {
	public const string OwnerNameKey = "OwnerName";
	public const string OwnerIdKey = "OwnerID";
	public const string BucketNameKey = "BucketName";
	public const string WebUrlKey = "WebUrl";
	public const string TotalFoldersKey = "TotalFolders";
	public const string TotalFilesKey = "TotalFiles";
	public const string LocationKey = "Location";
	public const string LoggingKey = "Logging";
	public const string TotalSizeKey = "TotalSize";
	/// <summary>
	/// Unlike the other keys, this one is hyphenated, in the form of the HTTP Last-Modified header.
	/// </summary>
	public const string LastModifiedKey = "Last-Modified";
}

/// <summary>
/// Values rise from None 0 to Debug 4, so levels compare numerically.
/// </summary>
public enum LogLevel {
	None = 0,
	Error = 1,
	Warning = 2,
	Info = 3,
	Debug = 4
}

public enum SortOrder {
	None = 0,
	NameAscending = 1,
	NameDescending = 2,
	SizeAscending = 3,
	SizeDescending = 4
}
