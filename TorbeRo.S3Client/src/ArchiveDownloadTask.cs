/*
 * Downloads one archive in byte ranges. Prepare works out a chunk size, reuses succeeded retrieval
 * jobs whose ranges line up with that size, and adds new ranges for the gaps. It then numbers the
 * parts and queues one ArchiveStreamSource per part on acT, registering each with the
 * DownloadSession in acV. ExecuteMode runs Prepare when acL is 1 and Finish when it is 2. acT is
 * also the monitor that Prepare, OnStateChanged and OnChunkCompleted lock, so enqueueing and
 * completion handling never interleave.
 */
using ByteRange = ChunkRange;
using ArchivePart = IndexedItem;
using ClientOptions = LocalFolder;
using CommandListener = IWorkItem;
using StreamControl = TimerTask;
using StreamCommand = ItemStatusEventArgs;
using DownloadSession = ChunkAssembler;
using ChunkRequest = UploadStatus;
using PartTask = QueueItem;
using TorbeRo.S3Client.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using App.Strings;
using TorbeRo.S3Client.Glacier.Jobs;

public class ArchiveDownloadTask : DownloadTaskBase
{
    public ArchiveRecord GetClient()
    {
        return (ArchiveRecord)this.ach;
    }
    
    public ArchiveDownloadTask(ArchiveRecord c, ClientOptions d, OperationParams e) : base(c, d, e)
    {
        // Hands A a StateHandlerBase2 built around this task; OnStateChanged and OnChunkCompleted
        // later reach that handler through base.BE().
        this.A((CommandListener)new StateHandlerBase2(this));
        
        ((StreamControl)base.BE()).BU(false);
    }
    
    void Prepare()
    {
        // When base.b() is true, Prepare returns before base.A() runs, so no parts are built or
        // queued.
        bool c = base.b();
        
        if (c)
        {
            return;
        }
        
        base.A();
        
        try
        {
            LogFacade.InfoFormat4(StringTable.GetString558(), this.GetClient(), this.GetClient().DG());
            
            // The scaled size is capped by the endpoint's current retrieval limit only while rate
            // limiting is on. For example, a scaled value of 10 against a limit of 6 becomes 6,
            // which gives 24 MiB chunks.
            double d = RetrievalTracker.ScaleRetrievalUnits((double)this.GetClient().DG());
            if (Settings2.GetGlacierOptions().RetrievalRateLimitType != GlacierRetrievalRateLimits.No && d > this.GetClient().e().EndpointResolver.CurrentRetrievalLimit)
            {
                d = this.GetClient().e().EndpointResolver.CurrentRetrievalLimit;
            }
            
            // The value is floored to whole units of 4 MiB, at least one. For example, 2.7 gives
            // 2 × 4 MiB = 8 MiB. A value below 1 gives one unit.
            long chunkSize = (long)Math.Max(1, Math.Floor(d)) * 1024 * 1024 * 4;
            
            List<GlacierJob> jobs = this.GetClient().C().a(this);
            
            // Keeps only succeeded retrievals for this archive that have a range, and drops any
            // range that is not aligned to the chunk size for this archive's size.
            List<ArchiveRetrievalJob> f = jobs.FindAll(job =>
            {
                return IsSucceededRetrieval(job);
            }).Cast<ArchiveRetrievalJob>().ToList();
            
            f = f.FindAll(MatchesArchive);
            
            f = f.FindAll(job =>
            {
                return DownloadSession.IsChunkAligned(job.Range, chunkSize, GetClient().DG());
            });
            
            Dictionary<ByteRange, ArchiveRetrievalJob> g = 
                new Dictionary<ByteRange, ArchiveRetrievalJob>();
            
            foreach (ArchiveRetrievalJob h in f)
            {
                // Keying by range keeps one job per range; when two jobs share a range, the later
                // one in the list wins.
                g[h.Range] = h;
            }
            
            var keys = g.Keys;
            
            var i = keys.ToList();
            
            var size = GetClient().DG();
            
            // FillGaps returns the ranges that the reused jobs leave uncovered, using the same
            // chunk size, so together they span the archive.
            List<ByteRange> j = DownloadSession.FillGaps(size, i, chunkSize);
            
            List<ByteRange> k = 
                new List<ByteRange>();
            
            k.AddRange(i);
            k.AddRange(j);
            
            // Sorting before numbering makes part numbers follow the order that ByteRange.a
            // defines, whichever of the two lists a range came from.
            k.Sort(ByteRange.a);
            
            List<ArchivePart> l = new List<ArchivePart>(k.Count);
            // Parts are numbered from 1, so three ranges become parts 1, 2 and 3.
            for (int m = 0; m < k.Count; m++)
            {
                l.Add(new ArchivePart(m + 1, k[m]));
            }
            
            this.acV = new DownloadSession(base.B(), (ClientOptions)base.aZ(), ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, this);
            
            bool q = false;
            try
            {
                // The lock is held for the whole enqueue loop so that completion callbacks taking
                // the same monitor wait until every part is queued and acU is set.
                Monitor.Enter(this.acT, ref q);
                this.acT.A(this.OnChunkCompleted);
                
                foreach (ArchivePart n in l)
                {
                    ArchiveStreamSource part = new ArchiveStreamSource(base.B(), (ClientOptions)this.acI, n, this);
                    
                    // Each part's CancelToken.ap is subscribed through aN, so a signal on this
                    // task reaches every part.
                    base.aN((sender, args) =>
                    {
                        ((CancelToken)part).ap();
                    });
                    
                    // The session is told about each part before the part is queued.
                    this.acV.A(new ChunkRequest(this.ach.FullPath, n));
                    
                    this.acT.A(new List<PartTask>()
                    { new PartTask(part, false) });
                }
                
                this.acU = l.Count;
                base.BE().BR();
            }
            finally
            {
                if (q)
                {
                    Monitor.Exit(this.acT);
                }
            }
        }
        catch
        {
            // On any failure, acT.j() and base.a() run before the original exception is rethrown
            // unchanged.
            this.acT.j();
            base.a();
            
            throw;
        }
    }
    
    void Finish()
    {
        try
        {
            // A stored error is rethrown first, so acV.a() runs only when no error was recorded.
            if (base.BA() != null)
            {
                throw base.BA();
            }
            
            LogFacade.Info3(StringTable.GetString559());
            
            this.acV.a();
        }
        catch
        {
            // The catch runs only on failure, while the finally calls base.a() and acV.A() on both
            // paths.
            this.acT.j();
            throw;
        }
        finally
        {
            base.a();
            this.acV.A();
        }
    }
    
    public override bool SupportsResume()
    {
        return false;
    }
    
    protected override void ExecuteMode()
    {
        if (this.acL == 1)
        {
            Prepare();
            return;
        }
        else if (this.acL == 2)
        {
            Finish();
            return;
        }
        else
        {
            // Any mode other than 1 or 2 throws, with the mode value appended to the message.
            throw new Exception(StringTable.GetString560() + this.acL);
        }
    }
    
    protected override void OnStateChanged(StreamCommand c)
    {
        bool d = false;
        try
        {
            Monitor.Enter(this.acT, ref d);
            base.OnStateChanged(c);
            
            // The first entry of act is handed to Ba only while no error is stored. If that
            // records one, the queue gets j() and the handler gets a(), all under the acT lock.
            if (base.BA() == null)
            {
                if (this.act.Count > 0)
                {
                    base.Ba(this.act[0]);
                }
                
                if (base.BA() != null)
                {
                    this.acT.j();
                    ((StateHandlerBase)base.BE()).a();
                }
            }
        }
        finally
        {
            if (d)
            {
                Monitor.Exit(this.acT);
            }
        }
    }
    
    /// <summary>
    /// Takes the acT lock so the handler call cannot run while Prepare is still enqueueing parts.
    /// </summary>
    void OnChunkCompleted(object c, ItemStatusEventArgs d)
    {
        bool e = false;
        try
        {
            Monitor.Enter(this.acT, ref e);
            ((StateHandlerBase)base.BE()).a();
        }
        finally
        {
            if (e)
            {
                Monitor.Exit(this.acT);
            }
        }
    }
    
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
        // Jobs without a range are rejected, so only ranged retrievals of this archive can be
        // reused.
        return c.ArchiveId == this.GetClient().b() && c.Range != null;
    }
}
