/*
 * Event arguments carrying one StorageFolder, set through the constructor and read-only
 * afterwards.
 */
using System;

public class ItemEventArgs2 : EventArgs
{
    private StorageFolder _item;

    public ItemEventArgs2(StorageFolder item)
    {
        Item = item;
    }

    public StorageFolder Item
    {
        get { return _item; }
        private set { _item = value; }
    }
}
