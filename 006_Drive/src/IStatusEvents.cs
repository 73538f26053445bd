using System;

public interface IStatusEvents : IDriveItem
{
    /// <summary>
    /// Hides the base Refreshed event so handlers receive ItemInfoEventArgs.
    /// </summary>
    new event EventHandler<ItemInfoEventArgs> Refreshed;
}
