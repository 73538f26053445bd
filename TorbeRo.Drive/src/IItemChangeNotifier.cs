using System;

internal interface IItemChangeNotifier : IDriveItem
{
    /// <summary>
    /// A further Refreshed subscription whose handlers receive ExistsCompletedArgs.
    /// </summary>
    void AddRefreshed(EventHandler<ExistsCompletedArgs> value);
    void RemoveRefreshed(EventHandler<ExistsCompletedArgs> value);
}
