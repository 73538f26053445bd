using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CallbackFS;
using TorbeRo.Drive.Options;
using Xunit;

namespace TorbeRo.Tests.Drive
{
    /// <summary>
    /// The drive as the service mounts it (MountedDrive over a storage), driven through the
    /// CallbackFS stand-in as the driver would.
    /// </summary>
    public class MountedDriveTests : IDisposable
    {
        private const uint Read = 1, Write = 2, ShareAll = 7;

        private readonly string cacheFolder = Path.Combine(Path.GetTempPath(), "drive-tests-" + Guid.NewGuid().ToString("N"));
        private readonly MemoryStorage storage = new MemoryStorage();
        private readonly MountedDrive drive;

        public MountedDriveTests()
        {
            var cache = new CacheOptions();
            cache.FileCacheDirectory = cacheFolder;
            drive = new MountedDrive(storage, "/", cache, 0x1234ABCD, "Cloud");
        }

        public void Dispose()
        {
            if (drive.f() == DriveStatus.Mounted)
            {
                drive.g();
            }
            drive.Dispose();
            if (Directory.Exists(cacheFolder))
            {
                Directory.Delete(cacheFolder, true);
            }
        }

        private CallbackFileSystem Mount(string letter)
        {
            drive.d(letter);
            return CallbackFileSystem.FindVolume(letter);
        }

        private static string ReadAll(CallbackFileSystem volume, string path)
        {
            CbFsHandleInfo handle = volume.OpenFile(path, Read, ShareAll);
            var buffer = new byte[100];
            int count = volume.ReadFile(handle, 0, buffer, 0, buffer.Length);
            volume.CloseFile(handle);
            return Encoding.UTF8.GetString(buffer, 0, count);
        }

        private static string[] Names(CallbackFileSystem volume, string folder)
        {
            return volume.EnumerateDirectory(folder, "*").Select(e => e.Name).OrderBy(n => n).ToArray();
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(25);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The store's path separator is StringTable.GetString16(), a hidden string whose text the
        /// repository lacks; its placeholder refuses every path below the root.
        /// </summary>
        private const string SeparatorPlaceholder = "StringTable.GetString16 returns its placeholder; the store refuses paths below the root";

        [Fact]
        public void MountAndUnmountReportTheirStatuses()
        {
            var seen = new List<DriveStatus>();
            drive.A((sender, e) => seen.Add(e.A()));

            CallbackFileSystem volume = Mount("R");
            long total, free;
            volume.GetVolumeSize(out total, out free);
            drive.g();

            Assert.Equal(5629499534213120L / 512, total);
            Assert.Equal(new[] { DriveStatus.Mounting, DriveStatus.Mounted, DriveStatus.Unmounting, DriveStatus.Unmounted }, seen.ToArray());
        }

        [Fact]
        public void StorageErrorsReachTheCallerAsFileSystemErrors()
        {
            storage.ListFault = new TorbeRo.Base.Exceptions.Status403Exception("denied");
            CallbackFileSystem volume = Mount("R");

            ECBFSError error = Assert.Throws<ECBFSError>(() => volume.EnumerateDirectory("\\", "*"));
            Assert.Equal(5u, error.ErrorCode);

            // A listing that failed is read again the next time.
            storage.ListFault = null;
            Assert.Empty(Names(volume, "\\"));
        }

        [Fact]
        public void FolderListingIsServedFromTheCacheUntilItExpires()
        {
            storage.AddFile("/a.txt", "a");
            var cache = new CacheOptions();
            cache.FileCacheDirectory = cacheFolder;
            cache.FolderCacheExpirationTime = TimeSpan.FromMilliseconds(300);
            using (var quick = new MountedDrive(storage, "/", cache, 1, "Quick"))
            {
                quick.d("S");
                CallbackFileSystem volume = CallbackFileSystem.FindVolume("S");

                Assert.Equal(new[] { "a.txt" }, Names(volume, "\\"));
                storage.AddFile("/b.txt", "b");
                Assert.Equal(new[] { "a.txt" }, Names(volume, "\\"));
                Assert.Equal(1, storage.Listings);

                Thread.Sleep(400);
                Assert.Equal(new[] { "a.txt", "b.txt" }, Names(volume, "\\"));
                Assert.Equal(2, storage.Listings);
                quick.g();
            }
        }

        [Fact(Skip = SeparatorPlaceholder)]
        public void ChangedFileKeepsItsStoredContent()
        {
            storage.AddFile("/docs/f.txt", "abc");
            CallbackFileSystem volume = Mount("R");

            CbFsHandleInfo handle = volume.OpenFile("\\docs\\f.txt", Write, ShareAll);
            byte[] more = Encoding.UTF8.GetBytes("def");
            // As the driver does, the file is lengthened before a write past its end.
            volume.SetEndOfFile(handle, 6);
            volume.WriteFile(handle, 3, more, 0, more.Length);
            volume.CloseFile(handle);

            WaitFor(() => storage.Text("/docs/f.txt") == "abcdef");
            Assert.Equal("abcdef", ReadAll(volume, "\\docs\\f.txt"));
        }

        [Fact(Skip = SeparatorPlaceholder)]
        public void ListsReadsWritesAndChangesTheStorage()
        {
            storage.AddFile("/docs/a.txt", "hello");
            storage.AddFile("/docs/b.txt", "world!");
            storage.AddFile("/other/x.txt", "x");
            CallbackFileSystem volume = Mount("R");
            Assert.Equal(DriveStatus.Mounted, drive.f());

            Assert.Equal(new[] { "docs", "other" }, Names(volume, "\\"));
            Assert.Equal(new[] { "a.txt", "b.txt" }, Names(volume, "\\docs"));
            Assert.Equal(6, volume.GetFileInfo("\\docs\\b.txt").EndOfFile);
            Assert.Equal("hello", ReadAll(volume, "\\docs\\a.txt"));

            // A new file is stored once it is closed.
            CbFsHandleInfo created = volume.CreateFile("\\docs\\new.txt", Write, 0x80, ShareAll);
            byte[] content = Encoding.UTF8.GetBytes("fresh");
            volume.SetEndOfFile(created, content.Length);
            volume.WriteFile(created, 0, content, 0, content.Length);
            volume.CloseFile(created);
            WaitFor(() => storage.Text("/docs/new.txt") == "fresh");
            Assert.Equal("fresh", ReadAll(volume, "\\docs\\new.txt"));

            volume.CreateDirectory("\\docs\\sub");
            Assert.Contains("sub", Names(volume, "\\docs"));

            volume.RenameOrMoveFile("\\docs\\a.txt", "\\docs\\c.txt");
            Assert.Equal("hello", storage.Text("/docs/c.txt"));
            Assert.Null(storage.Text("/docs/a.txt"));

            volume.RenameOrMoveFile("\\docs\\b.txt", "\\other\\b.txt");
            Assert.Equal("world!", storage.Text("/other/b.txt"));
            Assert.Equal(new[] { "b.txt", "x.txt" }, Names(volume, "\\other"));

            volume.RenameOrMoveFile("\\other", "\\moved");
            Assert.Equal("x", storage.Text("/moved/x.txt"));
            Assert.Equal(new[] { "docs", "moved" }, Names(volume, "\\"));

            volume.DeleteFile("\\docs\\c.txt");
            Assert.Null(storage.Text("/docs/c.txt"));
            volume.DeleteFile("\\docs\\sub");
            Assert.Equal(new[] { "new.txt" }, Names(volume, "\\docs"));

            drive.g();
            Assert.Equal(DriveStatus.Unmounted, drive.f());
            Assert.Null(CallbackFileSystem.FindVolume("R"));
        }
    }
}
