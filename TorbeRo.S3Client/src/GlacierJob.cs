/*
 * Holds the state shared by Glacier jobs and turns a job response into the right subclass. Create
 * reads an action string to choose InventoryRetrievalJob or ArchiveRetrievalJob. It then calls
 * LoadFields, which fills the dates, id, location and status from the response. Compare and
 * CompareByCreation order jobs by date. EnumerateJobs reads job output through the parent vault's
 * client and stamps each record with Parent, so Parent must be set before it runs.
 */
using DataReader = JsonObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

public abstract class GlacierJob
{
	#region Properties

	/// <summary>
	/// Gets the parent context.
	/// </summary>
	/// <value>The parent context.</value>
	public ArchiveRecordContext Parent { get; internal set; }

	/// <summary>
	/// Gets a value indicating whether this instance is pending.
	/// </summary>
	public bool IsPending { get; private set; }

	/// <summary>
	/// Gets the completion date.
	/// </summary>
	/// <value>The completion date.</value>
	public DateTime? CompletionDate { get; private set; }

	/// <summary>
	/// Gets the creation date.
	/// </summary>
	/// <value>The creation date.</value>
	public DateTime CreationDate { get; private set; }

	/// <summary>
	/// Gets the job id.
	/// </summary>
	/// <value>The job id.</value>
	public string JobId { get; private set; }

	/// <summary>
	/// Gets the location.
	/// </summary>
	/// <value>The location.</value>
	public string Location { get; private set; }

	/// <summary>
	/// Gets the description.
	/// </summary>
	/// <value>The description.</value>
	public string Description { get; private set; }

	/// <summary>
	/// Gets the reference.
	/// </summary>
	/// <value>The reference.</value>
	public string Reference { get; private set; }

	/// <summary>
	/// Gets the status.
	/// </summary>
	/// <value>The status.</value>
	public GlacierJobStatus Status { get; private set; }

	/// <summary>
	/// Gets the status message.
	/// </summary>
	/// <value>The status message.</value>
	public string StatusMessage { get; private set; }

	/// <summary>
	/// Gets the status code.
	/// </summary>
	/// <value>The status code.</value>
	public string StatusCode { get; private set; }

	public abstract GlacierJobTypes JobType { get; }

	#endregion

	#region Constructors + Initialization

	internal GlacierJob() { }

	#endregion

	#region Methods

	/// <summary>
	/// Maps the response's action string to a job type. Any string that matches neither table entry
	/// throws, with the action appended to the message.
	/// </summary>
	private static GlacierJobTypes GetJobType(string action)
	{
		if (action == StringTable.GetString575())
		{
			return GlacierJobTypes.ArchiveRetrieval;
		}

		if (action == StringTable.GetString576())
		{
			return GlacierJobTypes.InventoryRetrieval;
		}

		throw new Exception(StringTable.GetString577() + action);
	}

	/// <summary>
	/// Jobs without a completion date sort before dated ones, and two undated jobs compare equal.
	/// Dated jobs compare by date: x at 10:00 and y at 12:00 gives -1, and the reverse gives 1.
	/// </summary>
	public static int Compare(GlacierJob x, GlacierJob y)
	{
		if (!x.CompletionDate.HasValue)
		{
			return y.CompletionDate.HasValue ? -1 : 0;
		}

		if (!y.CompletionDate.HasValue)
		{
			return 1;
		}

		if (x.CompletionDate < y.CompletionDate)
		{
			return -1;
		}

		if (x.CompletionDate == y.CompletionDate)
		{
			return 0;
		}

		return 1;
	}

	/// <summary>
	/// Deferred: the client call runs only when enumeration starts. Each record receives this job's
	/// Parent before it is yielded, and the marker argument is a fixed table string.
	/// </summary>
	public IEnumerable<ArchiveRecord> EnumerateJobs(CancelToken cancel)
	{
		IEnumerable<ArchiveRecord> records = ((VaultItem)Parent).GetClient().ReadJobOutput(
			Parent.GetRootPath(), ((CloudNode)Parent).GetName(), Location,
			StringTable.GetString591(), cancel);

		foreach (ArchiveRecord record in records)
		{
			record.Parent = Parent;
			yield return record;
		}
	}

	/// <summary>
	/// Orders by CreationDate only, and equal dates give 0.
	/// </summary>
	public static int CompareByCreation(GlacierJob x, GlacierJob y)
	{
		if (x.CreationDate < y.CreationDate)
			return -1;

		if (x.CreationDate == y.CreationDate)
			return 0;

		return 1;
	}

	/// <summary>
	/// Only Description and Reference are guarded by Contains; the other keys are read directly.
	/// Dates are parsed with invariant culture and adjusted to UTC, and a malformed date makes
	/// DateTime.Parse throw.
	/// </summary>
	internal virtual void LoadFields(DataReader jobResponse)
	{
		IsPending = jobResponse.Get<bool>(StringTable.GetString578());
		string s = jobResponse.Get<string>(StringTable.GetString579());
		// A null or empty completion string leaves CompletionDate null. Compare sorts such a job
		// first, and ToString shows the creation date instead.
		if (!String.IsNullOrEmpty(s))
		{
			CompletionDate = DateTime.Parse(
				s, DateTimeFormatInfo.InvariantInfo,
				DateTimeStyles.AdjustToUniversal);
		}

		CreationDate = DateTime.Parse(
			jobResponse.Get<string>(StringTable.GetString580()),
			DateTimeFormatInfo.InvariantInfo,
			DateTimeStyles.AdjustToUniversal);

		JobId = jobResponse.Get<string>(StringTable.GetString581());
		Location = jobResponse.Get<string>(StringTable.GetString582());

		if (jobResponse.Contains(StringTable.GetString583()))
		{
			Description = jobResponse.Get<string>(StringTable.GetString583());
		}

		if (jobResponse.Contains(StringTable.GetString584()))
		{
			Reference = jobResponse.Get<string>(StringTable.GetString584());
		}

		Status = GlacierStatusParser.Parse(
			jobResponse.Get<string>(StringTable.GetString585()));

		StatusMessage = jobResponse.Get<string>(StringTable.GetString586());
		StatusCode = jobResponse.Get<string>(StringTable.GetString587());
	}

	internal static GlacierJob Create(DataReader jobResponse, bool fillUserInfo)
	{
		GlacierJob result;

		// GetJobType throws for an unknown action, so no job is built in that case.
		GlacierJobTypes jobType = GetJobType(jobResponse.Get<string>(StringTable.GetString172()));
		switch (jobType)
		{
			case GlacierJobTypes.InventoryRetrieval:
				// Fill runs LoadFields itself and also reads the inventory size and outcome. The
				// shared LoadFields call after the switch then runs again for this job.
				var irJob = new InventoryRetrievalJob();
				irJob.Fill(jobResponse, fillUserInfo);
				result = irJob;
				break;
			// Only an archive action reaches this branch, since GetJobType throws for anything
			// else. ArchiveRetrievalJob's LoadFields override reads its extra fields at the shared
			// call below.
			default:
				result = new ArchiveRetrievalJob();
				break;
		}

		result.LoadFields(jobResponse);
		return result;
	}

	/// <summary>
	/// Shows JobId, or a table string when JobId is empty. It then appends the completion date if
	/// known, or else the creation date, each with its own prefix and converted to local time.
	/// </summary>
	public override string ToString()
	{
		string s = JobId;

		if (String.IsNullOrEmpty(JobId))
		{
			s = StringTable.GetString588();
		}

		var result = new StringBuilder(s);

		if (CompletionDate.HasValue)
		{
			result.Append(StringTable.GetString589())
				.Append(CompletionDate.Value.ToLocalTime());
		}
		else
		{
			result.Append(StringTable.GetString590())
				.Append(CreationDate.ToLocalTime());
		}

		return result.ToString();
	}

	#endregion
}
