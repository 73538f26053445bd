using System;
using System.IO;
using System.Linq;
using System.Text;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests.Client
{
    public class ItemModelTests
    {
        [Fact]
        public void CopyCommandCopiesALocalFileThenRenameAndDeleteWork()
        {
            string root = Path.Combine(Path.GetTempPath(), "t005-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "src"));
            Directory.CreateDirectory(Path.Combine(root, "dst"));
            try
            {
                File.WriteAllText(Path.Combine(root, "src", "a.txt"), "hello");
                StorageFolder src = new LocalFolder(PhysicalFileSettings.Default, Path.Combine(root, "src"));
                StorageFolder dst = new LocalFolder(PhysicalFileSettings.Default, Path.Combine(root, "dst"));

                // CommandBase.Cancel() runs the command.
                new CopyCommand(src.GetFile("a.txt"), dst, null).Cancel();
                Assert.Equal("hello", File.ReadAllText(Path.Combine(root, "dst", "a.txt")));
                Assert.True(File.Exists(Path.Combine(root, "src", "a.txt")));

                dst.GetFile("a.txt").DeleteWith("b.txt", null);
                Assert.True(dst.GetFile("b.txt").IsDirectory);
                dst.GetFile("b.txt").RemoveWith(null);
                Assert.False(File.Exists(Path.Combine(root, "dst", "b.txt")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private class Names : NameMatcher
        {
            public override string ContentType() { return "x-size"; }
            public override string ContentEncoding() { return "x-original-size"; }
            public override string CacheControl() { return "x-modified"; }
            public override string ETag() { return "x-manifest"; }
            public override string LastModified() { return "x-manifest-legacy"; }
        }

        [Fact]
        public void CompressedUploadReadsBackAndALimitedStreamStopsAtItsLength()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 10000));
            MemoryStream stored = new MemoryStream();
            ChecksumStream zip = new ChecksumStream(stored);
            zip.Write(data, 0, data.Length);
            zip.Finish();
            Assert.True(stored.Length < data.Length);

            stored.Position = 0;
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers[HeaderKeys.Compression] = Resources2.StringTable.GetString3();
            ProcessedStream decoded = new ProcessedStream(stored, headers, new Names(), TransferMode.Primary);
            Assert.True(decoded.IsCompressed);
            Assert.Equal(10000, new StreamReader(decoded).ReadToEnd().Length);

            // A response body does not tell its position: the limit is counted.
            Stream body = new BufferedStream(new NonSeekable(new MemoryStream(data)));
            LengthLimitedStream limited = new LengthLimitedStream(body, 100);
            Assert.Equal(100, new StreamReader(limited).ReadToEnd().Length);
        }

        [Fact]
        public void EncryptedUploadReadsBackDecrypted()
        {
            // Written as IOFile.UploadStream writes a single object: compressed or not, then
            // encrypted, with the IV kept only in the header that CreateHeaderString makes.
            var settings = new TorbeRo.Base.Encryption.EncryptionSettings(true, "secret", TorbeRo.Base.Encryption.EncryptionAlgorithm.AES, 256);
            string text = "a small file to keep secret, a small file to keep secret";
            foreach (bool compress in new[] { false, true })
            {
                MemoryStream stored = new MemoryStream();
                EncryptingStream cipher = new EncryptingStream(stored, settings.Algorithm, settings.Key);
                ChecksumStream zip = compress ? new ChecksumStream(cipher) : null;
                byte[] data = Encoding.UTF8.GetBytes(text);
                (zip ?? (Stream)cipher).Write(data, 0, data.Length);
                if (zip != null)
                    zip.Finish();
                cipher.FinishEncryption();
                Assert.DoesNotContain("secret", Encoding.UTF8.GetString(stored.ToArray()));

                // The header's version is a hidden string here; the writer's "1" stands for it.
                string header = TorbeRo.Client.Chunks.ChunkManifest.CreateHeaderString(compress, settings, cipher.GetIv(), data.Length, stored.Length);
                CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
                headers["x-manifest"] = Resources2.StringTable.GetString1() + header.Substring(1);
                stored.Position = 0;
                ProcessedStream decoded = new ProcessedStream(stored, headers, new Names(), TransferMode.Secondary, "secret");
                Assert.True(decoded.IsEncrypted);
                Assert.Equal(text, new StreamReader(decoded).ReadToEnd());
            }
        }

        [Fact]
        public void BlockStreamReadsItsChosenBlocksInSmallPieces()
        {
            // Blocks 1 and 3 of 512-byte blocks, read in pieces of 300 bytes.
            byte[] data = new byte[2048];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(i % 251);
            byte[] expected = data.Skip(512).Take(512).Concat(data.Skip(1536)).ToArray();

            // Pieces written further on in one buffer.
            EncryptedBlockStream blocks = new EncryptedBlockStream(new MemoryStream(data), 512, 4, new uint[] { 1, 3 },
                new TorbeRo.Base.Encryption.EncryptionSettings(), false, true, 1);
            byte[] read = new byte[1200];
            int total = 0, n;
            while ((n = blocks.Read(read, total, 300)) > 0)
                total += n;
            Assert.Equal(expected, read.Take(total).ToArray());

            // Pieces read one after another into the start of a small buffer.
            blocks = new EncryptedBlockStream(new MemoryStream(data), 512, 4, new uint[] { 1, 3 },
                new TorbeRo.Base.Encryption.EncryptionSettings(), false, true, 1);
            MemoryStream joined = new MemoryStream();
            byte[] piece = new byte[300];
            while ((n = blocks.Read(piece, 0, 300)) > 0)
                joined.Write(piece, 0, n);
            Assert.Equal(expected, joined.ToArray());
        }

        private class RecordingUpload : TorbeRo.Client.Chunks.IChunkUpload
        {
            public readonly System.Collections.Generic.List<long[]> Chunks = new System.Collections.Generic.List<long[]>();
            public void Init(ChunkUploader sender) { }
            public void UploadChunk(ChunkUploader sender, ChunkSegment chunk, CancelToken sync) { lock (Chunks) Chunks.Add(new long[] { chunk.Offset, chunk.Length }); }
            public void FinalizeUpload(ChunkUploader sender) { }
            public void UploadSingleObject(ChunkUploader sender, ChunkSegment chunk, CancelToken sync) { UploadChunk(sender, chunk, sync); }
            public ChunkUploadCommand GenerateUploadChunkCommand(ChunkUploader sender, ChunkSegment chunk)
            {
                IOFile file = ((ChunkInfo)chunk).Index();
                return new OneChunk(file, new LocalFolder(PhysicalFileSettings.Default, Path.GetTempPath()), new ChunkUploadContext(chunk, this, sender));
            }
            public string GetObjectName() { return "a.txt"; }
        }

        private static RecordingUpload UploadInChunks(IStreamTransfer chunks, out long uploaded, bool parallel = false)
        {
            RecordingUpload upload = new RecordingUpload();
            ChunkUploader uploader = new ChunkUploader(chunks, parallel, false, upload);
            long last = 0;
            uploader.Progress += (sender, e) => last = e.GetPosition();
            uploader.Start(10, null);
            uploaded = last;
            return upload;
        }

        [Fact]
        public void ChunksOfTenBytesByFourStartAtZeroFourAndEightAndCountTenBytes()
        {
            long uploaded;
            IOFile file = new LocalFolder(PhysicalFileSettings.Default, Path.GetTempPath()).GetFile("a.txt");
            RecordingUpload split = UploadInChunks(new ChunkSplitter(file, 10, 4), out uploaded);
            Assert.Equal(new[] { "0+4", "4+4", "8+2" }, split.Chunks.Select(c => c[0] + "+" + c[1]).ToArray());
            Assert.Equal(10, uploaded);

            RecordingUpload written = UploadInChunks(new EncryptedChunkWriter(new MemoryStream(new byte[10]), 10, 4,
                new TorbeRo.Base.Encryption.EncryptionSettings(), false), out uploaded);
            Assert.Equal(new[] { "0+4", "4+4", "8+2" }, written.Chunks.Select(c => c[0] + "+" + c[1]).ToArray());
            Assert.Equal(10, uploaded);

            // A chunk's upload command counts the chunk's bytes, the first chunk's too.
            LocalFolder folder = new LocalFolder(PhysicalFileSettings.Default, Path.GetTempPath());
            Assert.Equal(4, new OneChunk(file, folder, new ChunkUploadContext(new ChunkInfo(file, 1, 4, 0, false), split, null)).TotalBytes());

            // In parallel, chunks that report no progress of their own still count in full. (On a
            // pool thread: xunit's context would wait for the job queue's workers, which never end.)
            split = System.Threading.Tasks.Task.Run(() => UploadInChunks(new ChunkSplitter(file, 10, 4), out uploaded, true)).Result;
            Assert.Equal(3, split.Chunks.Count);
            Assert.Equal(10, uploaded);
        }

        private class OneChunk : ChunkUploadCommand
        {
            public OneChunk(CloudNode source, StorageFolder target, ChunkUploadContext context) : base(source, target, context) { }
        }

        private class NonSeekable : StreamWrapper
        {
            public NonSeekable(Stream inner) : base(inner) { }
            public override bool CanSeek { get { return false; } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        }
    }
}
