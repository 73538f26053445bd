using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.NirvanixClient.Nirvanix;
using NirvanixStorageClient = TorbeRo.NirvanixClient.Nirvanix.StorageClient;
using Xunit;

namespace TorbeRo.Tests.NirvanixClient
{
    /// <summary>
    /// Starts stubs/NirvanixServer on a free port of 127.0.0.1 for the tests of the class, and
    /// stops it after them.
    /// </summary>
    public sealed class NirvanixServerFixture : IDisposable
    {
        private readonly Process m_server;

        public NirvanixServerFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "NirvanixServer")))
                dir = Path.GetDirectoryName(dir);
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "NirvanixServer", "nirvanix_server.py") + "\" --port 0 --app-key key --user ann --password secret")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            m_server = Process.Start(start);
            string line = m_server.StandardOutput.ReadLine();
            Url = "http://127.0.0.1:" + line.Substring("PORT ".Length).Trim();
        }

        public string Url { get; private set; }

        public NirvanixStorageClient Connect(string password)
        {
            NirvanixConnection connection = new NirvanixConnection("key", "ann", password, false, false, null);
            connection.ServiceUrl = Url;
            return new NirvanixStorageClient(connection, RequestStyle.Path, null, null, false);
        }

        public void Dispose()
        {
            m_server.Kill();
            m_server.Dispose();
        }
    }

    public class NirvanixClientTests : IClassFixture<NirvanixServerFixture>
    {
        private static readonly string Folder = ResourceText.ResourceStrings.A();
        private readonly NirvanixServerFixture m_server;
        private readonly NirvanixStorageClient m_client;

        public NirvanixClientTests(NirvanixServerFixture server)
        {
            m_server = server;
            m_client = server.Connect("secret");
        }

        private static string Read(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        private void Upload(string bucket, string key, string text, IDictionary<string, string> metadata)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            m_client.PutObject(bucket, key, metadata, null, new MemoryStream(data), data.Length, null);
        }

        [Fact]
        public void BucketsAreCreatedListedAndDeleted()
        {
            m_client.CreateBucket("eu-box", Datacenter.EU);
            Assert.Contains("eu-box", m_client.ListBuckets().Buckets.Select(b => b.GetBucketName()));
            Assert.Equal("EU", m_client.GetBucketLocation("eu-box"));

            m_client.DeleteBucket("eu-box");
            Assert.DoesNotContain("eu-box", m_client.ListBuckets().Buckets.Select(b => b.GetBucketName()));
        }

        [Fact]
        public void BucketMadeFromTheAccountRootIsReturnedAsThatBucket()
        {
            NirvanixSettings settings = new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = m_server.Url };

            StorageFolder made = new NirvanixFolderProvider(settings).GetRootFolder().CreateFolder("made");
            Assert.Contains("made", m_client.ListBuckets().Buckets.Select(b => b.GetBucketName()));
            Assert.Equal("made", made.Name);
        }

        [Fact]
        public void AccountBrowsedThroughItsProviderListsReadsAndDeletesFiles()
        {
            m_client.CreateBucket("browse", Datacenter.US);
            Upload("browse", "doc.txt", "browsed", null);
            NirvanixSettings settings = new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = m_server.Url };

            StorageFolder root = new NirvanixFolderProvider(settings).GetRootFolder();
            StorageFolder bucket = (StorageFolder)root.GetItems(null).Single(item => item.Name == "browse");
            IOFile file = (IOFile)Assert.Single(bucket.GetItems(null));
            Assert.Equal("doc.txt", file.Path);
            Assert.Equal("browsed", Read(file.OpenStream(null)));

            file.RemoveWith(null);
            CaseInsensitiveDictionary headers;
            Assert.False(m_client.TryGetHeaders("browse", "doc.txt", out headers));
        }

        [Fact]
        public void FileCopiedWithoutACommandIsCopiedOnTheServer()
        {
            m_client.CreateBucket("copy-from", Datacenter.US);
            m_client.CreateBucket("copy-to", Datacenter.US);
            Upload("copy-from", "doc.txt", "copied", null);
            NirvanixSettings settings = new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = m_server.Url };

            StorageFolder root = new NirvanixFolderProvider(settings).GetRootFolder();
            IOFile file = (IOFile)Assert.Single(root.GetChild("copy-from", false).GetItems(null));
            Assert.NotNull(file.Open(root.GetChild("copy-to", false)));
            Assert.Single(m_client.ListObjects("copy-to", string.Empty, null, null));
        }

        // A default proxy of its own type, as some runtimes give; local requests go direct.
        private sealed class WrappedProxy : IWebProxy
        {
            public Uri Address;
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) { return Address; }
            public bool IsBypassed(Uri host) { return host.IsLoopback; }
        }

        [Fact]
        public void FolderShortLinkIsMadeThroughADefaultProxyOfAnyType()
        {
            m_client.CreateBucket("short", Datacenter.US);
            Upload("short", "doc", "linked", null);
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Task.Run(() =>
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream()))
                {
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 24\r\n\r\nhttp://tinyurl.com/short");
                    client.GetStream().Write(reply, 0, reply.Length);
                }
            });
            NirvanixSettings settings = new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = m_server.Url };
            // The stub gives download tokens for files only, so the folder is taken at a file's path.
            dynamic folder = new NirvanixFolderProvider(settings).GetRootFolder().GetChild("short", false).GetChild("doc", false);

            IWebProxy saved = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WrappedProxy { Address = new Uri("http://" + proxy.LocalEndpoint) };
            try
            {
                Assert.Equal("http://tinyurl.com/short", (string)folder.GetUrl(UrlType.Normal, null, null, false, true));
            }
            finally
            {
                WebRequest.DefaultWebProxy = saved;
                proxy.Stop();
            }
        }

        [Fact]
        public void FolderListedAgainWhileItsChildrenAreKeptStillFindsAChild()
        {
            m_client.CreateBucket("again", Datacenter.US);
            NirvanixSettings settings = new NirvanixSettings { ApplicationKey = "key", UserName = "ann", Password = "secret", UseSSL = false, ServiceUrl = m_server.Url };

            StorageFolder root = new NirvanixFolderProvider(settings).GetRootFolder();
            root.GetItems(null);
            ((dynamic)root).LoadChildren(false);
            Task<StorageFolder> child = Task.Run(() => root.GetChild("again", false));
            Assert.True(child.Wait(5000));
            Assert.Equal("again", child.Result.Name);
        }

        [Fact]
        public void WrittenFileIsListedReadAndDeleted()
        {
            m_client.CreateBucket("files", Datacenter.US);
            byte[] data = Encoding.UTF8.GetBytes("hello nirvanix");
            List<long> progress = new List<long>();
            m_client.PutObject("files", "a.txt", new Dictionary<string, string> { { "color", "red" } }, progress.Add, new MemoryStream(data), data.Length, null);
            Assert.Equal(data.Length, progress.Last());

            List<ObjectEntry> listed = new List<ObjectEntry>();
            bool wasLast = false;
            m_client.ListObjects("files", string.Empty, Folder, delegate(ReadOnlyList<string> folders, List<ObjectEntry> files, bool last)
            {
                listed.AddRange(files);
                wasLast = last;
                return false;
            }, null);
            Assert.True(wasLast);
            ObjectEntry entry = Assert.Single(listed);
            Assert.Equal("files/a.txt", entry.GetKey());
            Assert.Equal(data.Length, entry.GetSize());

            Assert.Equal("hello nirvanix", Read(m_client.GetObject("files", "a.txt", false, null, null)));
            Assert.Equal("nirvanix", Read(m_client.ReadObjectRange("files", "a.txt", ChunkRange.Create(6, 8), null)));
            CaseInsensitiveDictionary headers;
            Assert.True(m_client.TryGetHeaders("files", "a.txt", out headers));
            Assert.Equal("red", headers["color"]);

            m_client.DeleteObject("files", "a.txt");
            Assert.False(m_client.TryGetHeaders("files", "a.txt", out headers));
            Assert.Null(headers);
        }

        [Fact]
        public void FolderOfMoreThanOnePageIsListedWhole()
        {
            m_client.CreateBucket("paged", Datacenter.US);
            for (int i = 0; i < 501; i++)
                m_client.PutObject("paged", "d" + i + Folder, null, null, new byte[0], null);

            List<bool> lastFlags = new List<bool>();
            int listed = 0;
            m_client.ListObjects("paged", string.Empty, Folder, delegate(ReadOnlyList<string> folders, List<ObjectEntry> files, bool last)
            {
                listed += folders.Count;
                lastFlags.Add(last);
                return false;
            }, null);
            Assert.Equal(501, listed);
            Assert.Equal(new[] { false, true }, lastFlags);
            Assert.Equal(501, m_client.ListObjects("paged", string.Empty, Folder, null).Count());
        }

        [Fact]
        public void CopyKeepsMetadataUnlessHeadersAreGiven()
        {
            m_client.CreateBucket("copies", Datacenter.US);
            Upload("copies", "src.txt", "data", new Dictionary<string, string> { { "color", "blue" } });

            m_client.CopyObject("copies", "src.txt", "copies", "kept.txt", null, null);
            CaseInsensitiveDictionary replaced = new CaseInsensitiveDictionary(false);
            replaced["shape"] = "round";
            m_client.CopyObject("copies", "src.txt", "copies", "new.txt", null, replaced);

            Assert.Equal("blue", m_client.GetMetadata("copies", "kept.txt")["color"]);
            CaseInsensitiveDictionary metadata = m_client.GetMetadata("copies", "new.txt");
            Assert.Equal("round", metadata["shape"]);
            Assert.False(metadata.ContainsKey("color"));
            Assert.Equal("data", Read(m_client.GetObject("copies", "new.txt", false, null, null)));
            Assert.Throws<ClientLibException>(() => m_client.CopyObject("copies", "none.txt", "copies", "x.txt", null, null));
        }

        [Fact]
        public void FolderKeyMakesAFolderThatIsListedDeepAndDeletedWithItsFiles()
        {
            m_client.CreateBucket("tree", Datacenter.US);
            m_client.PutObject("tree", "docs" + Folder, new CaseInsensitiveDictionary(false), null, new byte[0], null);
            Upload("tree", "docs/inner/b.txt", "b", null);
            Upload("tree", "top.txt", "t", null);

            string[] keys = m_client.ListObjects("tree", string.Empty, null, null).Select(e => e.GetKey()).OrderBy(k => k, StringComparer.Ordinal).ToArray();
            string[] expected = { "tree/docs" + Folder, "tree/docs/inner" + Folder, "tree/docs/inner/b.txt", "tree/top.txt" };
            Assert.Equal(expected.OrderBy(k => k, StringComparer.Ordinal), keys);

            m_client.DeleteObject("tree", "docs" + Folder);
            Assert.Equal(new[] { "tree/top.txt" }, m_client.ListObjects("tree", string.Empty, null, null).Select(e => e.GetKey()).ToArray());
        }

        [Fact]
        public void WrongPasswordAndMissingItemsAreRefused()
        {
            Assert.Throws<AccessDeniedException>(() => m_server.Connect("wrong").ListBuckets());
            Assert.Throws<Status404Exception>(() => m_client.GetMetadata("nowhere", "x.txt"));
        }
    }
}
