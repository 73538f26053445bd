/*
 * Prepares and streams one part (a byte range) of an archive. OnPrepare, registered through the
 * stream control's BW, picks a retrieval job for the part's range. It takes the newest succeeded
 * match first, otherwise the earliest running one, otherwise starts a new job if the endpoint
 * tracker allows it. When the tracker refuses, it writes a delay into the callback args and
 * returns with no job, so the next call searches again. Once a job is held, each later call
 * re-reads it by Location. OpenChunkStream reads the data through the archive record, and OnSignal
 * pulses syncRoot.
 */
using ByteRange = ChunkRange;
using ArchivePart = IndexedItem;
using ClientOptions = LocalFolder;
using CommandListener = IWorkItem;
using StreamControl = TimerTask;
using StreamHostLink = TimerTask;
using Callback = CountChangedEventArgs;
using HashHelper = RetrievalTimes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

public class ArchiveStreamSource : ArchiveStreamBase
{
    GlacierJob job;
    
    ArchivePart GetPart()
    {
        return (ArchivePart)base.BC();
    }
    
    StreamControl GetStreamControl()
    {
        return (StreamControl)base.BE();
    }
    
    public ArchiveRecord GetContext()
    {
        return (ArchiveRecord)this.ach;
    }
    
    object syncRoot = new object();
    
    public ArchiveStreamSource(ArchiveObject c, ClientOptions d, ArchivePart e, DownloadTaskBase f) : base(c, d, e, f)
    {
        // A null part is rejected before it is stored with Bc or used by OnPrepare.
        if (e == null)
        {
            throw new ArgumentNullException(StringTable.GetString550());
        }
        
        base.Bc(e);
        this.A((CommandListener)new StreamHostLink(this));
        ((StreamControl)base.BE()).BU(true);
        
        this.GetStreamControl().BW(this.OnPrepare);
        
        // OnSignal is subscribed through aN, so a signal wakes a thread waiting on syncRoot.
        base.aN(this.OnSignal);
    }
    
    void OnPrepare(object c, Callback d)
    {
        // The search runs only until a job is found; later calls skip to the refresh by Location.
        if (this.job == null)
        {
            var record = GetContext();
            
            var jobs = record.C();
            
            List<ArchiveRetrievalJob> candidates = jobs.a(this).FindAll(item =>
            {
                return IsSucceededRetrieval(item);
            }).Cast<ArchiveRetrievalJob>().ToList();
            
            candidates = candidates.FindAll(item =>
            {
                return MatchesArchive(item);
            });
            
            candidates = candidates.FindAll(item =>
            {
                return MatchesRange(item);
            });
            
            if (candidates.Count > 0)
            {
                // Sorting ascending with GlacierJob.Compare and taking the last element picks the
                // greatest job by that comparison.
                candidates.Sort((left, right) =>
                {
                    return GlacierJob.Compare(left, right);
                });
                
                this.job = candidates[candidates.Count - 1];
                LogFacade.InfoFormat3(StringTable.GetString551(), this.job, this.GetPart().A(), this.GetPart().a());
            }
            else
            {
                LogFacade.InfoFormat4(StringTable.GetString552(), this.GetPart().A(), this.GetPart().a());
            }
        }
        
        if (this.job == null)
        {
            var record = GetContext();
            
            var jobs = record.C();
            
            List<ArchiveRetrievalJob> running = jobs.A(this).FindAll(item =>
            {
                return IsRunningRetrieval(item);
            }).Cast<ArchiveRetrievalJob>().ToList();
            
            running = running.FindAll(item =>
            {
                return MatchesRunningArchive(item);
            });
            
            running = running.FindAll(item =>
            {
                return MatchesRunningRange(item);
            });
            
            if (running.Count > 0)
            {
                // Here the first element after CompareByCreation is taken, the opposite end from
                // the succeeded case above.
                running.Sort((left, right) =>
                {
                    return GlacierJob.CompareByCreation(left, right);
                });
                
                this.job = running[0];
                LogFacade.InfoFormat3(StringTable.GetString553(), this.job, this.GetPart().A(), this.GetPart().a());
            }
            else
            {
                LogFacade.InfoFormat4(StringTable.GetString554(), this.GetPart().A(), this.GetPart().a());
            }
        }
        
        if (this.job == null)
        {
            RetrievalTracker tracker = GetContext().e().EndpointResolver;
            
            // The tracker is asked about the part's range size through b() before any new job is
            // started.
            RangeResult result = tracker.RecordRetrieval(this.GetPart().a().b());
            
            if (!result.A())
            {
                // The tracker's delay is stored in the args and read back only to log it. job
                // stays null, so the next OnPrepare call repeats the whole search.
                d.A(new int?(result.GetDelay()));
                
                int? delay = d.A();
                
                TimeSpan wait = TimeSpan.FromMilliseconds((double)delay.Value);
                
                LogFacade.InfoFormat3(StringTable.GetString555(), wait, DateTime.UtcNow.Add(wait).ToLocalTime(), this);
                return;
            }
            else
            {
                LogFacade.InfoFormat4(StringTable.GetString556(), this.GetPart().A(), this.GetPart().a());
                
                // A new retrieval is started for this archive id and exactly this part's range.
                this.job = GetContext().C().A(GetContext().b(), null, null, this.GetPart().a(), this);
            }
        }
        else
        {
            // Re-reading by Location replaces the cached job, so IsPending below reflects the
            // service's current status.
            this.job = GetContext().C().a(this.job.Location, this);
        }
        
        if (this.job.IsPending)
        {
            // A pending job sets a null delay. Otherwise the delay comes from HashHelper.A applied
            // to the creation date, and its parsed output is discarded.
            d.A(default(int?));
        }
        else
        {
            DateTime parsed;
            
            d.A(new int?(HashHelper.A(this.job.CreationDate, out parsed)));
        }
    }
    
    void OnSignal(object c, EventArgs d)
    {
        // Monitor.Pulse needs the lock to be held; it wakes at most one thread waiting on
        // syncRoot.
        lock (this.syncRoot)
        {
            Monitor.Pulse(this.syncRoot);
        }
    }
    
    protected override System.IO.Stream OpenChunkStream(ByteRange c)
    {
        return GetContext().A(c, this);
    }
    
    public override string ToString()
    {
        return base.ToString() + StringTable.GetString557() + this.GetPart().a();
    }
    
    /// <summary>
    /// Only succeeded archive retrievals with a completion date qualify.
    /// </summary>
    static bool IsSucceededRetrieval(GlacierJob c)
    {
        if (c.JobType == GlacierJobTypes.ArchiveRetrieval && c.Status == GlacierJobStatus.Succeeded)
        {
            return c.CompletionDate != null;
        }
        else
        {
            return false;
        }
    }
    
    bool MatchesArchive(ArchiveRetrievalJob c)
    {
        return c.ArchiveId == GetContext().b() && c.Range != null;
    }
    
    bool MatchesRange(ArchiveRetrievalJob c)
    {
        // Only a job whose range equals this part's range under == can serve this part.
        return c.Range == this.GetPart().a();
    }
    
    /// <summary>
    /// Only in-progress archive retrievals, which have no completion date yet, qualify.
    /// </summary>
    static bool IsRunningRetrieval(GlacierJob c)
    {
        if (c.JobType == GlacierJobTypes.ArchiveRetrieval && c.Status == GlacierJobStatus.InProgress)
        {
            return c.CompletionDate == null;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Requires a retrieval of this archive with a byte range.
    /// </summary>
    bool MatchesRunningArchive(ArchiveRetrievalJob c)
    {
        return c.ArchiveId == GetContext().b() && c.Range != null;
    }
    
    bool MatchesRunningRange(ArchiveRetrievalJob c)
    {
        return c.Range == this.GetPart().a();
    }
}
