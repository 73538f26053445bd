/*
 * Base for named log sources kept as files. The path is the config path, the name and a suffix
 * that each subclass supplies. The record methods return empty lists or do nothing unless a
 * subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Log;

public abstract class LogFileSource : LogSourceBase
{
	private readonly string name;

	protected abstract string FileSuffix { get; }

	protected LogFileSource(string name)
	{
		this.name = name;
		Path = ClientEnvironment.GetConfigPath() + name + FileSuffix;
	}

	protected LogFileSource(FileSystemInfo fileInfo)
	{
		Path = fileInfo.FullName;
		// Drops the suffix length from the end of the file name, so "errors.log" with a ".log"
		// suffix gives the name "errors".
		name = fileInfo.Name.Substring(0,fileInfo.Name.Length - FileSuffix.Length); 

	}

	public string Name
	{
		get { return name; }
	}

	public virtual List<BaseLogRecord> GetRecords(string searchFilter)
	{
		return new List<BaseLogRecord>();
	}

	public virtual List<LogSegment> GetRecordsBetween(DateTime from, DateTime to)
	{
		return new List<LogSegment>();
	}

	public virtual void SaveRecords(string error, List<BaseLogRecord> toList)
	{
		
	}
}
