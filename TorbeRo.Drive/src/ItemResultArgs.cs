/*
 * Event arguments carrying one file entry; the constructor rejects null, so GetItem never returns
 * null.
 */
using System;

internal class ItemResultArgs : EventArgs
{
    private IFileEntry item;
    public IFileEntry GetItem()
    {
        return item;
    }
    private void SetItem(IFileEntry value)
    {
        item = value;
    }
    public ItemResultArgs(IFileEntry value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("operationInfo");
        }
        SetItem(value);
    }
}
