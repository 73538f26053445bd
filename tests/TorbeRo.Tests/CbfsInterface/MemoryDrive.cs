using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CallbackFS;

namespace TorbeRo.Tests.CbfsInterface
{
    /// <summary>
    /// A small drive over CallbackFileSystemHost that keeps its files in memory; the tests drive it
    /// through the CallbackFS stand-in as the driver would.
    /// </summary>
    internal class MemoryDrive : CallbackFileSystemHost
    {
        /// <summary>
        /// An entry is keyed by its full backslash path; the root is "\".
        /// </summary>
        internal class Node : IEntry
        {
            public string Path;
            public bool IsDirectory;
            public byte[] Data = new byte[0];

            public ItemMetadata GetInfo()
            {
                var info = new ItemMetadata();
                info.IsDirectory = IsDirectory;
                info.Attributes = IsDirectory ? FileAttributes.Directory : FileAttributes.Archive;
                info.Length = Data.Length;
                // The allocation size is the exact length, not rounded up.
                info.AllocationSize = Data.Length;
                return info;
            }

            public string GetDisplayName()
            {
                // For example, "\docs\a.txt" gives "a.txt", and the root "\" gives an empty name.
                return Path.Substring(Path.LastIndexOf('\\') + 1);
            }
        }

        /// <summary>
        /// Keys are full paths; the constructor always adds the root "\".
        /// </summary>
        public readonly Dictionary<string, Node> Nodes = new Dictionary<string, Node>();
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// When this is set, every read throws it, so tests can see how each exception maps.
        /// </summary>
        public Exception ReadFault;
        /// <summary>
        /// When set, every reopen fails with a null context.
        /// </summary>
        public bool RefuseReopen;
        /// <summary>
        /// When set, ReleaseVolume throws during mount.
        /// </summary>
        public bool FailMount;

        public MemoryDrive() : base(false)
        {
            Nodes["\\"] = new Node { Path = "\\", IsDirectory = true };
        }

        public CallbackFileSystem Volume { get { return FileSystem; } }

        /// <summary>
        /// A null text makes a directory with empty data; any node already at that path is
        /// replaced.
        /// </summary>
        public void Add(string path, string text)
        {
            Nodes[path] = new Node { Path = path, IsDirectory = text == null, Data = text == null ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(text) };
        }

        private IEnumerable<Node> Children(string directory)
        {
            // The trailing backslash keeps "\docsX\y" out of "\docs"; the root already ends in
            // one.
            string prefix = directory == "\\" ? "\\" : directory + "\\";
            // Only direct children match: "\docs\a.txt" does, but "\docs\sub\x" has another
            // backslash after the prefix. The root is excluded, since its own path matches the
            // prefix.
            return Nodes.Values.Where(n => n.Path != "\\" && n.Path.StartsWith(prefix) && n.Path.IndexOf('\\', prefix.Length) < 0);
        }

        protected override IEntry FindEntryByPath(string fileName)
        {
            Node node;
            // Null means no such entry.
            return Nodes.TryGetValue(fileName, out node) ? node : null;
        }

        protected override object CreateFileHandle(string fileName, uint desiredAccess, uint fileAttributes, uint shareMode)
        {
            // Replaces any existing node at that path; the returned node becomes the handle's
            // context.
            Node node = new Node { Path = fileName, IsDirectory = IsDirectoryAccess(fileAttributes) };
            Nodes[fileName] = node;
            return node;
        }

        protected override object ReopenFileHandle(string fileName, uint desiredAccess, uint shareMode, object context)
        {
            Node node;
            // An existing context is reused, so a second handle on an open file shares the first
            // one's node. A missing path gives null.
            return RefuseReopen ? null : context ?? (Nodes.TryGetValue(fileName, out node) ? node : null);
        }

        protected override void HandleOpenedFile(CbFsFileInfo fileInfo, object context, bool close)
        {
            // close is true only for the last handle; earlier closes are logged as "release".
            Calls.Add((close ? "close " : "release ") + fileInfo.FileName);
        }

        protected override int ReadFileData(CbFsFileInfo fileInfo, object context, long position, byte[] buffer, int bytesToRead)
        {
            // The fault is thrown before any data is touched.
            if (ReadFault != null) throw ReadFault;
            byte[] data = ((Node)context).Data;
            // Clamped to the bytes left: 5 bytes, position 3 and a request of 100 give 2; a
            // position past the end gives 0.
            int count = (int)Math.Max(0, Math.Min(bytesToRead, data.Length - position));
            // Data always goes to the start of the buffer.
            Array.Copy(data, position, buffer, 0, count);
            return count;
        }

        protected override int WriteFileData(CbFsFileInfo fileInfo, object context, long position, byte[] buffer, int bytesToWrite)
        {
            Node node = (Node)context;
            // Grows to exactly the end of the write. For example, 4 bytes with a write of 3 at
            // position 10 gives 13, and bytes 4 to 9 stay zero.
            if (position + bytesToWrite > node.Data.Length) Array.Resize(ref node.Data, (int)position + bytesToWrite);
            Array.Copy(buffer, 0, node.Data, position, bytesToWrite);
            return bytesToWrite;
        }

        protected override void SetFileLength(CbFsFileInfo fileInfo, object context, long endOfFile)
        {
            // A shorter length truncates; a longer one pads with zeros.
            Array.Resize(ref ((Node)context).Data, (int)endOfFile);
        }

        protected override ItemMetadata FindFileEntry(CbFsFileInfo directoryInfo, ref object context, string searchMask, bool restartEnumeration, out string foundName)
        {
            // The children are copied to a list so that changes to Nodes during a listing can't
            // break the enumerator.
            if (restartEnumeration || context == null) context = Children(directoryInfo.FileName).ToList().GetEnumerator();
            // List<Node>.Enumerator is a struct, so the cast unboxes a copy.
            var items = (List<Node>.Enumerator)context;
            bool more = items.MoveNext();
            // The advanced copy is boxed back; without this, every call would unbox the unmoved
            // original and return the same first entry.
            context = items;
            // A null name and null info end the listing.
            foundName = more ? items.Current.GetDisplayName() : null;
            return more ? items.Current.GetInfo() : null;
        }

        protected override void PopulateDirectory(CbFsFileInfo directoryInfo, object context)
        {
            Calls.Add("end listing " + directoryInfo.FileName);
        }

        protected override bool IsEmptyDirectory(string fileName)
        {
            // A directory is empty when it has no direct children.
            return !Children(fileName).Any();
        }

        protected override bool IsFileDeletable(CbFsFileInfo fileInfo)
        {
            return true;
        }

        // The host hands the driver's delete to ReadFileInfo.
        protected override void ReadFileInfo(CbFsFileInfo fileInfo, object context)
        {
            Nodes.Remove(fileInfo.FileName);
        }

        protected override void SetFileTarget(CbFsFileInfo fileInfo, string newFileName)
        {
            // The node is re-keyed and its Path updated, so GetDisplayName follows the new name.
            Node node = Nodes[fileInfo.FileName];
            // Removing before adding keeps the node when the old and new names are the same.
            Nodes.Remove(node.Path);
            node.Path = newFileName;
            Nodes[newFileName] = node;
        }

        protected override VolumeInfo GetVolumeSizeInfo()
        {
            // Tests read back the 1000 total.
            return new VolumeInfo { TotalSectors = 1000, FreeSectors = 400 };
        }

        protected override string GetVolumeLabel()
        {
            return "Memory";
        }

        protected override void ReleaseVolume()
        {
            // Runs during Mount; a throw here must leave no mounting point or storage, as the
            // failed-mount test checks.
            Calls.Add("mounted");
            if (FailMount) throw new IOException("mount failed");
        }

        protected override void FinishUnmount()
        {
            Calls.Add("unmounted");
        }

        protected override void PrepareVolume() { }
        protected override void AssignFileContext(CbFsFileInfo fileInfo, object context) { }
        protected override string GetFileNameById(long fileId) { return null; }
        protected override void GetFileSecurityData(CbFsFileInfo fileInfo, object context, uint securityInformation, IntPtr securityDescriptor, uint length, ref uint lengthNeeded) { }
        protected override uint GetVolumeId() { return 1; }
        protected override void CloseVolume() { }
        protected override void SetFileSize(CbFsFileInfo fileInfo, object context, long allocationSize) { }
        protected override void SetFileTimes(CbFsFileInfo fileInfo, object context, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, uint attributes) { }
        protected override void SetFileSecurityData(CbFsFileInfo fileInfo, object context, uint securityInformation, IntPtr securityDescriptor, uint length) { }
        protected override void DeleteFileEntry(string name) { }
        protected override void EjectStorage() { }
    }
}
