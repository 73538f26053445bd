using System;

public interface ITransferEvents : IDriveItem
{
    /// <summary>
    /// A further Refreshed subscription whose handlers receive ItemInfoEventArgs.
    /// </summary>
    void AddRefreshed(EventHandler<ItemInfoEventArgs> value);
    void RemoveRefreshed(EventHandler<ItemInfoEventArgs> value);
}
