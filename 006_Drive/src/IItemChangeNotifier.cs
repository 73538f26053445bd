using System;

internal interface IItemChangeNotifier : IDriveItem
{
    /// <summary>
    /// Hides the base Refreshed event so handlers receive ExistsCompletedArgs.
    /// </summary>
    new event EventHandler<ExistsCompletedArgs> Refreshed;
}
