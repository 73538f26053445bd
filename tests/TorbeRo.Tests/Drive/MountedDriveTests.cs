using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CallbackFS;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Tests.OpenStackClient;
using Xunit;

namespace TorbeRo.Tests.Drive
{
    /// <summary>
    /// The drive as the service mounts it: a MountedDrive over the drive handler of an OpenStack
    /// account against stubs/SwiftServer, driven through the CallbackFS stand-in as the driver would.
    /// The drive's path separator (006 StringTable.GetString16) is a placeholder that refuses every
    /// path below the root, so the drive serves its root only.
    /// </summary>
    public class MountedDriveTests : IClassFixture<SwiftServerFixture>, IDisposable
    {
        private readonly SwiftServerFixture server;
        private readonly CacheOptions cache = new CacheOptions();
        private MountedDrive drive;

        public MountedDriveTests(SwiftServerFixture server)
        {
            this.server = server;
            // Each test instance gets its own cache folder, so cached files never carry over
            // between tests. Dispose deletes the folder.
            cache.FileCacheDirectory = Path.Combine(Path.GetTempPath(), "drive-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            // Dismount is called only if the drive is still mounted, because a test may have
            // dismounted it already. Every test mounts, so drive is set here.
            if (drive.GetStatus() == DriveStatus.Mounted)
            {
                drive.Dismount();
            }
            drive.Dispose();
            if (Directory.Exists(cache.FileCacheDirectory))
            {
                Directory.Delete(cache.FileCacheDirectory, true);
            }
        }

        private CallbackFileSystem Mount(string rootPath, string letter, EventHandler<DriveStatusEventArgs> statuses = null)
        {
            // Each call replaces drive, so a test mounts once and Dispose cleans up only that
            // drive.
            drive = new MountedDrive(new OpenStackDriveHandler(server.Account(OpenStackSettings.AuthTypes.Standard, "testing")), rootPath, cache, 0x1234ABCD, "Cloud");
            if (statuses != null)
            {
                // The handler is attached before MountAt so that the Mounting status is seen too.
                drive.AddStatusChanged(statuses);
            }
            drive.MountAt(letter);
            return CallbackFileSystem.FindVolume(letter);
        }

        private static string[] Names(CallbackFileSystem volume)
        {
            return volume.EnumerateDirectory("\\", "*").Select(e => e.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void MountedDriveListsTheAccountsContainersAndReportsItsStatuses()
        {
            var seen = new List<DriveStatus>();
            CallbackFileSystem volume = Mount("", "R", (sender, e) => seen.Add(e.GetStatus()));

            Assert.Contains("list-a", Names(volume));
            long total, free;
            volume.GetVolumeSize(out total, out free);
            Assert.Equal(5629499534213120L / 512, total);

            drive.Dismount();
            Assert.Null(CallbackFileSystem.FindVolume("R"));
            // One of each status, in this order.
            Assert.Equal(new[] { DriveStatus.Mounting, DriveStatus.Mounted, DriveStatus.Unmounting, DriveStatus.Unmounted }, seen.ToArray());
        }

        [Fact]
        public void MissingStorageFolderReachesTheCallerAsNotFound()
        {
            CallbackFileSystem volume = Mount("no-such-container", "R");

            // ERROR_PATH_NOT_FOUND: the handler throws DirectoryNotFoundException for a folder the storage lacks.
            Assert.Equal(3u, Assert.Throws<ECBFSError>(() => Names(volume)).ErrorCode);
        }

        [Fact]
        public void FolderListingIsServedFromTheCacheUntilItExpires()
        {
            // Files are written through the account, not through the drive, so the drive learns of
            // b.txt only from a new listing.
            var account = new CloudProvider(server.Account(OpenStackSettings.AuthTypes.Standard, "testing"));
            Func<string, IOFile> write = name =>
            {
                IOFile file = account.ResolveItem("list-b/" + name, false);
                file.WriteSmartStream(new MemoryStream(Encoding.UTF8.GetBytes(name)), name.Length, DateTime.UtcNow, null);
                return file;
            };
            write("a.txt");
            // Set before mounting, so the drive uses the 300 ms expiry.
            cache.FolderCacheExpirationTime = TimeSpan.FromMilliseconds(300);
            CallbackFileSystem volume = Mount("list-b", "S");

            Assert.Equal(new[] { "a.txt" }, Names(volume));
            write("b.txt");
            // b.txt exists but is not listed yet, because the folder listing is still cached.
            Assert.Equal(new[] { "a.txt" }, Names(volume));

            // 400 ms is past the 300 ms expiry, so the next listing reaches the server.
            Thread.Sleep(400);
            Assert.Equal(new[] { "a.txt", "b.txt" }, Names(volume));
        }
    }
}
