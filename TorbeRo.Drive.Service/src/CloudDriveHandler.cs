using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Options;

/// <summary>
/// The storage a mapped drive reads and writes through (the drive's IDataSource): one account's
/// storage provider, seen through the client library's item model (StorageFolder, IOFile). Remote
/// paths are handed to the provider as the drive forms them, the drive's root path joined with the
/// account's path delimiter. The handler of each cloud type only chooses the provider.
/// </summary>
public abstract class CloudDriveHandler : IDataSource
{
    private readonly Settings account;
    private StorageProviderBase provider;

    protected CloudDriveHandler(Settings account)
    {
        this.account = account;
    }

    /// <summary>
    /// The account's storage provider; made on first use.
    /// </summary>
    protected abstract StorageProviderBase CreateProvider(Settings account);

    private StorageProviderBase Provider
    {
        get { return provider ?? (provider = CreateProvider(account)); }
    }

    public Settings GetConfiguration()
    {
        return account;
    }

    public IFolder GetFolder(string path, bool refresh = false)
    {
        StorageFolder folder = Provider.GetFolderByPath(path);
        if (folder == null)
        {
            throw new DirectoryNotFoundException(path);
        }
        if (refresh)
        {
            folder.ClearCache();
        }
        return new Folder(this, folder, path);
    }

    public IDataHandle GetFile(string path, bool refresh = false)
    {
        return new DataFile(this, Provider.FindItem(path), path);
    }

    public void UploadFile(string path, Stream content, long length, DateTime lastWriteTime, CancelToken token)
    {
        Provider.ResolveItem(path, false).WriteSmartStream(content, length, lastWriteTime, token as ResumableRangeTracker);
    }

    private string ParentOf(string path)
    {
        int index = path.TrimEnd(account.PathDelimiters).LastIndexOfAny(account.PathDelimiters);
        return index > 0 ? path.Substring(0, index) : account.DefaultPathDelimiter.ToString();
    }

    private string NameOf(string path)
    {
        string trimmed = path.TrimEnd(account.PathDelimiters);
        return trimmed.Substring(trimmed.LastIndexOfAny(account.PathDelimiters) + 1);
    }

    private string Join(string folderPath, string name)
    {
        return folderPath.EndsWith(account.DefaultPathDelimiter.ToString()) ? folderPath + name : folderPath + account.DefaultPathDelimiter + name;
    }

    /// <summary>
    /// A file or folder of the storage under its remote path.
    /// </summary>
    private abstract class Item : IItem
    {
        protected readonly CloudDriveHandler Handler;
        protected readonly string Path;

        protected Item(CloudDriveHandler handler, string path)
        {
            Handler = handler;
            Path = path;
        }

        protected abstract CloudNode Node { get; }

        public string GetName()
        {
            return Node.Name;
        }

        public DateTime LastModified
        {
            get { return Node.ModifiedTime; }
        }

        /// <summary>
        /// As the client deletes an item: one delete command, a folder with everything under it.
        /// </summary>
        public void Delete(CancelToken token)
        {
            Run(new DeleteCommand(Node, null, new RunState(true)), token);
        }

        /// <summary>
        /// As the client's commands move: an item going to another folder is moved there under its
        /// own name (MoveCommand), then an item whose name changes is renamed in its folder by the
        /// storage (RenameCommand).
        /// </summary>
        public void MoveTo(string targetPath, CancelToken token)
        {
            CloudNode node = Node;
            if (Handler.ParentOf(targetPath) != Handler.ParentOf(Path))
            {
                node = MoveInto(Handler.Provider.GetFolderByPath(Handler.ParentOf(targetPath)), token);
            }
            string name = Handler.NameOf(targetPath);
            if (name != Handler.NameOf(Path))
            {
                // The rename happens in the item's parent, which an item looked up by its path (a
                // local folder) may not know yet.
                if (node.Parent == null)
                {
                    node.parent = Handler.Provider.GetFolderByPath(Handler.ParentOf(targetPath));
                }
                Run(new RenameCommand(node, (StorageFolder)node.Parent, new CopySettings(name)), token);
            }
        }

        /// <summary>
        /// Moves the item into the folder under its own name and gives it there.
        /// </summary>
        internal abstract CloudNode MoveInto(StorageFolder target, CancelToken token);

        /// <summary>
        /// Runs the client's command on behalf of the drive's operation: cancelling the operation
        /// cancels the command.
        /// </summary>
        protected static void Run(CommandBase command, CancelToken token)
        {
            EventHandler cancel = delegate { ((ICloudObject)command).Pause(); };
            token.AddCancelledHandler(cancel);
            try
            {
                // CommandBase.Cancel runs the command.
                command.Cancel();
            }
            finally
            {
                token.RemoveCancelledHandler(cancel);
            }
        }
    }

    private class Folder : Item, IFolder
    {
        private readonly StorageFolder folder;

        public Folder(CloudDriveHandler handler, StorageFolder folder, string path) : base(handler, path)
        {
            this.folder = folder;
        }

        protected override CloudNode Node
        {
            get { return folder; }
        }

        public IEnumerable<IItem> GetItems(CancelToken token)
        {
            var items = new List<IItem>();
            foreach (CloudNode node in folder.GetItems(token))
            {
                if (node is StorageFolder)
                {
                    items.Add(new Folder(Handler, (StorageFolder)node, Handler.Join(Path, node.Name)));
                }
                else if (node is IOFile)
                {
                    items.Add(new DataFile(Handler, (IOFile)node, Handler.Join(Path, node.Name)));
                }
            }
            return items;
        }

        /// <summary>
        /// As the client moves a folder: the folder is made in the target and each item its
        /// listing shows is moved into it; the folder itself then goes by its MoveCommand, and
        /// only when a fresh listing shows nothing left, so a move never deletes what it did not
        /// move.
        /// </summary>
        internal override CloudNode MoveInto(StorageFolder target, CancelToken token)
        {
            var created = (StorageFolder)folder.OpenWith(target, null, null);
            foreach (Item item in GetItems(token))
            {
                item.MoveInto(created, token);
            }
            folder.ClearCache();
            if (folder.GetItems(token).Length == 0)
            {
                Run(new MoveCommand(folder, target, null), token);
            }
            return created;
        }
    }

    private class DataFile : Item, IDataHandle, IRangeReader
    {
        private readonly IOFile file;

        public DataFile(CloudDriveHandler handler, IOFile file, string path) : base(handler, path)
        {
            this.file = file;
        }

        protected override CloudNode Node
        {
            get { return file; }
        }

        public long GetSize()
        {
            return file.GetSize();
        }

        public Stream OpenRead(CancelToken token)
        {
            return file.OpenStream(token);
        }

        /// <summary>
        /// The content read from the start, the bytes before the offset skipped.
        /// </summary>
        public Stream OpenReadStreamLocking(long offset, long length, CancelToken token)
        {
            Stream content = file.OpenStream(token);
            if (content.CanSeek)
            {
                content.Seek(offset, SeekOrigin.Begin);
            }
            else
            {
                var skipped = new byte[81920];
                for (long left = offset; left > 0;)
                {
                    int read = content.Read(skipped, 0, (int)Math.Min(left, skipped.Length));
                    if (read == 0)
                    {
                        break;
                    }
                    left -= read;
                }
            }
            return length < 0 ? content : new LengthLimitedStream(content, length);
        }

        internal override CloudNode MoveInto(StorageFolder target, CancelToken token)
        {
            Run(new MoveCommand(file, target, null), token);
            return target.GetFile(GetName());
        }
    }
}
