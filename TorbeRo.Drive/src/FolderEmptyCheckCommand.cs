/*
 * Checks whether the remote folder at the command's path has no items, stores true for empty or
 * false otherwise as the command result, and then passes that same value to Refreshed subscribers.
 * The constructor resolves the path once, and Execute reads it back. Execute then asks the
 * connection for the folder and takes at most one item from its listing. Subscribers live in one
 * delegate field that the event accessors update with a compare-and-swap loop, and RaiseEvent
 * invokes it.
 */
using System;
using System.Collections.Generic;
using App.Text;

internal class FolderEmptyCheckCommand : ClientOperation, IItemChangeNotifier, IDriveItem
{
    /// <summary>
    /// Holds every Refreshed subscriber as one combined delegate, or null when there are none; the
    /// event accessors are the only code that writes it.
    /// </summary>
    private EventHandler<ExistsCompletedArgs> locFlagChanged;

    public FolderEmptyCheckCommand(char c, CommandContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        string path = GetRemotePath();
        IFolder folder = GetContext().GetConnection().GetFolder(path);

        // Only one MoveNext is made: a first item means not empty and no item means empty, and the
        // using block disposes the enumerator without walking the rest of the listing.
        using (IEnumerator<IItem> enumerator = folder.GetItems(this).GetEnumerator())
        {
            if (enumerator.MoveNext())
            {
                SetResult(false);
            }
            else
            {
                SetResult(true);
            }
        }

        // GetResult hands back an object, so it is cast back to the bool just stored; subscribers
        // therefore receive true for an empty folder.
        RaiseEvent((bool)GetResult());
    }

    public event EventHandler<ExistsCompletedArgs> Refreshed
    {
        add
        {
            var handler = locFlagChanged;
            EventHandler<ExistsCompletedArgs> handler2;
            // The combined delegate is stored only if the field still holds the value it was built
            // from; if another thread changed it meanwhile, CompareExchange returns that newer
            // value and the loop rebuilds from it, so no concurrent subscription is lost.
            do
            {
                handler2 = handler;
                EventHandler<ExistsCompletedArgs> value2 = (EventHandler<ExistsCompletedArgs>)Delegate.Combine(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange(ref locFlagChanged, value2, handler2);
            }
            while (handler != handler2);
        }
        remove
        {
            var handler = locFlagChanged;
            EventHandler<ExistsCompletedArgs> handler2;
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            do
            {
                handler2 = handler;
                EventHandler<ExistsCompletedArgs> value2 = (EventHandler<ExistsCompletedArgs>)Delegate.Remove(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange(ref locFlagChanged, value2, handler2);
            }
            while (handler != handler2);
        }
    }

    public void AddRefreshed(EventHandler<ExistsCompletedArgs> value)
    {
        Refreshed += value;
    }

    public void RemoveRefreshed(EventHandler<ExistsCompletedArgs> value)
    {
        Refreshed -= value;
    }

    private void RaiseEvent(bool flag)
    {
        // With no subscribers the result has still been set; only the notification is skipped.
        if (locFlagChanged != null)
            locFlagChanged(this, new ExistsCompletedArgs(flag));
    }

    protected override String GetTitle()
    {
        return StringTable.GetString164();
    }

    public override TorbeRo.Client.Command.CommandType GetCommandType()
    {
        return TorbeRo.Client.Command.CommandType.COMMAND_RegisteredReadyMountedFlag;
    }
}
