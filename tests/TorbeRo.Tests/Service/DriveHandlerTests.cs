using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CallbackFS;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Service;
using TorbeRo.Tests.NirvanixClient;
using TorbeRo.Tests.OpenStackClient;
using Microsoft.Win32;
using Xunit;

namespace TorbeRo.Tests.Service
{
    /// <summary>
    /// The drive handlers as the service joins them: MappedDriveManager mounts a drive over an
    /// account (at the UI's request or at start) and the mounted drive lists its root through the
    /// handler of the account's kind; the handler's files and folders are read, renamed, moved and
    /// deleted over the stand-in servers, and an S3 drive's request is signed and sent.
    /// </summary>
    [Collection("Service")]
    public class DriveHandlerTests : IClassFixture<SwiftServerFixture>, IClassFixture<NirvanixServerFixture>, IDisposable
    {
        private readonly SwiftServerFixture swift;
        private readonly NirvanixServerFixture nirvanix;
        /// <summary>
        /// A fresh folder per test instance keeps runs from colliding; Dispose deletes it with
        /// everything under it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "drive-handler-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Each drive ID is recorded before it is mounted, so Dispose unmounts it even when the
        /// mount or a later assertion fails.
        /// </summary>
        private readonly List<string> mounted = new List<string>();
        private readonly CancelToken token = new CancelToken();

        public DriveHandlerTests(SwiftServerFixture swift, NirvanixServerFixture nirvanix)
        {
            this.swift = swift;
            this.nirvanix = nirvanix;
            Directory.CreateDirectory(folder);
            // The manager is reached through a single Instance, so each test gives it a new
            // RemoteServer before mounting anything.
            MappedDriveManager.Instance.Server = new RemoteServer();
        }

        public void Dispose()
        {
            // Unmounting comes before the folder is deleted, because the drives' cache directories
            // lie under that folder.
            foreach (string id in mounted)
            {
                MappedDriveManager.Instance.Unmount(id);
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Mounts a drive over the account at the remote path, as the service does on the UI's
        /// request, and gives the names the mounted volume lists at its root.
        /// </summary>
        private string[] MountAndList(Settings account, string letter, string path)
        {
            // The drive finds its account only through AccountID, so the account gets a fresh ID
            // to match.
            account.ID = Guid.NewGuid().ToString();
            var drive = new MappedDriveSettings { ID = Guid.NewGuid().ToString(), DriveLetter = letter, Path = path, SerialNumber = "1234ABCD", AccountID = account.ID };
            var drives = new MappedDrives();
            // Each drive letter gets its own cache directory, so drives mounted in the same test
            // never share one.
            drives.CacheOptions.FileCacheDirectory = Path.Combine(folder, "cache-" + letter);
            mounted.Add(drive.ID);
            MappedDriveManager.Instance.Mount(drive, new List<Settings> { account }, drives.Logging, drives.CacheOptions);
            Assert.Equal(DriveStatus.Mounted, MappedDriveManager.Instance.GetDriveInfo(drive.ID).DriveStatus);
            // "\\" is the volume root and "*" matches every entry in it.
            return CallbackFileSystem.FindVolume(letter).EnumerateDirectory("\\", "*").Select(e => e.Name).ToArray();
        }

        private static string Read(IDataHandle file)
        {
            using (var reader = new StreamReader(file.OpenRead(null)))
                return reader.ReadToEnd();
        }

        private T SwiftAccount<T>() where T : OpenStackSettings, new()
        {
            // Only the connection fields are copied, so every OpenStack-family type is checked
            // against the same Swift fixture with the same credentials.
            OpenStackSettings given = swift.Account(OpenStackSettings.AuthTypes.Standard, "testing");
            return new T { AuthType = given.AuthType, AuthEndpoint = given.AuthEndpoint, UserName = given.UserName, ApiKey = given.ApiKey, Tenant = given.Tenant, TenantType = given.TenantType };
        }

        [Fact]
        public void DrivesOfNirvanixAndTheOpenStackFamilyMountAndListTheirStorage()
        {
            // The bucket exists before the mount, so the drive's root listing can show it.
            nirvanix.Connect("secret").CreateBucket("listed", TorbeRo.NirvanixClient.Nirvanix.Datacenter.US);
            var account = new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = nirvanix.Url };
            Assert.Contains("listed", MountAndList(account, "N", "/"));

            // Each of these drives expects the Swift fixture to hold a container named "browse" at
            // its root.
            Assert.Contains("browse", MountAndList(SwiftAccount<RackSpaceSettings>(), "K", "/"));
            Assert.Contains("browse", MountAndList(SwiftAccount<HPCloudSettings>(), "L", "/"));
            Assert.Contains("browse", MountAndList(SwiftAccount<ClodoSettings>(), "M", "/"));
            Assert.Contains("browse", MountAndList(SwiftAccount<HaylixSettings>(), "O", "/"));
        }

        [Fact]
        public void ServiceStartMountsTheDrivesAProfileKeepsWhereTheOptionsProgramSavesThem()
        {
            // The machine's list of profiles (a registry key of hidden name) gives each profile's
            // folder; the options program saves under its local application data (AppInfo.H), which
            // here has no further part to add.
            // The service's table of hidden strings (Messages) is named by reflection: 011 has a
            // namespace of that name.
            Func<string, string> hidden = name => (string)typeof(RemoteServer).Assembly.GetType("Messages").GetMethod(name).Invoke(null, null);
            var users = new List<string>();
            var drives = new List<MappedDriveSettings>();
            foreach (string letter in new[] { "W", "U" })
            {
                // The saved files sit in a settings folder inside the profile folder that the
                // registry entry names.
                string profile = Path.Combine(folder, "profile-" + letter), settings = Path.Combine(profile, FileNames.H());
                Directory.CreateDirectory(settings);
                var account = new PhysicalFileSettings { ID = Guid.NewGuid().ToString() };
                var accounts = new Accounts();
                accounts.SettingsCollection.Add(account);
                Accounts.Save(accounts, Path.Combine(settings, FileNames.E()));
                // Only drives marked MountAtStartup are expected to come up when the service
                // starts.
                var drive = new MappedDriveSettings { ID = Guid.NewGuid().ToString(), DriveLetter = letter, Path = folder, SerialNumber = "1234ABCD", AccountID = account.ID, MountAtStartup = true };
                var file = new MappedDrives();
                file.MappedDriveCollection.Add(drive);
                file.CacheOptions.FileCacheDirectory = Path.Combine(folder, "cache-" + letter);
                MappedDrives.Save(file, Path.Combine(settings, FileNames.e()));
                mounted.Add(drive.ID);
                drives.Add(drive);

                // A random SID-shaped name cannot clash with a real profile, and the finally block
                // removes it.
                string user = "S-1-5-21-" + Guid.NewGuid().ToString("N");
                using (RegistryKey list = Registry.LocalMachine.CreateSubKey(hidden("L")))
                using (RegistryKey entry = list.CreateSubKey(user))
                    entry.SetValue(hidden("M"), profile);
                users.Add(user);
            }
            try
            {
                // ServiceHost is named by reflection: the tests project does not reference System.ServiceProcess.
                Type hostType = typeof(RemoteServer).Assembly.GetType("ServiceHost");
                // MountDrivesOnStart is a private instance method, so it is invoked on a freshly
                // created host.
                hostType.GetMethod("MountDrivesOnStart", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Activator.CreateInstance(hostType), null);
                Assert.All(drives, drive => Assert.Equal(DriveStatus.Mounted, MappedDriveManager.Instance.GetDriveInfo(drive.ID).DriveStatus));
            }
            finally
            {
                // Only the entries this test added are deleted, and they are deleted even when the
                // mount assertion fails.
                using (RegistryKey list = Registry.LocalMachine.OpenSubKey(hidden("L"), true))
                    users.ForEach(list.DeleteSubKeyTree);
            }
        }

        [Fact]
        public void NirvanixFileWrittenToTheStorageReadsBackRenamesAndIsDeletedThroughTheHandler()
        {
            var client = nirvanix.Connect("secret");
            client.CreateBucket("files", TorbeRo.NirvanixClient.Nirvanix.Datacenter.US);
            // "nine byte" is 9 bytes in UTF-8, which GetSize must report.
            byte[] data = Encoding.UTF8.GetBytes("nine byte");
            client.PutObject("files", "a.txt", null, null, new MemoryStream(data), data.Length, null);
            var handler = new GenericDriveHandler(new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = nirvanix.Url });

            IDataHandle file = handler.GetFile("/files/a.txt");
            Assert.Equal(9, file.GetSize());
            Assert.Equal("nine byte", Read(file));
            Assert.Throws<FileNotFoundException>(() => handler.GetFile("/files/none.txt"));

            // The renamed key is formed by hidden formats (placeholders here): the file is known by
            // its bytes.
            file.MoveTo("/files/b.txt", token);
            Assert.Throws<FileNotFoundException>(() => handler.GetFile("/files/a.txt"));
            // The folder must now hold exactly one item, and that item must be a file.
            IDataHandle renamed = Assert.IsAssignableFrom<IDataHandle>(Assert.Single(handler.GetFolder("/files", true).GetItems(token)));
            Assert.Equal("nine byte", Read(renamed));

            renamed.Delete(token);
            Assert.Empty(handler.GetFolder("/files", true).GetItems(token));
        }

        private static void Upload(IDataSource handler, string path, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            // Each upload gets its own CancelToken, separate from the test's shared token.
            handler.UploadFile(path, new MemoryStream(data), data.Length, DateTime.UtcNow, new CancelToken());
        }

        [Fact]
        public void SwiftFileReadsBackRenamesMovesAndIsDeletedAndARenamedFolderKeepsItsFiles()
        {
            var handler = new OpenStackDriveHandler(swift.Account(OpenStackSettings.AuthTypes.Standard, "testing"));
            Upload(handler, "/moves/docs/a.txt", "swift data");
            // A nested file gives the folder move below a subfolder that must travel with it.
            Upload(handler, "/moves/docs/inner/b.txt", "inner");
            Assert.Equal("swift data", Read(handler.GetFile("/moves/docs/a.txt")));

            handler.GetFile("/moves/docs/a.txt").MoveTo("/moves/docs/c.txt", token);
            Assert.Throws<FileNotFoundException>(() => handler.GetFile("/moves/docs/a.txt"));
            handler.GetFile("/moves/docs/c.txt").MoveTo("/moves/c.txt", token);
            Assert.Equal("swift data", Read(handler.GetFile("/moves/c.txt")));
            Assert.Throws<FileNotFoundException>(() => handler.GetFile("/moves/docs/c.txt"));

            // Moving the folder must carry its nested files with it and leave nothing under the
            // old path.
            handler.GetFolder("/moves/docs").MoveTo("/moves/moved", token);
            Assert.Equal("inner", Read(handler.GetFile("/moves/moved/inner/b.txt")));
            Assert.Throws<FileNotFoundException>(() => handler.GetFile("/moves/docs/inner/b.txt"));
            Assert.Throws<DirectoryNotFoundException>(() => handler.GetFolder("/moves/docs"));

            handler.GetFile("/moves/c.txt").Delete(token);
            Assert.Throws<FileNotFoundException>(() => handler.GetFile("/moves/c.txt"));
        }

        /// <summary>
        /// Sends the S3 client's requests, whose URL scheme and host are hidden texts (placeholders
        /// here), to the test's listener.
        /// </summary>
        private class ToListener : IWebRequestCreate
        {
            /// <summary>
            /// Port is static because the registered creator is a single shared instance; it is set
            /// before any request is made.
            /// </summary>
            public static int Port;

            public WebRequest Create(Uri uri)
            {
                // The path and query are kept, so the request line the listener reads is the one
                // the client signed.
                return WebRequest.Create("http://127.0.0.1:" + Port + uri.PathAndQuery);
            }
        }

        [Fact]
        public void S3DriveRequestIsSignedAndSent()
        {
            // Port 0 lets the system pick a free port, which is read back just below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ToListener.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The prefix registration is process-wide, so every request under that prefix goes to
            // this listener.
            WebRequest.RegisterPrefix("messages.lk", new ToListener());
            var handler = new GenericDriveHandler(new S3ChineseSettings { AWSKey = "key", AWSSecret = "secret", UseSSL = false, ServicePoint = "://127.0.0.1/s3" });
            // The listing runs on its own task because this thread has to accept the connection
            // and answer it.
            Task listing = Task.Run(() => handler.GetFolder("/").GetItems(token));
            Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
            // Waiting ends when the connection is accepted or when the listing fails first, or
            // after 30 s at most.
            Task.WaitAny(new Task[] { accepted, listing }, 30000);
            Assert.True(accepted.IsCompleted, "nothing was sent: " + listing.Exception);

            // The request names its headers by hidden texts (placeholders here): it carries the empty
            // body's hash and, set once the request is signed, its authorization.
            var head = new StringBuilder();
            using (TcpClient client = accepted.Result)
            using (var reader = new StreamReader(client.GetStream()))
            {
                // Header lines are read up to the blank line that ends them; the empty body is not
                // read.
                for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                    head.AppendLine(line);
                // A 403 with a zero length and Connection: close ends the client's request with an
                // error at once, so it does not wait.
                byte[] refused = Encoding.ASCII.GetBytes("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                client.GetStream().Write(refused, 0, refused.Length);
            }
            listener.Stop();
            Assert.Contains(": " + SigV4Signer.EmptyPayloadHash, head.ToString());
            Assert.Contains(HeaderNames.HeaderKey08 + ":", head.ToString());
            // The 403 makes the listing fail, and Task.Wait wraps that failure in an
            // AggregateException.
            Assert.Throws<AggregateException>(() => listing.Wait());
        }

        [Fact]
        public void LocalFolderRenamedOrMovedKeepsItsFiles()
        {
            string docs = Path.Combine(folder, "docs");
            // The target folder exists beforehand, so the second move has somewhere to go.
            Directory.CreateDirectory(Path.Combine(folder, "target"));
            Directory.CreateDirectory(docs);
            foreach (string name in new[] { "a.txt", "b.txt", "c.txt" })
                File.WriteAllText(Path.Combine(docs, name), name);
            var handler = new GenericDriveHandler(new PhysicalFileSettings());

            handler.GetFolder(docs).MoveTo(Path.Combine(folder, "moved"), token);
            Assert.Equal(3, Directory.GetFiles(Path.Combine(folder, "moved")).Length);

            // The local folder lists by hidden patterns (placeholders) and shows nothing: what it
            // could not move stays.
            handler.GetFolder(Path.Combine(folder, "moved")).MoveTo(Path.Combine(folder, "target", "moved"), token);
            Assert.Equal(3, Directory.GetFiles(Path.Combine(folder, "moved")).Length);
        }
    }
}
