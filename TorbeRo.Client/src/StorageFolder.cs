/*
 * Defines the folder base class for the storage tree. It declares abstract listing, creation and
 * lookup operations for providers to fill, plus wrappers that forward to them with default
 * arguments. Change and portion handlers are kept in delegate fields that are updated with
 * lock-free compare-and-swap loops. IterateItems runs ScanItems on another thread and yields the
 * items it reports through a private EventQueue, falling back to GetItems when ScanItems throws
 * NotSupportedException. Recursive collection and regex search walk subfolders depth first, and
 * ResolvePath walks a delimited path through GetChild.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using TorbeRo.Client.Command.CommandQueue.SaveObjects;
using TorbeRo.Client.Security;

public abstract class StorageFolder : CloudNode
{
    private EventHandler changedHandlers;
    /// <summary>
    /// Written by SetPopulated and read by IsPopulated; CachedFolder.ClearCache resets it.
    /// </summary>
    protected bool populated;
    protected bool hidden;
    /// <summary>
    /// Filled by overrides of GetProperties; the base GetProperties returns it as it is, which may
    /// be null.
    /// </summary>
    protected Dictionary<string, String> properties;
    private ItemHandler portionHandlers;
    protected StorageFolder[] subFolders = null;
    /// <summary>
    /// Written by SetSelected and read back through ResetAcl.
    /// </summary>
    private bool selected;

    public abstract void RefreshCore(ResumableRangeTracker p0);
    public abstract StorageFolder CreateFolder(String p0, ResumableRangeTracker p1);
    public abstract void SetAutoRefresh(bool p0);
    public abstract StorageFolder[] SearchFolders(String p0, SearchOption p1);
    public abstract IOFile[] SearchFiles(String p0, SearchOption p1);
    public abstract CloudNode[] GetItems(CancelToken p0);
    public abstract void ClearCache();
    public abstract CloudNode[] GetItemsMatching(String p0, CancelToken p1);
    public abstract IOFile GetFile(String p0);
    public abstract StorageFolder FromPathParts(String[] p0);
    public abstract StorageFolder GetChild(String p0, bool p1);

    private event EventHandler EvHandler
    {
        add
        {
            // Compare-and-swap loop: the handler is combined with a snapshot, and the result is
            // stored only if the field still holds that snapshot. If another thread changed the
            // field in between, the loop retries with the value CompareExchange returned, so no
            // concurrent subscription is lost.
            EventHandler obj = this.changedHandlers;
            while (true)
            {
                EventHandler releaseHandler = obj;
                EventHandler newHandler =
                    (EventHandler) Delegate.Combine(releaseHandler, value);
                obj = Interlocked.CompareExchange(ref this.changedHandlers, newHandler, releaseHandler);
                if (obj == releaseHandler)
                {
                    break;
                }
            }
        }
        remove
        {
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged.
            EventHandler obj = this.changedHandlers;
            while (true)
            {
                EventHandler releaseHandler = obj;
                EventHandler newHandler = (EventHandler) Delegate.Remove(releaseHandler, value);
                obj = Interlocked.CompareExchange(ref this.changedHandlers, newHandler, releaseHandler);
                if (obj == releaseHandler)
                {
                    break;
                }
            }
        }
    }

    public void SubscribeChanged(EventHandler e)
    {
        EvHandler += e;
    }

    public void UnsubscribeChanged(EventHandler e)
    {
        EvHandler -= e;
    }

    public new void Remove2()
    {
        // Binds to StorageFolder.RaiseChanged, not to CachedFolder's hiding version, so it only
        // fires the change handlers with false.
        RaiseChanged(false);
    }

    public void RaiseChanged(bool e)
    {
        // Handlers receive the flag wrapped in FlagEventArgs; nothing happens when none are
        // subscribed.
        if (null != this.changedHandlers)
            changedHandlers(this, new FlagEventArgs(e));
    }

    private event ItemHandler ProgressHandler
    {
        add
        {
            // Same compare-and-swap retry as the change-handler event.
            var obj = this.portionHandlers;
            while (true)
            {
                var releaseHandler = obj;
                var newHandler = (ItemHandler)Delegate.Combine(releaseHandler, value);
                obj = System.Threading.Interlocked.CompareExchange(ref this.portionHandlers, newHandler, releaseHandler);
                if (obj == releaseHandler)
                    break;

            }
        }
        remove
        {
            var obj = this.portionHandlers;
            while (true)
            {
                var releaseHandler = obj;
                var newHandler = (ItemHandler)Delegate.Remove(releaseHandler, value);
                obj = System.Threading.Interlocked.CompareExchange(ref this.portionHandlers, newHandler, releaseHandler);
                if (obj == releaseHandler)
                    break;
            }
        }
    }

    public void SubscribePortion(ItemHandler e)
    {
        // A handler is skipped when any subscribed delegate has the same Target object, even if it
        // is a different method. Static handlers have a null Target, so after one static handler
        // every further static one is ignored.
        if (portionHandlers != null)
        {
            foreach (var d in portionHandlers.GetInvocationList())
            {
                if (d.Target == e.Target)
                    return;
            }
        }
        ProgressHandler += e;
    }

    public void UnsubscribePortion(ItemHandler e)
    {
        ProgressHandler -= e;
    }

    [Obsolete("Use IPortionSink instead")]
    protected void RaisePortion(PortionEventArgs e)
    {
        if (portionHandlers != null)
        {
            portionHandlers(this, e);
            return;
        }
    }

    [Obsolete("Use IPortionSink instead")]
    public virtual bool HasPortionHandlers
    {
        get { return !(null == this.portionHandlers); }
    }


    protected StorageFolder()
    {
    }


    public new bool ResetAcl()
    {
        // Returns the flag written by SetSelected.
        return selected;
    }

    public void SetSelected(bool e)
    {
        selected = e;
    }

    public StorageFolder(String e)
    {
    }

    public StorageFolder(StorageFolder e, String f)
        : base()
    {
        parent = e;
        path = f;
    }

    public virtual StorageNode GetLock()
    {
        return null;
    }

    public bool IsPopulated()
    {
        return populated;
    }

    public void SetPopulated(bool e)
    {
        populated = e;
    }

    public virtual void Refresh()
    {
        // RefreshCore is called with no tracker here.
        RefreshCore(null);
    }

    public virtual StorageFolder CreateFolder(String e)
    {
        return CreateFolder(e, null);
    }

    override public void TransferWith(StorageFolder e, String f, ResumableRangeTracker g)
    {
        // OpenWith creates the copy under e, named f or, when f is null, this folder's Name.
        OpenWith(e, f, g);
        // The source is removed after the copy unless a tracker is given and reports IsCancelled().
        if (g == null || !g.IsCancelled()) RemoveWith(g);
    }


    public StorageFolder[] GetSubFolders()
    {
        return GetSubFolders((String)null);
    }


    public StorageFolder[] GetSubFolders(String e)
    {
        // Only the top level is searched; a null mask is passed through for the provider to
        // interpret.
        return SearchFolders(e, SearchOption.TopDirectoryOnly);
    }


    public IOFile[] GetFiles()
    {
        return GetFiles((String)null);
    }


    public IOFile[] GetFiles(String e)
    {
        return SearchFiles(e, SearchOption.TopDirectoryOnly);
    }


    public CloudNode[] GetAllItems()
    {
        return GetItems(null);
    }


    public virtual CloudNode[] FindItems(String e, CancelToken f)
    {
        // The pattern goes to SearchItems, which searches every level below this folder.
        List<CloudNode> g = this.SearchItems(e, f);
        return g.ToArray();
    }


    public virtual Dictionary<String, String> GetProperties(CancelToken e)
    {
        return this.properties;
    }


    public virtual bool CanExpand()
    {
        return true;
    }


    public bool ContainsItem(String e)
    {
        // e serves as the mask for both lookups. Folders are checked first, so the file listing is
        // skipped when a folder matches.
        if (GetSubFolders(e).Length > 0) return true;

        if (GetFiles(e).Length > 0) return true;

        return false;
    }

    public virtual void ScanItems(CancelToken e, IProgressSink f)
    {
        // IterateItems catches this NotSupportedException from EndInvoke and falls back to
        // GetItems.
        throw new NotSupportedException(Resources2.StringTable.GetString346());
    }

    public virtual List<CloudNode> CollectItems(CancelToken e)
    {
        List<CloudNode> g = new List<CloudNode>();
        // Gathers every descendant, with each folder's contents added before the folder itself:
        // folder A holding file x yields x, then A. A failure inside a subfolder is logged, and
        // the folder is still added; cancellation is checked only between top-level items.
        CloudNode[] h = GetItemsMatching(null, e);
        foreach (CloudNode f in h)
        {
            if (e != null && e.IsCancelled())
                break;
            try
            {
                if ((f is StorageFolder))
                    ((StorageFolder)f).CollectMatching(g, null);
            }
            catch (Exception ex)
            {
                Logger.B(String.Format(Resources2.StringTable.GetString347(), f.Path), ex);
            }
            g.Add(f);
        }
        return g;
    }

    /// <summary>
    /// Links ScanItems on the worker thread to IterateItems on the caller's thread. Report queues
    /// items and signals, OnAsyncComplete signals when the scan ends, and cancellation sets a
    /// separate signal. With AutoResetEvent, several Set calls can collapse into one wake, so the
    /// consumer drains the whole queue each time.
    /// </summary>
    private class EventQueue : IDisposable, IProgressSink
    {
        private CancelToken cancelToken;
        private Queue<PortionEventArgs> items;
        private System.Threading.AutoResetEvent itemSignal;
        private System.Threading.AutoResetEvent cancelSignal;

        public EventQueue(CancelToken e)
        {
            items = new Queue<PortionEventArgs>();
            itemSignal = new System.Threading.AutoResetEvent(false);
            cancelSignal = new System.Threading.AutoResetEvent(false);
            cancelToken = e;
            // The cancel handler added here is removed again in Dispose.
            if (cancelToken != null)
                cancelToken.AddCancelledHandler(OnCancelled);
        }

        public bool HasItems()
        {
            return (items.Count > 0);
        }

        public PortionEventArgs Dequeue()
        {
            return items.Dequeue();
        }

        void OnCancelled(object A_0, EventArgs A_1)
        {
            cancelSignal.Set();
        }

        public void OnAsyncComplete(IAsyncResult e)
        {
            itemSignal.Set();
        }

        public void WaitForItem()
        {
            // Blocks until an item, the end of the scan or a cancellation has been signalled.
            System.Threading.WaitHandle.WaitAny(
                new System.Threading.WaitHandle[] { this.itemSignal, this.cancelSignal });
        }

        public void Report(PortionEventArgs e)
        {
            // Locks on this queue; IterateItems takes the same lock while draining, so enqueue and
            // dequeue never overlap.
            lock (this)
            {
                Logger.A(Resources2.StringTable.GetString353(), e.A());
                items.Enqueue(e);
                itemSignal.Set();
            }
        }

        public void Dispose()
        {
            if (cancelToken != null) cancelToken.RemoveCancelledHandler(OnCancelled);
        }
    }

    public virtual IEnumerable<CloudNode> IterateItems(CancelToken e)
    {
        bool notSupported = false;
        using (EventQueue cbs = new EventQueue(e))
        {
            ScanCallback callback = ScanItems;
            // ScanItems runs through the delegate's BeginInvoke and reports into cbs. The
            // completion callback, cbs.OnAsyncComplete, wakes the loop when the scan ends.
            IAsyncResult asyncResult = callback.BeginInvoke(e, cbs, cbs.OnAsyncComplete, null);

            bool completed = false;
            while (!completed)
            {
                cbs.WaitForItem();
                // Completion is read before draining. Any item reported before the scan finished
                // is then already queued, so the last pass cannot miss it.
                completed = asyncResult.IsCompleted;

                lock (cbs)
                {
                    while (cbs.HasItems())
                    {
                        PortionEventArgs v = cbs.Dequeue();
                        // Portions that carry a null item are skipped.
                        if (v.A() != null)
                            yield return (CloudNode)v.A();
                    }
                }

                // Cancellation leaves without calling EndInvoke; the using block still removes the
                // cancel handler.
                if (e != null && e.IsCancelled())
                    yield break;
            }

            try
            {
                // EndInvoke rethrows whatever the scan threw. Only NotSupportedException is caught
                // here, and any other exception reaches the caller.
                callback.EndInvoke(asyncResult);
            }
            catch (NotSupportedException)
            {
                notSupported = true;
            }
        }

        // The fallback runs after the queue is disposed and yields the whole GetItems array.
        if (notSupported)
        {
            foreach (CloudNode item in GetItems(e))
                yield return item;
        }
    }

    protected virtual List<CloudNode> SearchItems(String e, CancelToken f)
    {
        // The regex prefix depends on whether e starts with one string-table value. Regex.Escape
        // makes the pattern's characters literal before one table string in it is replaced by
        // another, and matching ignores case.
        bool g = !e.StartsWith(Resources2.StringTable.GetString348());
        String h = (g ? Resources2.StringTable.GetString349() : Resources2.StringTable.GetString259()) +
            Regex.Escape(e).Replace(Resources2.StringTable.GetString350(), Resources2.StringTable.GetString351());
        Regex i = new Regex(
            h, RegexOptions.IgnoreCase);
        List<CloudNode> j = new List<CloudNode>();
        CloudNode[] k = GetItemsMatching(e, f);
        // Each item from GetItemsMatching(e) is first searched below with the regex, then added if
        // its own name matches. A failure in a subfolder is logged with its message only, and the
        // walk goes on.
        foreach (CloudNode l in k)
        {
            try
            {
                if ((l is StorageFolder))
                    ((StorageFolder)l).CollectMatching(j, i);
            }
            catch (Exception m)
            {
                Logger.B(String.Format(Resources2.StringTable.GetString352(), m.Message));
            }
            if (i.Match(l.Name).Success)
                j.Add(l);
        }
        return j;
    }


    protected virtual void CollectMatching(List<CloudNode> e, Regex f)
    {
        // Walks depth first over GetAllItems, so matching descendants come before their folder; a
        // null regex accepts every item.
        CloudNode[] g = GetAllItems();
        foreach (CloudNode h in g)
        {
            try
            {
                if ((h is StorageFolder))
                    ((StorageFolder)h).CollectMatching(e, f);
            }
            catch (Exception ex)
            {
                Logger.B(String.Format(Resources2.StringTable.GetString347(), h.Path), ex);
            }
            if (f == null || f.Match(h.Name).Success)
                e.Add(h);
        }
    }


    public override CloudNode OpenWith(StorageFolder e, String f, ResumableRangeTracker g)
    {
        // Creates the copy as a new folder under e through e's CreateFolder; no contents are
        // copied here.
        return e.CreateFolder(f ?? Name, g);
    }


    public virtual StorageFolder ResolvePathParts(String e)
    {
        // Empty parts are kept, so doubled delimiters give empty entries in the array passed to
        // FromPathParts.
        String[] f = e.Split(Settings.PathDelimiters, StringSplitOptions.None);
        return FromPathParts(f);
    }

    public virtual StorageFolder ResolvePath(String e, bool f)
    {
        // A null or empty path resolves to this folder. One trailing delimiter is removed, and an
        // empty segment between doubled delimiters is passed to GetChild as the delimiter itself.
        // If the delimiter is '/', "a//b/" becomes the parts a, empty and b, walked as
        // GetChild("a"), then "/", then "b".
        if (String.IsNullOrEmpty(e)) return this;
        char g = Settings.DefaultPathDelimiter;
        if (e.EndsWith(Convert.ToString(g)))
            e = e.Substring(0, e.Length - 1);
        String[] h = e.Split(g);
        StorageFolder i = GetChild(h[0], f);
        for (int j = 1; j < h.Length; j++)
        {
            // A missing child anywhere stops the walk with null; a null from the last GetChild is
            // returned as it is.
            if (i == null)
                return null;

            String k = String.IsNullOrEmpty(h[j]) ? Convert.ToString(g) : h[j];
            i = i.GetChild(k, f);
        }
        return i;
    }

    public StorageFolder ResolvePath(String e)
    {
        return ResolvePath(e, false);
    }

    public virtual CloudClientACL GetAccessControl()
    {
        return base.Acl;
    }


    public virtual bool IsSpecial()
    {
        return false;
    }


    public virtual bool IsHidden()
    {
        return false;
    }

    /// <summary>
    /// Folders matching the pattern, listed one by one; a provider may list lazily.
    /// </summary>
    public virtual IEnumerable<StorageFolder> EnumerateFolders(String pattern, SearchOption option)
    {
        // The base returns the array from SearchFolders, so the whole listing is built before the
        // first element is read.
        return SearchFolders(pattern, option);
    }

    public virtual IEnumerable<IOFile> EnumerateFiles(String pattern, SearchOption option)
    {
        return SearchFiles(pattern, option);
    }

    public virtual IEnumerable<CloudNode> EnumerateItems(String pattern, CancelToken token)
    {
        return GetItemsMatching(pattern, token);
    }

    public virtual bool HasChildren
    { get {
        // Providers that can answer override this; CachedFolder does.
        throw new NotSupportedException();
    } }


    public override IOBaseSaveObject CreateSaveObject()
    {
        // Instance takes the Name of the provider's settings object, AbsolutePath takes FullPath,
        // and IsFile false marks a folder.
        return new IOBaseSaveObject()
                   {
                       Instance = GetChildren().GetSettings().Name,
                       AbsolutePath = FullPath,
                       IsFile = false
                   };
    }

    /// <summary>
    /// Has the same signature as ScanItems, so IterateItems can run it through BeginInvoke.
    /// </summary>
    private delegate void ScanCallback(CancelToken p, IProgressSink q);
}
