/*
 * Models an inventory-retrieval job. GlacierJob.Create builds it through Fill, which loads the
 * common fields, the inventory size and an optional outcome. The outcome's code may hold a table
 * value that Code's getter throws on. RefreshOutcome swaps that value out by describing the job
 * again through the parent vault's client, and IsCompleted runs the refresh before checking the
 * code. EnumerateItems reads job output from the outcome's message, or from a fixed marker when
 * there is no outcome.
 */
using DataReader = JsonObject;
using System;
using System.Collections.Generic;

using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

/// <summary>
/// Glacier Inventory Retrieval job.
/// </summary>
public class InventoryRetrievalJob : GlacierJob
{
	#region glacier_inventory_retrieval_job_constr_and_props
	public long InventorySizeInBytes { get; private set; }

	/// <summary>
	/// Outcome attached to the job.
	/// </summary>
	public JobOutcome Outcome { get; private set; }
	#endregion glacier_inventory_retrieval_job_constr_and_props

	public override GlacierJobTypes JobType
	{
		get
		{
			return GlacierJobTypes.InventoryRetrieval;
		}
	}

	/// <summary>
	/// Gets the later of the job completion date and the last inventory date of the parent.
	/// </summary>
	public new DateTime CompletionDate
	{
		get
		{
			// Returns the later of the two dates and prefers the inventory date on a tie. For
			// example, a base date of day 5 with an inventory date of day 3 returns day 5. It
			// throws when neither date is known. Code holding the job as a GlacierJob still sees
			// the nullable base value, because this property hides it rather than overriding it.
			DateTime? inventoryDate = Parent.GetLastInventoryDate();

			if (!base.CompletionDate.HasValue && !inventoryDate.HasValue)
			{
				throw new Exception(StringTable.GetString596());
			}

			if (!base.CompletionDate.HasValue)
			{
				return Parent.GetLastInventoryDate().Value;
			}

			if (!Parent.GetLastInventoryDate().HasValue)
			{
				return base.CompletionDate.Value;
			}

			if (!(base.CompletionDate.Value > Parent.GetLastInventoryDate().Value))
			{
				return Parent.GetLastInventoryDate().Value;
			}

			return base.CompletionDate.Value;
		}
	}

	#region glacier_inventory_retrieval_job_base
	internal InventoryRetrievalJob()
		: base()
	{}
	#endregion glacier_inventory_retrieval_job_base

	#region glacier_inventory_retrieval_job_methods
	public bool IsAvailable(CancelToken cancel)
	{
		// Short-circuits: IsCompleted, and any client call it makes, runs only when
		// IsInventoryFormat is true.
		return IsInventoryFormat(cancel) && IsCompleted(cancel);
	}

	public bool IsInventoryFormat(CancelToken cancel)
	{
		// Compares JobId with a fixed table string and does not use the cancel token.
		return JobId == StringTable.GetString597();
	}

	public bool IsCompleted(CancelToken cancel)
	{
		RefreshOutcome(cancel);

		// No outcome counts as completed; otherwise completion means a null code. RefreshOutcome
		// has already run, so the value that Code's getter throws on has been replaced before this
		// read.
		if (Outcome == null)
		{
			return true;
		}

		return Outcome.Code == null;
	}

	public IEnumerable<ArchiveRecord> EnumerateItems(CancelToken cancel)
	{
		string marker;
		// Without an outcome, this passes the same fixed table string that
		// GlacierJob.EnumerateJobs uses. Otherwise it passes the outcome's Message, which may be
		// null.
		if (Outcome == null)
		{
			marker = StringTable.GetString591();
		}
		else
		{
			marker = Outcome.Message;
		}

		IEnumerable<ArchiveRecord> records = ((VaultItem)Parent).GetClient().ReadJobOutput(
			Parent.GetRootPath(), ((CloudNode)Parent).GetName(), Location, marker, cancel);

		foreach (ArchiveRecord record in records)
		{
			record.Parent = Parent;
			yield return record;
		}
	}

	internal void RefreshOutcome(CancelToken cancel)
	{
		// Acts only when the raw code equals the value that Code's getter throws on. RawCode
		// allows that test without the throw. The described job is cast to InventoryRetrievalJob,
		// so the client must return that subclass.
		if (Outcome != null && Outcome.RawCode() == StringTable.GetString598())
		{
			var job = (InventoryRetrievalJob)((VaultItem)Parent).GetClient().DescribeJob(
				Parent.GetRootPath(), ((CloudNode)Parent).GetName(), Location, cancel);

			// A described job without an outcome clears the code, and IsCompleted then reads that
			// as completed.
			if (job.Outcome == null)
			{
				Outcome.Code = null;
				return;
			}

			Outcome.Code = job.Outcome.Code;
		}
	}

	internal void Fill(DataReader jobResponse, bool fillUserInfo)
	{
		LoadFields(jobResponse);

		InventorySizeInBytes = jobResponse.Get<long>(
			StringTable.GetString599());

		// A missing key, or a present but null outcome object, leaves Outcome null.
		if (jobResponse.Contains(
			StringTable.GetString600()))
		{
			var outcome = jobResponse.Get<DataReader>(
				StringTable.GetString600());

			if (outcome != null)
			{
				Outcome = JobOutcome.FromData(outcome, fillUserInfo);
			}
		}
	}

	#endregion glacier_inventory_retrieval_job_methods
}
