using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client.Options;

namespace TorbeRo.Tests.Drive
{
    /// <summary>
    /// A storage kept in memory for the drive's tests: folders and files under "/"-separated remote
    /// paths. It counts the folder listings it was asked for.
    /// </summary>
    internal class MemoryStorage : IDataSource
    {
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly HashSet<string> Folders = new HashSet<string> { "/" };
        public readonly DateTime Modified = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        public int Listings;
        public Exception ListFault;

        private readonly Settings settings = new S3Settings();

        public Settings GetConfiguration()
        {
            return settings;
        }

        public void AddFile(string path, string text)
        {
            lock (this)
            {
                Files[path] = System.Text.Encoding.UTF8.GetBytes(text);
                for (string parent = Parent(path); parent != null; parent = Parent(parent))
                {
                    Folders.Add(parent);
                }
            }
        }

        public string Text(string path)
        {
            lock (this)
            {
                byte[] content;
                return Files.TryGetValue(path, out content) ? System.Text.Encoding.UTF8.GetString(content) : null;
            }
        }

        public IFolder GetFolder(string path, bool refresh = false)
        {
            lock (this)
            {
                if (!Folders.Contains(path))
                {
                    throw new DirectoryNotFoundException(path);
                }
                return new Folder(this, path);
            }
        }

        public IDataHandle GetFile(string path, bool refresh = false)
        {
            lock (this)
            {
                if (!Files.ContainsKey(path))
                {
                    throw new FileNotFoundException(path);
                }
                return new File(this, path);
            }
        }

        public void UploadFile(string path, Stream content, long length, DateTime lastWriteTime, CancelToken token)
        {
            var data = new MemoryStream();
            content.CopyTo(data);
            lock (this)
            {
                Files[path] = data.ToArray();
                for (string parent = Parent(path); parent != null; parent = Parent(parent))
                {
                    Folders.Add(parent);
                }
            }
        }

        private static string Parent(string path)
        {
            if (path == "/")
            {
                return null;
            }
            int cut = path.LastIndexOf('/');
            return cut <= 0 ? "/" : path.Substring(0, cut);
        }

        private static bool IsBelow(string path, string folder)
        {
            return path == folder || path.StartsWith(folder == "/" ? "/" : folder + "/", StringComparison.Ordinal);
        }

        private abstract class Item : IItem
        {
            protected readonly MemoryStorage Storage;
            protected readonly string Path;

            protected Item(MemoryStorage storage, string path)
            {
                Storage = storage;
                Path = path;
            }

            public string GetName()
            {
                return Path.Substring(Path.LastIndexOf('/') + 1);
            }

            public DateTime LastModified
            {
                get { return Storage.Modified; }
            }

            public void Delete(CancelToken token)
            {
                lock (Storage)
                {
                    foreach (string file in Storage.Files.Keys.Where(f => IsBelow(f, Path)).ToList())
                    {
                        Storage.Files.Remove(file);
                    }
                    Storage.Folders.RemoveWhere(f => IsBelow(f, Path));
                }
            }

            public void MoveTo(string targetPath, CancelToken token)
            {
                lock (Storage)
                {
                    foreach (string file in Storage.Files.Keys.Where(f => IsBelow(f, Path)).ToList())
                    {
                        byte[] content = Storage.Files[file];
                        Storage.Files.Remove(file);
                        Storage.Files[targetPath + file.Substring(Path.Length)] = content;
                    }
                    foreach (string folder in Storage.Folders.Where(f => IsBelow(f, Path)).ToList())
                    {
                        Storage.Folders.Remove(folder);
                        Storage.Folders.Add(targetPath + folder.Substring(Path.Length));
                    }
                }
            }
        }

        private class Folder : Item, IFolder
        {
            public Folder(MemoryStorage storage, string path) : base(storage, path)
            {
            }

            public IEnumerable<IItem> GetItems(CancelToken token)
            {
                lock (Storage)
                {
                    Storage.Listings++;
                    if (Storage.ListFault != null)
                    {
                        throw Storage.ListFault;
                    }
                    var items = new List<IItem>();
                    items.AddRange(Storage.Folders.Where(f => f != "/" && Parent(f) == Path).Select(f => (IItem)new Folder(Storage, f)));
                    items.AddRange(Storage.Files.Keys.Where(f => Parent(f) == Path).Select(f => (IItem)new File(Storage, f)));
                    return items;
                }
            }
        }

        private class File : Item, IDataHandle, IRangeReader
        {
            public File(MemoryStorage storage, string path) : base(storage, path)
            {
            }

            public long GetSize()
            {
                lock (Storage)
                {
                    return Storage.Files[Path].Length;
                }
            }

            public Stream OpenRead(CancelToken token)
            {
                return OpenReadStreamLocking(0, -1, token);
            }

            public Stream OpenReadStreamLocking(long offset, long length, CancelToken token)
            {
                lock (Storage)
                {
                    byte[] content = Storage.Files[Path];
                    long count = length < 0 ? content.Length - offset : Math.Min(length, content.Length - offset);
                    return new MemoryStream(content, (int)offset, (int)Math.Max(0, count), false);
                }
            }
        }
    }
}
