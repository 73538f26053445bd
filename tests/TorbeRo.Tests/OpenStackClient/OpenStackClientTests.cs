using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests.OpenStackClient
{
    /// <summary>
    /// Starts stubs/SwiftServer on a free port of 127.0.0.1 (with the tests' containers) for the tests
    /// of the class, and stops it after them. The sign-in puts a hidden scheme text (its placeholder,
    /// "StringTable.GetString30") before an address given without one, so the account's address is
    /// "://127.0.0.1:port/..." and that placeholder scheme is carried over HTTP to the local server.
    /// </summary>
    public sealed class SwiftServerFixture : IDisposable
    {
        private readonly Process m_server;

        public SwiftServerFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "SwiftServer")))
                dir = Path.GetDirectoryName(dir);
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "SwiftServer", "swift_server.py") + "\" --port 0 --user tester --key testing --tenant test --containers list-a,list-b,keystone,objects,tree,browse,moves,renew")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            m_server = Process.Start(start);
            Port = int.Parse(m_server.StandardOutput.ReadLine().Substring("PORT ".Length).Trim());
            WebRequest.RegisterPrefix("stringtable.getstring30:", new PlainHttp());
        }

        public int Port { get; private set; }

        public OpenStackSettings Account(OpenStackSettings.AuthTypes authType, string key)
        {
            OpenStackSettings settings = new OpenStackSettings();
            settings.AuthType = authType;
            settings.AuthEndpoint = "://127.0.0.1:" + Port + (authType == OpenStackSettings.AuthTypes.KeyStone ? "/v2.0/tokens" : "/auth/v1.0");
            settings.UserName = "tester";
            settings.ApiKey = key;
            settings.Tenant = "test";
            settings.TenantType = OpenStackSettings.TenantTypes.Name;
            return settings;
        }

        /// <summary>
        /// Makes the server forget every token it gave (its test hook).
        /// </summary>
        public void RevokeTokens()
        {
            WebRequest.Create("http://127.0.0.1:" + Port + "/_admin/revoke").GetResponse().Close();
        }

        public void Dispose()
        {
            m_server.Kill();
            m_server.Dispose();
        }

        private class PlainHttp : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.Create("http" + uri.AbsoluteUri.Substring(uri.Scheme.Length));
            }
        }
    }

    public class OpenStackClientTests : IClassFixture<SwiftServerFixture>
    {
        private readonly SwiftServerFixture m_server;
        private readonly CloudProvider m_account;
        private readonly CloudStorageClient m_client;

        public OpenStackClientTests(SwiftServerFixture server)
        {
            m_server = server;
            m_account = new CloudProvider(server.Account(OpenStackSettings.AuthTypes.Standard, "testing"));
            m_client = new CloudStorageClient(m_account, null);
        }

        private static string Read(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        private void Upload(string container, string name, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            m_client.UploadFromStream(container, name, new MemoryStream(data), data.Length, null, null, null);
        }

        [Fact]
        public void ContainersAreListedPageByPage()
        {

            List<string> names = m_client.ListObjects(null, -1, null).Containers.Select(c => c.Name).ToList();
            Assert.Contains("list-a", names);
            Assert.Contains("list-b", names);

            AccountListing page = m_client.ListObjects("list-", 1, null);
            Assert.Equal("list-a", Assert.Single(page.Containers).Name);
            Assert.True(page.IsTruncated);
            Assert.Equal("list-b", Assert.Single(m_client.ListObjects(page.marker, 1, null).Containers).Name);
        }

        [Fact]
        public void KeystoneAndRackspaceSignInsFindTheStorageEndpoint()
        {
            CloudProvider keystone = new CloudProvider(m_server.Account(OpenStackSettings.AuthTypes.KeyStone, "testing"));
            Assert.Contains("keystone", new CloudStorageClient(keystone, null).ListObjects(null, -1, null).Containers.Select(c => c.Name));

            OpenStackSettings account = m_server.Account(OpenStackSettings.AuthTypes.KeyStone, "testing");
            RackSpaceSettings rackspace = new RackSpaceSettings();
            rackspace.AuthType = account.AuthType;
            rackspace.AuthEndpoint = account.AuthEndpoint;
            rackspace.UserName = account.UserName;
            rackspace.ApiKey = account.ApiKey;
            rackspace.Tenant = account.Tenant;
            rackspace.TenantType = account.TenantType;
            Assert.Contains("keystone", new CloudStorageClient(new RackSpaceEndpoints(rackspace), null).ListObjects(null, -1, null).Containers.Select(c => c.Name));

            CloudProvider wrong = new CloudProvider(m_server.Account(OpenStackSettings.AuthTypes.Standard, "wrong"));
            Assert.Throws<UnauthorizedException>(() => new CloudStorageClient(wrong, null).ListObjects(null, -1, null));
        }

        [Fact]
        public void UploadedObjectIsReadWholeAndByRangeWithItsMetadata()
        {
            CaseInsensitiveDictionary metadata = new CaseInsensitiveDictionary(false);
            metadata["color"] = "red";
            byte[] data = Encoding.UTF8.GetBytes("hello world");
            m_client.UploadFromStream("objects", "dir/a.txt", new MemoryStream(data), data.Length, null, metadata, null);

            ObjectLocation file = (ObjectLocation)m_account.ResolveItem("objects/dir/a.txt", false);
            Assert.Equal("hello world", Read(file.OpenStream(null)));
            Assert.Equal("world", Read(file.OpenRange(6, 5, null)));
            TorbeRo.Base.HttpUtil.HttpFileHeader color = Assert.Single(file.Headers.Values, h => !h.System);
            Assert.EndsWith("color", color.Name);
            Assert.Equal("red", color.Value);

            IOFile written = m_account.ResolveItem("objects/dir/b.txt", false);
            written.WriteSmartStream(new MemoryStream(Encoding.UTF8.GetBytes("second")), 6, DateTime.UtcNow, null);
            Assert.Equal("second", Read(m_account.ResolveItem("objects/dir/b.txt", false).OpenStream(null)));
        }

        [Fact]
        public void ListingFollowsPrefixDelimiterAndMarker()
        {
            Upload("tree", "top.txt", "t");
            Upload("tree", "docs/a.txt", "a");
            Upload("tree", "docs/b.txt", "b");
            Upload("tree", "docs/inner/c.txt", "c");

            ContainerListing top = m_client.ListItemsPage("tree", null, null, -1, null, "/", null);
            Assert.Equal(new[] { "top.txt" }, top.Objects.Select(o => o.Name));
            Assert.Equal(new[] { "docs/" }, top.Subdirs.Select(s => s.Name));

            List<string> paged = new List<string>();
            string marker = null;
            ContainerListing page;
            do
            {
                page = m_client.ListItemsPage("tree", "docs/", marker, 1, null, "/", null);
                paged.AddRange(page.Objects.Select(o => o.Name).Concat(page.Subdirs.Select(s => s.Name)));
                marker = page.lastItemHash;
            } while (page.IsLoaded);
            Assert.Equal(new[] { "docs/a.txt", "docs/b.txt", "docs/inner/" }, paged);
        }

        [Fact]
        public void FolderTreeShowsContainersFoldersAndFiles()
        {
            Upload("browse", "readme.txt", "r");
            Upload("browse", "photos/cat.jpg", "meow");

            StorageFolder container = m_account.GetRootFolder().GetItems(null).OfType<StorageFolder>().Single(f => f.Name == "browse");
            CloudNode[] items = container.GetItems(null);
            Assert.Equal("readme.txt", Assert.Single(items.OfType<IOFile>()).Name);
            StorageFolder photos = Assert.Single(items.OfType<StorageFolder>());
            Assert.Equal("photos", photos.Name);
            IOFile cat = Assert.Single(photos.GetItems(null).OfType<IOFile>());
            Assert.Equal(4L, cat.GetBaseSize());
            Assert.Equal("meow", Read(cat.OpenStream(null)));
        }

        [Fact]
        public void ObjectsAreCopiedRenamedAndDeleted()
        {
            Upload("moves", "a.txt", "data");

            m_client.CopyObject("moves", "a.txt", "moves", "copy.txt", null, null, null);
            IOFile copy = m_account.ResolveItem("moves/copy.txt", false);
            copy.DeleteWith("renamed.txt", null);
            Assert.Equal("data", Read(m_account.ResolveItem("moves/renamed.txt", false).OpenStream(null)));
            Assert.Null(m_client.GetObjectMetadata("moves", "copy.txt", null, true));

            m_client.MoveObject("moves", "a.txt", null);
            m_client.MoveObject("moves", "a.txt", null);
            Assert.Null(m_client.GetObjectMetadata("moves", "a.txt", null, true));
            Assert.Throws<ClientLibException>(() => m_client.DeleteObject("moves", null));
            m_account.ResolveItem("moves/renamed.txt", false).RemoveWith(null);
            m_client.DeleteObject("moves", null);
        }

        [Fact]
        public void StaleTokenIsRenewedAndMissingItemsAreReported()
        {
            Upload("renew", "a.txt", "a");
            m_server.RevokeTokens();
            Assert.Equal("a", Read(m_account.ResolveItem("renew/a.txt", false).OpenStream(null)));

            Assert.Throws<Status404Exception>(() => m_client.GetObjectMetadata("renew", "none.txt", null));
            Assert.Throws<Status404Exception>(() => m_account.ResolveItem("renew/none.txt", false).OpenStream(null));
        }
    }
}
