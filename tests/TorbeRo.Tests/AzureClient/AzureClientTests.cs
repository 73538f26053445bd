using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Security;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Options;
using TorbeRo.Client.SG;
using Xunit;

namespace TorbeRo.Tests.AzureClient
{
    /// <summary>
    /// The Azure client's own rules: container names checked before any request, replies mapped to
    /// exceptions, permission letters in their order. The protocol's strings (scheme, query fields,
    /// header names) are hidden-string placeholders, so service calls reach only FakeService, which
    /// carries the placeholder scheme over HTTP.
    /// </summary>
    public class AzureClientTests
    {
        private static BlobStorageClient CreateClient()
        {
            AzureStorageClient rest = new AzureStorageClient("devstoreaccount1", Convert.ToBase64String(new byte[64]), "127.0.0.1:10000", true, false, null);
            return new BlobStorageClient(rest, RequestStyle.Path, false, false);
        }

        [Fact]
        public void CreateContainer_RefusesNamesThatAreNoDnsNames_BeforeAnyRequest()
        {
            BlobStorageClient client = CreateClient();
            Assert.Throws<ArgumentException>(() => client.CreateContainer("Upper"));
            Assert.Throws<ArgumentException>(() => client.CreateContainer("ab"));
            Assert.Throws<ArgumentException>(() => client.CreateContainer("-leading"));
            Assert.Throws<ArgumentException>(() => client.CreateContainer("trailing-"));
            Assert.True(client.IsValidContainerName("photos-2024"));
        }

        [Fact]
        public void FailedReplies_BecomeTheMatchingExceptions()
        {
            Assert.IsType<Status403Exception>(BlobStorageClient.ToException(Reply(HttpStatusInfo.Forbidden, string.Empty)));
            Assert.IsType<Status404Exception>(BlobStorageClient.ToException(Reply(HttpStatusInfo.NotFound, string.Empty)));
            Assert.IsType<OperationCanceledException>(BlobStorageClient.ToException(Reply(HttpStatusInfo.Cancelled, string.Empty)));
            Assert.IsType<ClientLibException>(BlobStorageClient.ToException(null));

            Exception badRequest = BlobStorageClient.ToException(Reply(HttpStatusInfo.BadRequest,
                "<Error><Code>AuthenticationFailed</Code><Message>general</Message><AuthenticationErrorDetail>the detail</AuthenticationErrorDetail></Error>"));
            Assert.IsType<BadRequestException>(badRequest);
            Assert.Equal("the detail", badRequest.Message);
        }

        [Fact]
        public void PermissionLetters_MustKeepTheirOrder()
        {
            Assert.Equal(AccessType.Read | AccessType.Write | AccessType.Delete | AccessType.List, AccessTypeConverter.ParseAccessPermissions("rwdl"));
            Assert.Equal(AccessType.None, AccessTypeConverter.ParseAccessPermissions(null));
            Assert.ThrowsAny<Exception>(() => AccessTypeConverter.ParseAccessPermissions("wr"));
            Assert.ThrowsAny<Exception>(() => AccessTypeConverter.ParseAccessPermissions("ldw"));
        }

        [Fact]
        public void BlobListing_WithoutWhitespace_GivesEveryEntryAndField()
        {
            // Servers send the listing with no whitespace between elements. The names are the
            // placeholders the parser reads ("ServiceNames." and the accessor's name).
            string xml = "<L>"
                + El("BlobTerminator", El("BlobName", "a.txt") + El("BlobProperties", El("BlobPropertiesLastModified", "Mon, 01 Jan 2024 10:00:00 GMT")
                    + El("BlobETag", "0x1") + El("BlobPropertiesContentLength", "5") + El("BlobPropertiesContentType", "text/plain"))
                    + El("BlobMetadata", El("k1", "v1") + "<ServiceNames.k2/>" + El("k3", "v3")))
                + El("BlobTerminator", El("BlobName", "b.txt") + El("BlobProperties", El("BlobPropertiesContentLength", "7") + El("BlobETag", "0x2")))
                + "</L>";
            List<BlobProperties> blobs = new List<BlobProperties>();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "ServiceNames.BlobTerminator")
                    {
                        blobs.Add(BlobProperties.Parse(reader));
                    }
                }
            }

            Assert.Equal(2, blobs.Count);
            Assert.Equal("a.txt", blobs[0].GetKey());
            Assert.Equal(new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc), blobs[0].GetLastModified().ToUniversalTime());
            Assert.Equal("0x1", blobs[0].GetETag());
            Assert.Equal(5, blobs[0].GetSize());
            Assert.Equal("text/plain", blobs[0].ContentType);
            Assert.Equal("text/plain", blobs[0].BuildMetadata().GetValueOrNull("ServiceNames.BlobPropertiesContentType"));
            Assert.Equal("v1", blobs[0].Metadata.GetValueOrNull("ServiceNames.k1"));
            Assert.Equal("", blobs[0].Metadata.GetValueOrNull("ServiceNames.k2"));
            Assert.Equal("v3", blobs[0].Metadata.GetValueOrNull("ServiceNames.k3"));
            Assert.Equal("b.txt", blobs[1].GetKey());
            Assert.Equal(7, blobs[1].GetSize());
            Assert.Equal("0x2", blobs[1].GetETag());
            Assert.False(blobs[0].IsSnapshot);
        }

        [Fact]
        public void BlockList_ResentAfterServerError_SendsTheWholeListAgain()
        {
            using (FakeService service = new FakeService(500, 201))
            {
                List<AzureBlock> blocks = new List<AzureBlock> { new AzureBlock(new byte[] { 1, 2, 3 }, 3) };

                ApiResponse reply = service.Client().PutBlockList(RequestStyle.Path, "photos", "a.txt", blocks, null, null, false);

                Assert.Equal(HttpStatusInfo.Created, reply.Status);
                Assert.Equal(2, service.Bodies.Count);
                Assert.NotEmpty(service.Bodies[0]);
                Assert.Equal(service.Bodies[0], service.Bodies[1]);
            }
        }

        [Fact]
        public void CopyBlob_ToALeasedBlob_SendsTheLeaseId()
        {
            using (FakeService service = new FakeService(202))
            {
                // The length is given, since the default length is a placeholder and no number.
                CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
                headers[HeaderNames.HeaderKey13] = "0";
                new BlobStorageClient(service.Client(), RequestStyle.Path, false, false).CopyBlob("source", "photos", "a.txt", "lease-1", headers, null);

                Assert.Equal("lease-1", service.Headers[0][StorageConstants.Headers.ContainerLeaseId]);
            }
        }

        [Fact]
        public void BlobExistence_IsFalseOnlyForNotFound_AndAFailedLookupIsNotKept()
        {
            using (FakeService service = new FakeService(404, 403, 200))
            {
                AzureSettings account = new AzureSettings { Account = "devstoreaccount1", SharedKey = Convert.ToBase64String(new byte[64]), ServicePoint = service.Host, IsDevStoreAccount = true, UseSSL = false, RequestStyle = RequestStyle.Path };

                Assert.False(new BlobItem(account, null, "photos", "gone.txt", 0, DateTime.MinValue, null).IsDirectory);
                BlobItem blob = new BlobItem(account, null, "photos", "a.txt", 0, DateTime.MinValue, null);
                Assert.Throws<Status403Exception>(() => blob.IsDirectory);
                Assert.True(blob.IsDirectory);
            }
        }

        [Fact]
        public void SigningThroughTheGateway_FailsOnAnyGatewayFault()
        {
            using (FakeService service = new FakeService(500))
            {
                service.Reply = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault><faultcode>soap:Server</faultcode>"
                    + "<faultstring>fault</faultstring><detail><Error><Id>2002</Id><Message>account locked</Message></Error></detail></soap:Fault></soap:Body></soap:Envelope>";
                AzureStorageClient rest = new AzureStorageClient("user", "password", "account", "http://" + service.Host + "/sg", service.Host, false, delegate { return new ExponentialBackoff(0, 0); });

                Exception error = Assert.Throws<SecurityGatewayException>(() => rest.GetList(RequestStyle.Path, "photos", "a.txt"));
                Assert.Equal("account locked", error.Message);
                Assert.Equal(1, service.Bodies.Count);
            }
        }

        /// <summary>
        /// A service on a free port of 127.0.0.1 that answers its requests with the given statuses in
        /// turn (the last one for every later request) and keeps each request's headers and body.
        /// The client's address starts with the hidden scheme texts (their placeholders), so that
        /// prefix is sent over HTTP to this service; the client's version is a real date while it
        /// runs, since the version placeholder is no date to compare.
        /// </summary>
        private sealed class FakeService : IDisposable, IWebRequestCreate
        {
            private readonly HttpListener m_listener = new HttpListener();
            private readonly int[] m_statuses;
            private readonly string m_apiVersion = AzureStorageClient.ApiVersion;
            public readonly List<WebHeaderCollection> Headers = new List<WebHeaderCollection>();
            public readonly List<byte[]> Bodies = new List<byte[]>();
            public readonly string Host;
            public string Reply = string.Empty;

            public FakeService(params int[] statuses)
            {
                m_statuses = statuses;
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Host = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                m_listener.Prefixes.Add("http://" + Host + "/");
                m_listener.Start();
                WebRequest.RegisterPrefix("servicenames.dcservicenames.dd" + Host, this);
                AzureStorageClient.ApiVersion = StorageConstants.Version20090919;
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public AzureStorageClient Client()
            {
                return new AzureStorageClient("devstoreaccount1", Convert.ToBase64String(new byte[64]), Host, true, false, delegate { return new ExponentialBackoff(1, 0); });
            }

            public WebRequest Create(Uri uri)
            {
                return WebRequest.Create("http://" + Host + "/" + uri.AbsoluteUri.Substring(("servicenames.dcservicenames.dd" + Host).Length));
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = m_listener.GetContext();
                        MemoryStream body = new MemoryStream();
                        context.Request.InputStream.CopyTo(body);
                        Headers.Add(new WebHeaderCollection { context.Request.Headers });
                        Bodies.Add(body.ToArray());
                        context.Response.StatusCode = m_statuses[Math.Min(Bodies.Count, m_statuses.Length) - 1];
                        context.Response.ContentType = "text/xml; charset=utf-8";
                        byte[] reply = Encoding.UTF8.GetBytes(Reply);
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            }

            public void Dispose()
            {
                AzureStorageClient.ApiVersion = m_apiVersion;
                m_listener.Close();
            }
        }

        private static string El(string name, string content)
        {
            return "<ServiceNames." + name + ">" + content + "</ServiceNames." + name + ">";
        }

        private static ApiResponse Reply(HttpStatusInfo status, string body)
        {
            return new ApiResponse(status, new CaseInsensitiveDictionary(false), new MemoryStream(Encoding.UTF8.GetBytes(body)));
        }
    }
}
