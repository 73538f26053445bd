/*
 * Models an archive-retrieval job. GlacierJob.Create builds it and then calls LoadFields, which
 * fills the common job fields through the base class. LoadFields then reads an archive id, a size
 * and an optional range string from the same response. IsPartial compares the parsed range with
 * that size.
 */
using DataReader = JsonObject;
using ByteRange = ChunkRange;
using System;

using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

/// <summary>
/// Glacier Archive Retrieval job.
/// </summary>
public class ArchiveRetrievalJob : GlacierJob
{
	#region glacier_archive_retrieval_job_constr_and_props
	public string ArchiveId { get; private set; }

	public long SizeInBytes { get; private set; }

	public ByteRange Range { get; private set; }

	public bool IsPartial
	{
		get
		{
			if (Range == null)
			{
				return false;
			}

			// For a 100-byte archive, a range with A() of 0 and a() of 99 gives false, and any
			// other pair gives true. A null Range also gives false.
			return Range.A() != 0L || Range.a() != SizeInBytes - 1L;
		}
	}
	#endregion glacier_archive_retrieval_job_constr_and_props

	public override GlacierJobTypes JobType
	{
		get
		{
			return GlacierJobTypes.ArchiveRetrieval;
		}
	}

	#region glacier_archive_retrieval_job_base
	internal ArchiveRetrievalJob()
		:base()
	{}
	#endregion glacier_archive_retrieval_job_base

	#region glacier_archive_retrieval_job_methods
	internal override void LoadFields(DataReader jobResponse)
	{
		// Base fields load first. The three keys below are optional, and when absent they leave
		// ArchiveId null, SizeInBytes 0 and Range null.
		base.LoadFields(jobResponse);

		if (jobResponse.Contains(StringTable.GetString592()))
		{
			ArchiveId = jobResponse.Get<string>(
				StringTable.GetString592());
		}

		if (jobResponse.Contains(
			StringTable.GetString593()))
		{
			SizeInBytes = jobResponse.Get<long>(
				StringTable.GetString593());
		}

		if (jobResponse.Contains(
			StringTable.GetString594()))
		{
			string range = jobResponse.Get<string>(
				StringTable.GetString594());

			// An empty range string, or one equal to this table string, leaves Range null, so
			// IsPartial reports false.
			if (!string.IsNullOrEmpty(range) && range != StringTable.GetString595())
			{
				Range = ByteRange.Parse(range);
			}
		}
	}

	#endregion glacier_archive_retrieval_job_methods
}
