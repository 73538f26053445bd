/*
 * Tracks a single inventory retrieval job for one context. ResolveStatus loads the job by id,
 * finds a current one, or starts a new one, and reports Fixed while the job is pending.
 * WaitForRetrieval expects a succeeded job and hands it to completed subscribers on a background
 * task along with its items. If IsCompleted is false, RefreshJob looks up a follow-up job by an id
 * built from the outcome message, or starts one, and the loop repeats while that job is pending.
 * completionTask carries the handler task from one loop pass to the next, and WaitForPendingTask
 * joins it before the job is read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

public class ArchiveJobRetriever
{
    InventoryRetrievalJob job;
    
    public InventoryRetrievalJob GetJob()
    {
        return this.job;
    }
    
    void SetJob(InventoryRetrievalJob e)
    {
        this.job = e;
    }
    
    ArchiveRecordContext context;
    
    ArchiveRecordContext GetContext()
    {
        return this.context;
    }
    
    void SetContext(ArchiveRecordContext e)
    {
        this.context = e;
    }
    
    string jobId;
    CancelToken cancelToken;
    
    public ArchiveJobRetriever(ArchiveRecordContext e, string f, CancelToken g)
    {
        this.SetContext(e);
        this.jobId = f;
        this.cancelToken = g;
    }
    
    Dictionary<string, int> partIndexes;
    
    public Dictionary<string, int> GetPartIndexes()
    {
        return this.partIndexes;
    }
    
    public void SetPartIndexes(Dictionary<string, int> e)
    {
        this.partIndexes = e;
    }
    
    /// <summary>
    /// The target id is a table prefix joined to the current job's outcome message. Succeeded and
    /// running inventory jobs are searched together for it.
    /// </summary>
    void RefreshJob()
    {
        this.GetContext().cF();
        
        var targetId = StringTable.GetString561() + this.GetJob().Outcome.Message;
        
        LogFacade.Info3(StringTable.GetString562() + targetId);
        
        var succeeded = this.GetContext().a(this.cancelToken);
        
        List<InventoryRetrievalJob> f = succeeded
            .FindAll(IsSucceededInventory).Cast<InventoryRetrievalJob>().ToList();
        
        var running = this.GetContext().A(this.cancelToken);
        
        List<InventoryRetrievalJob> h = running
            .FindAll(IsRunningInventory).Cast<InventoryRetrievalJob>().ToList();
        
        List<InventoryRetrievalJob> i = 
            new List<InventoryRetrievalJob>();
        
        i.AddRange(f);
        i.AddRange(h);
        
        // SingleOrDefault throws if more than one listed job carries the target id.
        var j = i.SingleOrDefault((e) => 
        {
            return e.JobId == targetId;
        });
        
        if (j != null)
        {
            this.SetJob(j);
            LogFacade.Info3(StringTable.GetString563() + targetId);
        }
        else
        {
            LogFacade.Info3(StringTable.GetString564());
            // With no match, a new inventory job is started using the item limit from the settings
            // and the previous outcome's message.
            this.SetJob(this.GetContext().A(Settings2.GetGlacierOptions().InventoryRetrievalItemsLimit, GetJob().Outcome.Message, this.cancelToken));
        }
    }
    
    internal InventoryRetrievalJob FindOrStartJob(CancelToken e)
    {
        // An existing job found by C is returned as is; a new one is started only when C returns
        // null.
        InventoryRetrievalJob f = this.GetContext().C(e);
        
        if (f != null)
        {
            return f;
        }
        else
        {
            return this.GetContext().A(Settings2.GetGlacierOptions().InventoryRetrievalItemsLimit, null, e);
        }
    }
    
    Task completionTask;
    
    void WaitForPendingTask()
    {
        if (this.completionTask != null)
        {
            try
            {
                // Wait wraps a handler failure in AggregateException, which is logged here and
                // rethrown as its inner exception.
                this.completionTask.Wait();
            }
            catch(AggregateException e)
            {
                LogFacade.Error2(e.Message, e);
                throw e.InnerException;
            }
            finally
            {
                // The task is cleared even on failure, so the same failed task is not waited on
                // again.
                this.completionTask = null;
            }
        }
    }
    
    public ArchiveRetryMode ResolveStatus()
    {
        // There are three paths. With no job and a job id, the job is loaded by that id. With no
        // job and no id, the context is searched and a job is started if none is found. With a job
        // already held, it is re-read through its Location to get a fresh status.
        if (this.GetJob() == null)
        {
            if (!string.IsNullOrEmpty(this.jobId))
            {
                LogFacade.InfoFormat5(StringTable.GetString565(), this.jobId);
                this.SetJob((InventoryRetrievalJob)this.GetContext().a(this.jobId, this.cancelToken));
            }
            else
            {
                this.GetContext().cF();
                this.SetJob(this.GetContext().c(this.cancelToken));
                if (this.GetJob() == null)
                {
                    LogFacade.InfoFormat5(StringTable.GetString566(), this.cancelToken);
                    
                    this.SetJob(this.FindOrStartJob(this.cancelToken));
                    
                    LogFacade.InfoFormat5(StringTable.GetString567(), this.GetJob().Location);
                }
                else
                {
                    LogFacade.InfoFormat4(StringTable.GetString568(), this.GetJob().JobId, this.cancelToken);
                }
            }
        }
        else
        {
            this.SetJob((InventoryRetrievalJob)this.GetContext().a(this.GetJob().Location, this.cancelToken));
        }
        
        // Pending maps to Fixed; anything else maps to None.
        if (((GlacierJob)this.GetJob()).IsPending)
        {
            return ArchiveRetryMode.Fixed;
        }
        else
        {
            return ArchiveRetryMode.None;
        }
    }
    
    EventHandler<JobCompletedEventArgs> completed;
    
    public void AddCompleted(EventHandler<JobCompletedEventArgs> e)
    {
        EventHandler<JobCompletedEventArgs> f = this.completed;
        EventHandler<JobCompletedEventArgs> g;
        
        // Compare-and-swap retry: if another thread changed completed between the read and the
        // exchange, the loop recombines against the newer value, so no handler is lost without
        // taking a lock.
        do
        {
            g = f;
            
            EventHandler<JobCompletedEventArgs> h =
                (EventHandler<JobCompletedEventArgs>)Delegate.Combine(g, e);
            
            f = System.Threading.Interlocked.CompareExchange(
                ref this.completed, h, g);
            
        } while (f != g);
    }
    
    public void RemoveCompleted(EventHandler<JobCompletedEventArgs> e)
    {
        EventHandler<JobCompletedEventArgs> f = this.completed;
        EventHandler<JobCompletedEventArgs> g;
        
        do
        {
            g = f;
            
            EventHandler<JobCompletedEventArgs> h =
                (EventHandler<JobCompletedEventArgs>)Delegate.Remove(g, e);
            
            f = System.Threading.Interlocked.CompareExchange(
                ref this.completed, h, g);
            
        } while (f != g);
    }
    
    public ArchiveRetryMode WaitForRetrieval()
    {
        do
        {
            WaitForPendingTask();
            
            InventoryRetrievalJob c = this.GetJob();
            
            // Each pass requires a succeeded job. Failed throws with the job's status message, and
            // any other status throws InvalidOperationException.
            if (c.Status == GlacierJobStatus.Succeeded)
            {
                if (this.completed != null)
                {
                    this.completionTask = Task.Factory.StartNew(RaiseCompleted);
                }
                else
                {
                    // With no subscriber there is nowhere to deliver the items, so this throws
                    // instead.
                    throw new NotImplementedException(StringTable.GetString569());
                }
            }
            else if (c.Status == GlacierJobStatus.Failed)
            {
                throw new Exception(c.StatusMessage);
            }
            else
            {
                throw new InvalidOperationException(string.Format(
                    StringTable.GetString570() + this.GetJob().Status));
            }
            
            // Once the job reports completion, the handler task is joined before returning
            // Exponential, so handler errors surface here.
            if (this.GetJob().IsCompleted(cancelToken))
            {
                WaitForPendingTask();
                return ArchiveRetryMode.Exponential;
            }
            
            // The handler task started above keeps running while RefreshJob replaces the job; the
            // next pass joins it first.
            this.RefreshJob();
        }
        while (((GlacierJob)this.GetJob()).IsPending);
        
        return ArchiveRetryMode.None;
    }
    
    static bool IsSucceededInventory(GlacierJob c)
    {
        if (c.JobType == GlacierJobTypes.InventoryRetrieval &&
            c.Status == GlacierJobStatus.Succeeded)
        {
            return c.CompletionDate != null;
        }
        
        return false;
    }
    
    static bool IsRunningInventory(GlacierJob c)
    {
        // An in-progress job qualifies only while IsPending is false.
        return c.JobType == GlacierJobTypes.InventoryRetrieval &&
            c.Status == GlacierJobStatus.InProgress &&
            c.IsPending == false;
    }
    
    void RaiseCompleted()
    {
        // Runs on the task thread and hands subscribers the sequence returned by EnumerateItems,
        // together with the job.
        completed(this, new JobCompletedEventArgs(this.GetJob(), this.GetJob().EnumerateItems(this.cancelToken)));
    }
}
