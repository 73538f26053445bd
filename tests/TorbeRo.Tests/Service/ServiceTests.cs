using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Threading;
using CallbackFS;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.Service;
using Xunit;

namespace TorbeRo.Tests.Service
{
    /// <summary>
    /// The service's jobs change process-wide state (global client options, remoting channels, the
    /// drive registry), so they run alone.
    /// </summary>
    [CollectionDefinition("Service", DisableParallelization = true)]
    public class ServiceCollection
    {
    }

    /// <summary>
    /// The drive service as the program joins it: the start, the UI's remoting calls, a drive over a
    /// local folder account driven through the CallbackFS stand-in, the operations and traffic
    /// details, and the settings watcher. Everything but the start begins behind the licence gate.
    /// </summary>
    [Collection("Service")]
    public class ServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "service-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string store;
        private readonly RemoteServer server = new RemoteServer();
        private readonly List<string> events = new List<string>();
        private readonly PhysicalFileSettings account = new PhysicalFileSettings();
        private readonly List<string> mounted = new List<string>();

        public ServiceTests()
        {
            store = Path.Combine(folder, "store");
            Directory.CreateDirectory(store);
            account.ID = Guid.NewGuid().ToString();
            var accounts = new Accounts();
            accounts.SettingsCollection.Add(account);
            Accounts.Save(accounts, Path.Combine(folder, FileNames.E()));
            MappedDriveManager.Instance.Server = server;
            server.DriveStatusChanged += (id, status) => { lock (events) events.Add(status.ToString()); };
        }

        public void Dispose()
        {
            foreach (string id in mounted)
            {
                MappedDriveManager.Instance.Unmount(id);
            }
            Directory.Delete(folder, true);
        }

        private MappedDriveSettings SaveDrive(string letter, string label)
        {
            var drive = new MappedDriveSettings();
            drive.ID = Guid.NewGuid().ToString();
            drive.DriveLetter = letter;
            drive.Path = store;
            drive.VolumeLabel = label;
            drive.SerialNumber = "1234ABCD";
            drive.AccountID = account.ID;
            drive.MountAtStartup = false;
            SaveDrives(drive);
            mounted.Add(drive.ID);
            return drive;
        }

        private void SaveDrives(params MappedDriveSettings[] drives)
        {
            var file = new MappedDrives();
            file.MappedDriveCollection.AddRange(drives);
            file.CacheOptions.FileCacheDirectory = Path.Combine(folder, "cache");
            MappedDrives.Save(file, Path.Combine(folder, FileNames.e()));
        }

        internal static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Thread.Sleep(25);
            }
            Assert.True(condition());
        }

        private string[] Events()
        {
            lock (events) return events.ToArray();
        }

        [Fact]
        public void StartBringsUpTheRemotingServerThatTheUiReaches()
        {
            StartedService.Server();
            if (ChannelServices.GetChannel("service-tests") == null)
            {
                // The tests project does not reference System.Runtime.Remoting, where the TCP channel is.
                Type tcpClient = Type.GetType("System.Runtime.Remoting.Channels.Tcp.TcpClientChannel, System.Runtime.Remoting, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                ChannelServices.RegisterChannel((IChannel)Activator.CreateInstance(tcpClient, "service-tests", null), false);
            }
            var ui = (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), "tcp://localhost:" + FileNames.L().Port + "/" + FileNames.c());

            // No key is confirmed here, so the gate mounts nothing at start.
            Assert.False(ui.IsLicensed);
            Assert.Equal(TrialInfo.NotStarted, ui.TrialStatus);
            Assert.Equal(DriveStatus.Unmounted, ui.GetDriveStatus("any").DriveStatus);
        }

        [Fact]
        public void UiMountsUnmountsAndRemountsADriveAndHearsItsStatus()
        {
            MappedDriveSettings drive = SaveDrive("T", "Local");
            var messages = new List<string>();
            server.MessageArrived += m => messages.Add(m);

            server.MountDrive(folder, drive.ID);
            Assert.Equal(DriveStatus.Mounted, server.GetDriveStatus(drive.ID).DriveStatus);
            Assert.NotNull(CallbackFileSystem.FindVolume("T"));

            server.UnmountDrive(drive.ID);
            Assert.Equal(DriveStatus.Unmounted, server.GetDriveStatus(drive.ID).DriveStatus);
            Assert.Null(CallbackFileSystem.FindVolume("T"));
            Assert.Single(messages);

            server.MountDrive(folder, drive.ID);
            Assert.Equal(DriveStatus.Mounted, server.GetDriveStatus(drive.ID).DriveStatus);
            Assert.Equal(new[] { "Mounting", "Mounted", "Unmounting", "Unmounted", "Mounting", "Mounted" }, Events());

            // A drive the file does not hold is told to the UI, not mounted.
            server.MountDrive(folder, "no-such-drive");
            Assert.Equal(2, messages.Count);
        }

        [Fact]
        public void OperationsListShowsQueuedTransfersOfTheKindsItTracks()
        {
            File.WriteAllText(Path.Combine(store, "blob.txt"), "blob");
            StartedService.QueueBlobDownload(account, Path.Combine(store, "blob.txt"), folder);

            // A finished operation stays listed a while, so an earlier test's may be listed too.
            WaitFor(() => server.GetOperationsList().Any(o => o.Destination == folder));
            Assert.Equal(OperationType.AZDownload, server.GetOperationsList().Single(o => o.Destination == folder).CommandType);
        }

        [Fact]
        public void TrafficDetailsCountRequestsUntilReset()
        {
            server.ResetTrafficDetails();
            RequestStatistics.Instance.RecordSuccess("GET");
            RequestStatistics.Instance.RecordFailure("PUT");
            RequestStatistics.Instance.RecordSuccess("OPTIONS");

            TrafficDetails details = server.GetTrafficDetails();
            Assert.Equal(1, details.GetRequestsSuccess);
            Assert.Equal(1, details.PutRequestsFailed);
            Assert.Equal(1, details.OtherRequestsSuccess);

            server.ResetTrafficDetails();
            details = server.GetTrafficDetails();
            Assert.Equal(0, details.GetRequestsSuccess + details.PutRequestsFailed + details.OtherRequestsSuccess);
        }

        [Fact]
        public void SettingsWatcherRemountsAChangedDriveAndUnmountsARemovedOne()
        {
            MappedDriveSettings drive = SaveDrive("V", "Before");
            server.MountDrive(folder, drive.ID);
            var watcher = new MappedDriveWatcher(folder, server);
            lock (events) events.Clear();

            drive.VolumeLabel = "After";
            SaveDrives(drive);
            WaitFor(() => Events().Length == 4);
            Assert.Equal(new[] { "Unmounting", "Unmounted", "Mounting", "Mounted" }, Events());

            SaveDrives();
            WaitFor(() => server.GetDriveStatus(drive.ID).DriveStatus == DriveStatus.Unmounted);
            Assert.Null(CallbackFileSystem.FindVolume("V"));
            GC.KeepAlive(watcher);
        }
    }

    /// <summary>
    /// The service started once in the test process, as mono-service starts it: a process publishes
    /// one remoting server, which the start test and the options program's tests reach. Mono's IPC
    /// channel cannot be secured, so the service settings choose the TCP channel first. The start
    /// sets process-wide client options; the other parts' tests get theirs back.
    /// </summary>
    internal static class StartedService
    {
        private static RemoteServer server;
        private static bool tracking;

        internal static RemoteServer Server()
        {
            lock (typeof(StartedService))
            {
                return server ?? (server = Start());
            }
        }

        private static RemoteServer Start()
        {
            FileNames.L().Channel = "tcp";
            GlobalOptions options = ClientEnvironment.Instance().GetGlobalOptions();
            int retries = options.GeneralOptions.RetryAttempts, delay = options.GeneralOptions.TimeBetweenRetryAttempts, threads = options.AdvancedOptions.ThreadCount;
            bool raw = options.AdvancedOptions.DoNotDecompressDecrypt, parallel = options.AdvancedOptions.UseParallelUpload;
            try
            {
                // ServiceHost is named by reflection: the tests project does not reference System.ServiceProcess.
                Type hostType = typeof(RemoteServer).Assembly.GetType("ServiceHost");
                object host = Activator.CreateInstance(hostType);
                hostType.GetMethod("StartService").Invoke(host, null);
                System.Reflection.FieldInfo remote = hostType.GetField("remoteServer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                ServiceTests.WaitFor(() => remote.GetValue(host) != null && FileNames.L().Port != 0);
                return (RemoteServer)remote.GetValue(host);
            }
            finally
            {
                options.GeneralOptions.RetryAttempts = retries;
                options.GeneralOptions.TimeBetweenRetryAttempts = delay;
                options.AdvancedOptions.ThreadCount = threads;
                options.AdvancedOptions.DoNotDecompressDecrypt = raw;
                options.AdvancedOptions.UseParallelUpload = parallel;
            }
        }

        /// <summary>
        /// Stands for a transfer command of a kind the operations list shows (an Azure download).
        /// </summary>
        private class BlobDownload : TorbeRo.Client.Command.CommandTypes.AzureDownloadCommand
        {
            public BlobDownload(CloudNode source, StorageFolder destination) : base(source, destination)
            {
            }

            public override TorbeRo.Client.Command.CommandType CommandKind()
            {
                return TorbeRo.Client.Command.CommandType.Copy;
            }

            protected override void Execute()
            {
            }
        }

        /// <summary>
        /// Queues a transfer in the job queue whose operations the service tracks behind the licence
        /// gate. On a thread of its own, off the caller's synchronization context: the job queue's
        /// workers, made on first use, would post their events to it.
        /// </summary>
        internal static void QueueBlobDownload(Settings account, string file, string destinationFolder)
        {
            var queueing = new Thread(() =>
            {
                lock (typeof(StartedService))
                {
                    if (!tracking)
                    {
                        OperationTracker.Instance.Subscribe();
                        tracking = true;
                    }
                }
                CommandQueueManager queue = JobQueue.GetInstance().CreateEmptyItem(true, true);
                queue.Pause();
                queue.Resume();
                queue.Enqueue(new List<QueueItem>
                {
                    new QueueItem(new BlobDownload(new LocalFile(account, file), new LocalFolder(account, destinationFolder)), false)
                });
            });
            queueing.Start();
            queueing.Join();
        }
    }
}
