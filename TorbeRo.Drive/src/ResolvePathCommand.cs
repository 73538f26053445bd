/*
 * Resolves a remote path to a ListedItem, stores it as the command result and, when one is found,
 * passes it to Refreshed subscribers. Execute treats a path that ends in the connection's default
 * delimiter as a folder. Any other path is tried as a file first and, after a not-found outcome,
 * tried again as a folder. A missing item gives a null result and no event. The constructor takes
 * a PathContext, whose path resolver ListedItem.Create uses.
 */
using System;
using System.IO;
using App.Text;

internal class ResolvePathCommand : ClientOperation, IStatusEvents, IDriveItem
{
    public event EventHandler<ItemInfoEventArgs> Refreshed;

    public ResolvePathCommand(char c, PathContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    public void AddRefreshed(EventHandler<ItemInfoEventArgs> value)
    {
        Refreshed += value;
    }

    public void RemoveRefreshed(EventHandler<ItemInfoEventArgs> value)
    {
        Refreshed -= value;
    }

    /// <summary>
    /// Casts the context handed to the base constructor back to the PathContext this class was
    /// built with.
    /// </summary>
    private PathContext Context
    {
        get { return (PathContext)GetContext(); }
    }

    protected override void Execute()
    {
        string path = GetRemotePath();
        ListedItem item = null;
        // Example: with a delimiter of '/', "docs/" goes to the folder branch and "docs/a" goes to
        // the file branch first.
        bool isFolder = path.EndsWith(Context.GetConnection().GetConfiguration().DefaultPathDelimiter.ToString());

        if (isFolder)
        {
            // GetFolder sits outside the try, so its own exceptions propagate; only a
            // DirectoryNotFoundException from ListedItem.Create becomes a null result.
            IFolder folder = Context.GetConnection().GetFolder(path);
            try
            {
                item = ListedItem.Create(folder, Context.GetPathResolver());
            }
            catch (DirectoryNotFoundException)
            {
                item = null;
            }
        }
        else
        {
            try
            {
                IDataHandle file = Context.GetConnection().GetFile(path);
                item = ListedItem.Create(file, Context.GetPathResolver());
            }
            catch (Exception ex)
            {
                // Only a FileNotFoundException, or an ArgumentException whose message equals that
                // string-table text, leads to the folder attempt; every other exception is
                // rethrown with its original stack.
                if (!(ex is FileNotFoundException) &&
                    !(ex is ArgumentException && ex.Message == StringTable.GetString167()))
                {
                    throw;
                }

                try
                {
                    // Covers a folder path given without the trailing delimiter; if it is not a
                    // folder either, the result is null.
                    IFolder folder = Context.GetConnection().GetFolder(path);
                    item = ListedItem.Create(folder, Context.GetPathResolver());
                }
                catch (DirectoryNotFoundException)
                {
                    item = null;
                }
            }
        }

        // The result is set even when null, so callers read null for a missing item, while the
        // event fires only for a found one.
        SetResult(item);

        if (item != null)
        {
            RaiseEvent(item);
        }
    }

    private void RaiseEvent(ListedItem item)
    {
        if (Refreshed != null)
            Refreshed(this, new ItemInfoEventArgs(item));
    }

    protected override string GetTitle()
    {
        return StringTable.GetString168();
    }

    public override TorbeRo.Client.Command.CommandType GetCommandType()
    {
        return TorbeRo.Client.Command.CommandType.COMMAND_RegisteredReadyMountedFlag;
    }
}
