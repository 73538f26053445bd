using System;

public interface ITransferEvents : IDriveItem
{
    /// <summary>
    /// Hides the base Refreshed event so handlers receive ItemInfoEventArgs.
    /// </summary>
    new event EventHandler<ItemInfoEventArgs> Refreshed;
}
