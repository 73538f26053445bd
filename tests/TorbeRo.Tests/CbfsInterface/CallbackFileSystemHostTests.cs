using System;
using System.IO;
using System.Linq;
using System.Text;
using CallbackFS;
using TorbeRo.CbfsInterface.Cbfs;
using Xunit;

namespace TorbeRo.Tests.CbfsInterface
{
    public class CallbackFileSystemHostTests
    {
        private const uint Read = 1, Write = 2, ShareAll = 7;

        private static string ReadAll(CallbackFileSystem volume, string path)
        {
            CbFsHandleInfo handle = volume.OpenFile(path, Read, ShareAll);
            var buffer = new byte[100];
            int count = volume.ReadFile(handle, 0, buffer, 0, buffer.Length);
            volume.CloseFile(handle);
            // Only the bytes actually read are decoded; texts longer than 100 bytes come back cut.
            return Encoding.UTF8.GetString(buffer, 0, count);
        }

        [Fact]
        public void MountedDriveListsAndReadsAndUnmounts()
        {
            var drive = new MemoryDrive();
            drive.Add("\\docs", null);
            drive.Add("\\docs\\a.txt", "hello");
            drive.Add("\\docs\\b.txt", "world!");
            var stages = new System.Collections.Generic.List<ProcessingStage>();
            // Records every state the drive passes through, up to and after Unmount.
            drive.CurrentEntryChanged += (s, e) => stages.Add(e.State);

            // Each test mounts its own letter, because FindVolume looks volumes up by letter
            // across the process.
            drive.Mount("Q");
            CallbackFileSystem volume = CallbackFileSystem.FindVolume("Q");
            Assert.Same(drive.Volume, volume);

            var listing = volume.EnumerateDirectory("\\docs", "*");
            // Sorted, because the order of the dictionary behind the listing is not fixed.
            Assert.Equal(new[] { "a.txt", "b.txt" }, listing.Select(e => e.Name).OrderBy(n => n).ToArray());
            // "world!" is 6 UTF-8 bytes.
            Assert.Equal(6, listing.Single(e => e.Name == "b.txt").EndOfFile);
            Assert.Equal("hello", ReadAll(volume, "\\docs\\a.txt"));

            // A second handle shares the first one's context; only the last close is final.
            CbFsHandleInfo first = volume.OpenFile("\\docs\\a.txt", Read, ShareAll);
            CbFsHandleInfo second = volume.OpenFile("\\docs\\a.txt", Read, ShareAll);
            volume.CloseFile(first);
            volume.CloseFile(second);
            // The earlier close is only a release; the last close is reported as "close".
            Assert.Equal(new[] { "release \\docs\\a.txt", "close \\docs\\a.txt" }, drive.Calls.Skip(drive.Calls.Count - 2));

            long total, free;
            volume.GetVolumeSize(out total, out free);
            // The drive reports 1000 total sectors, and the volume gives that same 1000 as its
            // total.
            Assert.Equal(1000, total);

            drive.Unmount();
            // The states must come in this order and end at None.
            Assert.Equal("Start Middle End None", string.Join(" ", stages));
            Assert.False(volume.StoragePresent);
            Assert.Equal(0, volume.MountingPointCount);
            Assert.Null(CallbackFileSystem.FindVolume("Q"));
        }

        [Fact]
        public void MountedDriveCreatesWritesRenamesAndDeletes()
        {
            var drive = new MemoryDrive();
            drive.Mount("R");
            CallbackFileSystem volume = drive.Volume;

            volume.CreateDirectory("\\new");
            CbFsHandleInfo handle = volume.CreateFile("\\new\\f.txt", Write, 0, ShareAll);
            byte[] text = Encoding.UTF8.GetBytes("some text");
            volume.WriteFile(handle, 0, text, 0, text.Length);
            // 9 bytes were written; cutting the end to 4 leaves "some".
            volume.SetEndOfFile(handle, 4);
            volume.CloseFile(handle);
            Assert.Equal("some", ReadAll(volume, "\\new\\f.txt"));

            volume.RenameOrMoveFile("\\new\\f.txt", "\\g.txt");
            Assert.Null(volume.GetFileInfo("\\new\\f.txt"));
            Assert.Equal(4, volume.GetFileInfo("\\g.txt").EndOfFile);

            volume.DeleteFile("\\g.txt");
            // "\new" is empty once its only file has moved out, so it can be deleted.
            volume.DeleteFile("\\new");
            // Only the root, added in the constructor, is left.
            Assert.Equal(new[] { "\\" }, drive.Nodes.Keys.ToArray());
            drive.Unmount();
        }

        [Fact]
        public void CallbackErrorsReachTheDriverAsErrorCodes()
        {
            var drive = new MemoryDrive();
            drive.Add("\\a.txt", "abc");
            drive.Mount("S");
            CallbackFileSystem volume = drive.Volume;
            CbFsHandleInfo handle = volume.OpenFile("\\a.txt", Read, ShareAll);
            Func<Exception, uint> codeOf = fault =>
            {
                drive.ReadFault = fault;
                return Assert.Throws<ECBFSError>(() => volume.ReadFile(handle, 0, new byte[3], 0, 3)).ErrorCode;
            };

            // A missing file maps to 2.
            Assert.Equal(2u, codeOf(new FileNotFoundException()));
            // The HResult 0x80070020 has 0x20 = 32 in its low word, and that is the code the
            // driver gets.
            Assert.Equal(32u, codeOf(new IOException("in use", unchecked((int)0x80070020))));
            // The code comes from the wrapped UnauthorizedAccessException, not from the wrapper.
            Assert.Equal(5u, codeOf(new NotConvertedException(new UnauthorizedAccessException())));
            // An ECBFSError passes through with its own code.
            Assert.Equal(1117u, codeOf(new ECBFSError(1117)));
            // Any other exception maps to 31.
            Assert.Equal(31u, codeOf(new InvalidOperationException()));
            volume.CloseFile(handle);

            drive.RefuseReopen = true;
            // A reopen that returns null reaches the driver as 110.
            Assert.Equal(110u, Assert.Throws<ECBFSError>(() => volume.OpenFile("\\a.txt", Read, ShareAll)).ErrorCode);
            // A path with no node reaches the driver as 2.
            Assert.Equal(2u, Assert.Throws<ECBFSError>(() => volume.OpenFile("\\none", Read, ShareAll)).ErrorCode);
            drive.Unmount();
        }

        [Fact]
        public void FailedMountRemovesMountingPointAndStorage()
        {
            var drive = new MemoryDrive { FailMount = true };
            Assert.Throws<ECBFSError>(() => drive.Mount("T"));
            // After a failed mount, the volume is inactive with no storage and no mounting point
            // left.
            Assert.False(drive.Volume.Active);
            Assert.False(drive.Volume.StoragePresent);
            Assert.Equal(0, drive.Volume.MountingPointCount);
        }

        [Fact]
        public void DriverStatusFollowsInstallAndUninstall()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cbfs-state-" + Guid.NewGuid().ToString("N"));
            // Driver state is kept under this folder; the finally block unsets it so other tests
            // don't see it.
            Environment.SetEnvironmentVariable("CALLBACKFS_STATE_DIR", folder);
            try
            {
                Version version;
                bool reboot;
                Assert.Equal(DriverStatus.NotInstalled, DriverManager.GetVirtualDiskDriverStatus("product", out version));
                DriverManager.InstallVirtualDiskDriver("product", out reboot);
                Assert.Equal(DriverStatus.CurrentVersionInstalled, DriverManager.GetVirtualDiskDriverStatus("product", out version));
                Assert.NotNull(version);
                DriverManager.UninstallVirtualDiskDriver("product", out reboot);
                // After an uninstall, the status is DriverNotInstalled, which differs from
                // NotInstalled before any install.
                Assert.Equal(DriverStatus.DriverNotInstalled, DriverManager.GetVirtualDiskDriverStatus("product", out version));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLBACKFS_STATE_DIR", null);
                Directory.Delete(folder, true);
            }
        }
    }
}
