using System;

/// <summary>
/// One page of a folder listing handed to the listeners: the items, whether the listing is complete,
/// the count and size the page added, and the search marker and state it ran with. A listener that
/// sets Cancel stops the listing: ShouldContinue is what the listing callback returns, and a true
/// return ends the paging.
/// </summary>
public class ItemsChangedArgs : EventArgs
{
    private readonly CloudNode[] items;
    private readonly bool isComplete;
    private readonly long count;
    private readonly long size;
    private string marker;
    private object state;

    public ItemsChangedArgs(CloudNode[] items, bool isComplete, bool cancel)
        : this(items, isComplete, items == null ? 0 : items.Length, 0L, cancel)
    {
    }

    public ItemsChangedArgs(CloudNode[] items, bool isComplete, long count, long size, bool cancel)
    {
        this.items = items;
        this.isComplete = isComplete;
        this.count = count;
        this.size = size;
        Cancel = cancel;
    }

    public CloudNode[] Items
    {
        get { return items; }
    }

    public bool IsComplete
    {
        get { return isComplete; }
    }

    public long Count
    {
        get { return count; }
    }

    public long Size
    {
        get { return size; }
    }

    public bool Cancel { get; set; }

    /// <summary>Whether a listener asked to stop the listing (Cancel).</summary>
    public bool IsCancelled()
    {
        return Cancel;
    }

    public string Marker
    {
        get { return marker; }
    }

    public object State
    {
        get { return state; }
    }

    public void SetMarker(string value)
    {
        marker = value;
    }

    public void SetState(object value)
    {
        state = value;
    }

    public bool ShouldContinue()
    {
        return Cancel;
    }
}

/// <summary>Listener of a folder's listing pages.</summary>
public delegate void ItemChangedHandler(object sender, ItemsChangedArgs e);

/// <summary>Receives the pages of an incremental listing as they arrive.</summary>
public interface IListingConsumer
{
    void OnItemsReceived(ItemsChangedArgs args);
}
