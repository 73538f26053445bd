using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.GoogleClient.Chunks;
using TorbeRo.GoogleClient.Data;
using Xunit;

namespace TorbeRo.Tests.GoogleClient
{
    /// <summary>
    /// The Google client's hidden strings (URL scheme and host, XML tags) are placeholders, so it
    /// reaches no server: these tests cover the rules its calls rest on, without a network. Error
    /// replies are written with the placeholder names the parser reads. 008 and 011 both have a
    /// global StorageClient, so the Google one is reached through GoogleConnection's assembly.
    /// </summary>
    public class GoogleClientTests
    {
        private static readonly Type GoogleStorageClient = typeof(GoogleConnection).Assembly.GetType("StorageClient", true);

        private static GoogleConnection NewConnection()
        {
            object client = Activator.CreateInstance(GoogleStorageClient, "token", new Uri("http://127.0.0.1/"));
            return (GoogleConnection)Activator.CreateInstance(typeof(GoogleConnection), client, RequestStyle.Path, new ChunkSettings(), false, false);
        }

        private static ApiResponse Reply(HttpStatusInfo status, string body)
        {
            return new ApiResponse(status, new CaseInsensitiveDictionary(false), new MemoryStream(Encoding.UTF8.GetBytes(body)));
        }

        private static string ResourcePath(string bucket, string key, RequestStyle style, bool secure)
        {
            MethodInfo build = GoogleStorageClient.GetMethod("BuildResourcePath",
                new[] { typeof(string), typeof(string), typeof(string), typeof(RequestStyle), typeof(bool) });
            return (string)build.Invoke(null, new object[] { bucket, key, null, style, secure });
        }

        [Fact]
        public void SignedResourcePathEscapesTheKeyByStyle()
        {
            // The path form starts with the bucket, the host form with the key alone.
            Assert.Equal("b1/a.txt", ResourcePath("b1", "a.txt", RequestStyle.Path, false));
            Assert.Equal("a.txt", ResourcePath("b1", "a.txt", RequestStyle.VHost, false));
            // '/' and '-' are kept only in the secure form; anything else is escaped byte by byte.
            Assert.Equal("b1/d/x-y", ResourcePath("b1", "d/x-y", RequestStyle.Path, true));
            Assert.NotEqual("b1/d/x-y", ResourcePath("b1", "d/x-y", RequestStyle.Path, false));
            Assert.DoesNotContain(" ", ResourcePath("b1", "a b", RequestStyle.Path, true));
        }

        [Fact]
        public void ErrorRepliesMapToTheirExceptions()
        {
            GoogleConnection connection = NewConnection();

            Assert.IsType<Status404Exception>(connection.CreateException(Reply(HttpStatusInfo.NotFound, string.Empty)));

            // A 403 carries the message parsed from the reply's error document.
            Exception denied = connection.CreateException(Reply(HttpStatusInfo.Forbidden,
                "<StringTable.DecodedText211><StringTable.DecodedText215>no access</StringTable.DecodedText215></StringTable.DecodedText211>"));
            Assert.IsType<Status403Exception>(denied);
            Assert.Equal("no access", denied.Message);

            // The missing-container code gives its own exception whatever the status.
            Assert.IsType<ContainerDoesNotExistException>(connection.CreateException(Reply(HttpStatusInfo.Conflict,
                "<StringTable.DecodedText211><StringTable.DecodedText213>StringTable.DecodedText214</StringTable.DecodedText213></StringTable.DecodedText211>")));
        }

        [Fact]
        public void ARequestFromAClientBuiltWithATokenAndUrlGetsRequestSettings()
        {
            // The placeholder scheme stops the request at its address, past the request settings.
            Exception e = Record.Exception(() => NewConnection().GetServerTime());
            Assert.IsNotType<NullReferenceException>(e);
        }

        [Fact]
        public void AFileUploadLeavesNoHandleOnTheFileOpen()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, new byte[100]);
                // The placeholder scheme fails the request after the file has been opened for it.
                Record.Exception(() => NewConnection().UploadFile("b1", "a.bin", null, path, null));

                // A handle still open on the file refuses this one its sharing.
                new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedManifestHoldsTheLatestDetailsOfAPartAddedAgain()
        {
            var manifest = new ChunkManifestNative();
            manifest.AddNode(new UploadPartDetailed { PartNumber = 1, ETag = "old", Size = 10, PartiallyUploaded = true });
            manifest.AddNode(new UploadPartDetailed { PartNumber = 1, ETag = "new", Size = 10 });

            ChunkManifestNative saved;
            using (MemoryStream stream = manifest.GetMapStream())
            {
                saved = (ChunkManifestNative)new XmlSerializer(typeof(ChunkManifestNative)).Deserialize(stream);
            }

            Assert.Equal(1u, saved.ChunkCount);
            UploadPartDetailed part = saved.GetPart(1);
            Assert.Equal("new", part.ETag);
            Assert.False(part.PartiallyUploaded);
        }

        /// <summary>An unfinished chunk set whose map is given, read without a server.</summary>
        private class UnfinishedChunkSet : ChunkedFileNode
        {
            public UnfinishedChunkSet(long storedSize)
                : base(new GoogleSettings(), null, "b1", "big.bin", storedSize, DateTime.Now)
            {
                var manifest = new TorbeRo.Client.Chunks.ChunkManifest();
                manifest.AddNode(new ChunkNode("big.bin.1", storedSize));
                typeof(ChunkedFileNode).GetField("m_cachedManifest", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, manifest);
            }

            public override BrokenState GetBrokenState()
            {
                return BrokenState.IncompleteMap;
            }

            protected override void EnsureInitialized()
            {
            }
        }

        [Fact]
        public void ResumingFromASourceShorterThanTheStoredChunksIsRefused()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, new byte[100]);
                var node = new UnfinishedChunkSet(5000);
                var source = new LocalFile(PhysicalFileSettings.Default, path);

                Task<Exception> resume = Task.Run(() => Record.Exception(() => node.Upload(source, null)));

                Assert.True(resume.Wait(TimeSpan.FromSeconds(30)));
                Assert.IsType<ClientLibException>(resume.Result);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RemovingASharedBucketDropsItFromTheAccountsSharedList()
        {
            GoogleSettings settings = new GoogleSettings();
            settings.SharedToMe.Add("shared1");
            settings.SharedToMe.Add("shared2");
            BucketClient bucket = new BucketClient(settings, "shared1");

            CommandBase command = (CommandBase)CopyMoveTaskFactory.GetInstance().BuildCommand(bucket, null, null, CommandType.RemoveExternalBucket, null);
            command.Cancel();

            Assert.Equal(CommandType.RemoveExternalBucket, command.CommandKind());
            Assert.False(settings.SharedToMe.Contains("shared1"));
            Assert.True(settings.SharedToMe.Contains("shared2"));
        }
    }
}
