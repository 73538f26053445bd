/*
 * Event data that pairs a cloud node with a message item; both are set once, in the constructor.
 */
using System;

public class ContextEventArgs : EventArgs
{
    public CloudNode Context { get; private set; }
    public MessageBase Item { get; private set; }
    
    public ContextEventArgs(CloudNode context, MessageBase item)
    {
        Context = context;
        Item = item;
    }
}
