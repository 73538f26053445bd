/*
 * Its string Letter hides IDriveItem's char Letter; adds DriveEventArgs subscriptions.
 */
using System;

internal interface IDriveNotifier : IDriveItem
{
    new string Letter();

    void AddRefreshed(EventHandler<DriveEventArgs> value);
    void RemoveRefreshed(EventHandler<DriveEventArgs> value);
}
