using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using TorbeRo.S3Client.Data;
using Xunit;

namespace TorbeRo.Tests.S3Client
{
    /// <summary>
    /// The S3 client's hidden strings (HTTP verbs, header and element names, URLs) are placeholders
    /// in this repository, so its requests reach no S3 server (a local moto_server included: the
    /// method and header names it would get are the placeholder texts). These tests cover the parts
    /// that rest on no hidden string: chunking an upload, reading ranges again after a failed read,
    /// caching credentials, parsing access logs, notification documents, signed links, version keys
    /// and PEM keys.
    /// </summary>
    public class S3ClientTests
    {
        private static byte[] Bytes(int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
                data[i] = (byte)(i * 7 + 3);
            return data;
        }

        private static List<BufferedChunk> Split(StreamChunkSplitter splitter)
        {
            List<BufferedChunk> chunks = new List<BufferedChunk>();
            splitter.AddChunkReady((sender, e) => chunks.Add((BufferedChunk)e.Payload));
            Assert.True(splitter.Run(null));
            return chunks;
        }

        private static byte[] Read(Stream stream)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        [Fact]
        public void SplitterCutsTheStreamIntoNumberedChunks()
        {
            byte[] data = Bytes(10);
            using (StreamChunkSplitter splitter = new StreamChunkSplitter(new MemoryStream(data), data.Length, 4, null, false))
            {
                List<BufferedChunk> chunks = Split(splitter);
                Assert.Equal(3, chunks.Count);
                Assert.Equal(new uint[] { 1, 2, 3 }, chunks.ConvertAll(c => c.Index).ToArray());
                Assert.Equal(new long[] { 0, 4, 8 }, chunks.ConvertAll(c => c.Offset).ToArray());
                Assert.Equal(new long[] { 4, 4, 2 }, chunks.ConvertAll(c => c.Length).ToArray());
                Assert.Equal(new[] { false, false, true }, chunks.ConvertAll(c => c.IsFinal).ToArray());
                Assert.Equal(new byte[] { data[8], data[9] }, Read(chunks[2].GetStream()));
            }
        }

        [Fact]
        public void SplitterSkipsThePartsAResumedUploadHasAlready()
        {
            byte[] data = Bytes(12);
            using (StreamChunkSplitter splitter = new StreamChunkSplitter(new MemoryStream(data), data.Length, 4, null, false, new byte[] { 1, 0, 1 }, 0))
            {
                List<BufferedChunk> chunks = Split(splitter);
                BufferedChunk only = Assert.Single(chunks);
                Assert.Equal(2u, only.Index);
                Assert.Equal(new byte[] { data[4], data[5], data[6], data[7] }, Read(only.GetStream()));
            }
        }

        [Fact]
        public void CompressedChunksJoinToTheGzipOfTheWholeStream()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('a', 5000) + "tail");
            using (StreamChunkSplitter splitter = new StreamChunkSplitter(new MemoryStream(data), data.Length, 16, null, true))
            {
                List<BufferedChunk> chunks = Split(splitter);
                Assert.True(chunks.Count > 1);
                Assert.True(chunks[chunks.Count - 1].IsFinal);
                MemoryStream joined = new MemoryStream();
                foreach (BufferedChunk chunk in chunks)
                    chunk.GetStream().CopyTo(joined);
                joined.Position = 0;
                using (GZipStream unzip = new GZipStream(joined, System.IO.Compression.CompressionMode.Decompress))
                {
                    Assert.Equal(data, Read(unzip));
                }
                ChunkPlan plan = (ChunkPlan)splitter.GetPlan();
                Assert.True(plan.UseCompression);
                Assert.Equal(16, plan.GetChunkSize());
            }
        }

        /// <summary>Serves an array; the first stream it opens fails after five bytes.</summary>
        private sealed class FlakyRangeStream : ReadStreamBase
        {
            private readonly byte[] data;
            public readonly List<long> Opened = new List<long>();

            public FlakyRangeStream(byte[] data)
                : base(3, 0, -1, 0)
            {
                this.data = data;
            }

            protected override Stream OpenRange(long offset, long length)
            {
                Opened.Add(offset);
                if (Zj == -1)
                    Zj = data.Length;
                Stream rest = new MemoryStream(data, (int)offset, data.Length - (int)offset);
                return Opened.Count == 1 ? new FailingStream(rest, 5) : rest;
            }
        }

        private sealed class FailingStream : Stream
        {
            private readonly Stream inner;
            private int left;

            public FailingStream(Stream inner, int allowed)
            {
                this.inner = inner;
                left = allowed;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (left <= 0)
                    throw new IOException("connection reset");
                int n = inner.Read(buffer, offset, Math.Min(count, left));
                left -= n;
                return n;
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }

        [Fact]
        public void RangeStreamOpensTheRestAgainAfterAFailedRead()
        {
            byte[] data = Bytes(40);
            using (FlakyRangeStream stream = new FlakyRangeStream(data))
            {
                Assert.Equal(data, Read(stream));
                Assert.Equal(new long[] { 0, 5 }, stream.Opened.ToArray());
                Assert.Equal(40, stream.Length);
            }
        }

        private sealed class CountingProvider : CredentialProvider
        {
            private readonly TimeSpan lifetime;
            public int Fetched;

            public CountingProvider(TimeSpan lifetime)
            {
                this.lifetime = lifetime;
            }

            protected override BaseCredentials GetCredentials(CancelToken token)
            {
                Fetched++;
                DateTime expires = lifetime == TimeSpan.MaxValue ? DateTime.MaxValue : DateTime.UtcNow + lifetime;
                return new TemporaryCredentials("token" + Fetched, "key", "secret", expires);
            }

            protected override BaseCredentials GetTempCredentials2(CancelToken token)
            {
                return GetCredentials(token);
            }
        }

        [Fact]
        public void CredentialsAreKeptUntilShortlyBeforeTheyExpire()
        {
            CountingProvider lasting = new CountingProvider(TimeSpan.MaxValue);
            BaseCredentials first = lasting.GetTemporaryCredentials(null);
            Assert.Same(first, lasting.GetTemporaryCredentials(null));
            Assert.Equal(1, lasting.Fetched);
            Assert.Equal("token1", first.GetSessionToken());
            Assert.NotSame(first, lasting.RefreshTemporaryCredentials(null));
            Assert.Equal(2, lasting.Fetched);

            // Credentials that expire within the renewal margin are fetched on every call.
            CountingProvider shortLived = new CountingProvider(TimeSpan.FromMinutes(1));
            shortLived.GetTemporaryCredentials(null);
            shortLived.GetTemporaryCredentials(null);
            Assert.Equal(2, shortLived.Fetched);
        }

        [Fact]
        public void AccessLogLinesParseIntoRecords()
        {
            string line = "79a59df900b949e55d96a1e698fbacedfd6e09d98eacf8f8d5218e7cd47ef2be awsexamplebucket1 " +
                "[06/Feb/2019:00:00:38 +0000] 192.0.2.3 79a59df900b949e55d96a1e698fbacedfd6e09d98eacf8f8d5218e7cd47ef2be " +
                "3E57427F3EXAMPLE REST.GET.VERSIONING - \"GET /awsexamplebucket1?versioning HTTP/1.1\" 200 - 113 - 7 - \"-\" \"S3Console/0.4\"";
            LogRecord record = LogRecord.Parse(line);
            Assert.Equal("awsexamplebucket1", record.Bucket);
            Assert.Equal(new DateTime(2019, 2, 6, 0, 0, 38, DateTimeKind.Utc), record.Time.ToUniversalTime());
            Assert.Equal("192.0.2.3", record.RemoteIP);
            Assert.Equal("REST.GET.VERSIONING", record.Operation);
            Assert.Null(record.Key);
            Assert.Equal("GET /awsexamplebucket1?versioning HTTP/1.1", record.RequestURI);
            Assert.Equal(200, record.HTTPStatus);
            Assert.Equal("113", record.BytesSent);
            Assert.Null(record.Referrer);
            Assert.Equal("S3Console/0.4", record.UserAgent);
            Assert.Throws<FormatException>(() => LogRecord.Parse("owner bucket"));
        }

        [Fact]
        public void LogFileNamesGiveTheirDate()
        {
            LogFileItem distribution = new LogFileItem("logs/E2K2LNL5N3WR51.2020-12-31-23.abcdef12.gz");
            Assert.Equal(new DateTime(2020, 12, 31, 23, 0, 0, DateTimeKind.Utc), distribution.LogDate);
            LogFileItem access = new LogFileItem("access/2019-02-06-00-00-38-3E57427F3EXAMPLE");
            Assert.Equal(new DateTime(2019, 2, 6, 0, 0, 0, DateTimeKind.Utc), access.LogDate);
            LogFileItem undated = new LogFileItem("logs/readme");
            Assert.Null(undated.LogDate);
            Assert.False(undated.IsSkipped);
            undated.IsSkipped = true;
            Assert.True(undated.IsSkipped);
            undated.IsLoaded = true;
            Assert.True(undated.IsDownloaded);
        }

        [Fact]
        public void NotificationDocumentsRoundTrip()
        {
            RRSNotification enabled = new RRSNotification { Enabled = true, Topic = "arn:aws:sns:us-east-1:1:lost", Event = "s3:ReducedRedundancyLostObject" };
            using (Stream document = RRSNotificationParser.GetStream(enabled))
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(document))
            {
                Assert.True(enabled.IsEqual(RRSNotificationParser.Parse(reader)));
            }
            using (Stream document = RRSNotificationParser.GetStream(new RRSNotification()))
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(document))
            {
                RRSNotification off = RRSNotificationParser.Parse(reader);
                Assert.False(off.Enabled);
                Assert.Null(off.Topic);
            }
        }

        [Fact]
        public void ErrorRepliesGiveCodeAndMessage()
        {
            ErrorResponse2 error = ErrorResponse2.Parse("<Error><Code>NoSuchBucket</Code><Message>gone</Message><BucketName>b1</BucketName></Error>");
            Assert.Equal("NoSuchBucket", error.ErrorCode);
            Assert.Equal("gone", error.ErrorMessage);
            Assert.Equal("b1", error.BucketName);
            Assert.Null(ErrorResponse2.Parse("not xml"));
        }

        [Fact]
        public void SignedLinksSplitIntoPathSignatureAndQuery()
        {
            UrlSignatureParts hostStyle = new UrlSignatureParts("https://bucket.s3.example.com/a/b.txt?AWSAccessKeyId=K&Expires=1&Signature=abc%2B");
            Assert.Equal("abc%2B", hostStyle.GetSignature());
            Assert.Equal("/a/b.txt", hostStyle.GetPath());
            Assert.Equal("AWSAccessKeyId=K&Expires=1", hostStyle.GetQuery());
            Assert.True(hostStyle.IsHostStyle());
            Assert.False(new UrlSignatureParts("https://s3.example.com/bucket/a").IsHostStyle());
            Assert.Equal("abc+", CloudFrontClient.DecodeSignature(hostStyle.GetSignature()));
        }

        [Fact]
        public void VersionedKeysSplitKeyAndVersion()
        {
            VersionedKey versioned = new VersionedKey("a/b.txt?versionId=3HL4kqtJ");
            Assert.True(versioned.HasVersion());
            Assert.Equal("a/b.txt", versioned.GetKey());
            Assert.Equal("3HL4kqtJ", versioned.GetVersion());
            Assert.False(new VersionedKey("a/b.txt").HasVersion());
        }

        [Fact]
        public void CharactersOutsideTheBasicPlaneAreEscapedAsOneCodePoint()
        {
            // U+1F600 is two UTF-16 halves but one code point of four UTF-8 bytes; the sent query,
            // the signed query and the object path must all carry those four bytes.
            string key = "a\U0001F600";
            Assert.Equal("a%F0%9F%98%80", ByteFormatter.UrlEncode(key));
            string escape = App.Strings.StringTable.GetString70();
            string escaped = "a" + escape + "F0" + escape + "9F" + escape + "98" + escape + "80";
            Assert.Equal(escaped, SigV4Signer.UriEncode(key, true));
            Assert.Equal(escaped, S3ClientBase.BuildCanonicalUri(null, key, null, TorbeRo.Base.HttpUtil.RequestStyle.VHost, true, false), ignoreCase: true);
        }

        [Fact]
        public void PartReaderReadsItsRangeAndRewinds()
        {
            byte[] data = Bytes(100);
            using (PartStreamReader part = new PartStreamReader(new MemoryStream(data), 10, 20))
            {
                byte[] expected = new byte[10];
                Array.Copy(data, 20, expected, 0, 10);
                Assert.Equal(expected, Read(part));
                part.Position = 0;
                Assert.Equal(expected, Read(part));
                Assert.Equal(10, part.Length);
            }
        }

        [Fact]
        public void RegionKeysCompareByKindAndValue()
        {
            LocationResult mumbai = new LocationResult(IndiaRegion.Mumbai);
            Assert.Equal(mumbai, new LocationResult(IndiaRegion.Mumbai));
            Assert.Equal(mumbai.GetHashCode(), new LocationResult(IndiaRegion.Mumbai).GetHashCode());
            // Mumbai and US are both the first value of their enums, yet different keys.
            Assert.NotEqual(mumbai, new LocationResult(TorbeRo.Client.IO.BucketLocation.US));
            var table = new Dictionary<KeyBase, string>(LocationResult.CreateComparer());
            table[mumbai] = "ap-south-1";
            Assert.Equal("ap-south-1", table[new LocationResult(IndiaRegion.Mumbai)]);
        }

        [Fact]
        public void EuRegionNameReadsBackAsEu()
        {
            // The Google client has a DatacenterMapper of its own in the global namespace too.
            Type mapper = typeof(TorbeRo.S3Client.S3.Datacenter).Assembly.GetType("DatacenterMapper");
            object name = mapper.GetMethod("GetRegionName").Invoke(null, new object[] { TorbeRo.S3Client.S3.Datacenter.EU });
            Assert.Equal(TorbeRo.S3Client.S3.Datacenter.EU, mapper.GetMethod("ParseDatacenter").Invoke(null, new[] { name }));
        }

        // A PKCS#1 RSAPrivateKey in DER: SEQUENCE { version, n, e, d, p, q, dp, dq, qinv }.
        private static byte[] Der(byte tag, byte[] content)
        {
            List<byte> bytes = new List<byte> { tag };
            if (content.Length < 0x80)
            {
                bytes.Add((byte)content.Length);
            }
            else
            {
                byte[] length = BitConverter.GetBytes(content.Length);
                Array.Reverse(length);
                int skip = 0;
                while (length[skip] == 0)
                    skip++;
                bytes.Add((byte)(0x80 | (4 - skip)));
                for (int i = skip; i < 4; i++)
                    bytes.Add(length[i]);
            }
            bytes.AddRange(content);
            return bytes.ToArray();
        }

        private static byte[] Integer(byte[] value)
        {
            List<byte> content = new List<byte>();
            if ((value[0] & 0x80) != 0)
                content.Add(0);
            content.AddRange(value);
            return Der(0x02, content.ToArray());
        }

        [Fact]
        public void PemPrivateKeysSignLikeTheKeyTheyCameFrom()
        {
            using (RSACryptoServiceProvider original = new RSACryptoServiceProvider(1024))
            {
                RSAParameters p = original.ExportParameters(true);
                List<byte> body = new List<byte>();
                body.AddRange(Integer(new byte[] { 0 }));
                foreach (byte[] part in new[] { p.Modulus, p.Exponent, p.D, p.P, p.Q, p.DP, p.DQ, p.InverseQ })
                    body.AddRange(Integer(part));
                string pem = "-----BEGIN RSA PRIVATE KEY-----\n" +
                             Convert.ToBase64String(Der(0x30, body.ToArray()), Base64FormattingOptions.InsertLineBreaks) +
                             "\n-----END RSA PRIVATE KEY-----\n";

                using (RSACryptoServiceProvider decoded = PemFormat.DecodePEMKey(pem, true))
                {
                    byte[] policy = Encoding.UTF8.GetBytes("{\"Statement\":[]}");
                    byte[] signature = decoded.SignData(policy, new SHA1CryptoServiceProvider());
                    Assert.True(original.VerifyData(policy, new SHA1CryptoServiceProvider(), signature));
                }
                Assert.Null(PemFormat.DecodePEMKey("no key here", true));
            }
        }

        // Uploads through StorageClient.

        [Fact]
        public void UploadingAFileLeavesNoHandleOpen()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, Bytes(100));
                // No S3 service client can be built here (its endpoint strings are placeholders); one
                // left unconstructed fails where the upload would send, after the upload used its
                // stream factory. The Google client has a StorageClient of its own in the global
                // namespace too.
                object service = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(S3Handler));
                Type type = typeof(S3Storage).Assembly.GetType("StorageClient");
                object client = Activator.CreateInstance(type, service, TorbeRo.Base.HttpUtil.RequestStyle.Path, null, true);
                Assert.Throws<System.Reflection.TargetInvocationException>(() => type.GetMethod("PutObjectFromFile").Invoke(client, new object[] { "bucket", "a.txt", null, null, path, null }));
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Listing pages.

        private static string BaseTag(string name)
        {
            Type messages = typeof(ObjectEntry).Assembly.GetType("Strings.Messages");
            return (string)messages.GetMethod(name).Invoke(null, null);
        }

        [Fact]
        public void TruncatedListingPageContinuesFromItsLastKey()
        {
            // Element names are the same hidden-string accessors the parsers match.
            string entry = "<" + App.Strings.StringTable.ContentsTag() + "><" + BaseTag("TagContents") + "><" + BaseTag("TagKey") + ">{0}</" +
                BaseTag("TagKey") + "></" + BaseTag("TagContents") + "></" + App.Strings.StringTable.ContentsTag() + ">";
            string page = "<" + App.Strings.StringTable.ListBucketResultTag() + "><" + App.Strings.StringTable.MarkerTag() + ">a</" +
                App.Strings.StringTable.MarkerTag() + "><" + App.Strings.StringTable.IsTruncatedTag() + ">true</" + App.Strings.StringTable.IsTruncatedTag() + ">" +
                string.Format(entry, "b") + string.Format(entry, "c") + "</" + App.Strings.StringTable.ListBucketResultTag() + ">";
            using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new StringReader(page)))
            {
                InternalListBucketResult result = new BucketListResultParser().Parse(reader);
                Assert.True(result.IsTruncated);
                Assert.Equal(2, result.Objects.Count);
                // The page was asked for after "a"; asking after "a" again would return it forever.
                Assert.Equal("c", result.Marker);
            }
        }

        // CloudFront requests.

        /// <summary>A CloudFront client that keeps each request's If-Match and sends nothing.</summary>
        private sealed class RecordingCloudFrontClient : CloudFrontClient
        {
            public readonly List<string> IfMatch = new List<string>();

            public RecordingCloudFrontClient()
                : base(null, "key", "secret", new Uri("http://127.0.0.1/"))
            {
            }

            public override void ConfigureRequest(System.Net.HttpWebRequest webRequest, ClientRequest request)
            {
                IfMatch.Add(webRequest.Headers[HeaderNames.HeaderKey25]);
                throw new OperationCanceledException();
            }
        }

        [Fact]
        public void OriginAccessIdentityChangesMatchOnItsETag()
        {
            OriginAccessIdentity2 record = new OriginAccessIdentity2();
            record.SetId("E1");
            record.SetS3CanonicalUserId("canonical-user");
            OriginAccessIdentity identity = record.CreateIdentity();
            identity.Config.SetETag("etag-1");
            RecordingCloudFrontClient client = new RecordingCloudFrontClient();
            Assert.Throws<OperationCanceledException>(() => client.UpdateOriginAccessIdentity(identity));
            Assert.Equal(new[] { "etag-1" }, client.IfMatch.ToArray());
        }
    }
}
