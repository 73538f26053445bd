using System;
using System.IO;
using System.Text;
using TorbeRo.AzureClient.Security;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using Xunit;

namespace TorbeRo.Tests.AzureClient
{
    /// <summary>
    /// The Azure client's own rules: container names checked before any request, replies mapped to
    /// exceptions, permission letters in their order. The service calls themselves cannot reach a
    /// server here: the protocol's strings (scheme, query fields, header names) are hidden-string
    /// placeholders.
    /// </summary>
    public class AzureClientTests
    {
        private static BlobStorageClient CreateClient()
        {
            // The client targets a local endpoint, but every test in this class either fails
            // before a request or never sends one.
            AzureStorageClient rest = new AzureStorageClient("devstoreaccount1", Convert.ToBase64String(new byte[64]), "127.0.0.1:10000", true, false, null);
            // RequestStyle.Path puts the account in the path instead of the host name.
            return new BlobStorageClient(rest, RequestStyle.Path, false, false);
        }

        [Fact]
        public void CreateContainer_RefusesNamesThatAreNoDnsNames_BeforeAnyRequest()
        {
            BlobStorageClient client = CreateClient();
            // Upper-case letters are refused.
            Assert.Throws<ArgumentException>(() => client.CreateContainer("Upper"));
            // Two characters are below the minimum length.
            Assert.Throws<ArgumentException>(() => client.CreateContainer("ab"));
            // A hyphen may not start or end the name.
            Assert.Throws<ArgumentException>(() => client.CreateContainer("-leading"));
            Assert.Throws<ArgumentException>(() => client.CreateContainer("trailing-"));
            // Lower-case letters, digits and an inner hyphen are accepted.
            Assert.True(client.IsValidContainerName("photos-2024"));
        }

        [Fact]
        public void FailedReplies_BecomeTheMatchingExceptions()
        {
            Assert.IsType<Status403Exception>(BlobStorageClient.ToException(Reply(HttpStatusInfo.Forbidden, string.Empty)));
            Assert.IsType<Status404Exception>(BlobStorageClient.ToException(Reply(HttpStatusInfo.NotFound, string.Empty)));
            Assert.IsType<OperationCanceledException>(BlobStorageClient.ToException(Reply(HttpStatusInfo.Cancelled, string.Empty)));
            // A missing reply still becomes an exception instead of a null.
            Assert.IsType<ClientLibException>(BlobStorageClient.ToException(null));

            Exception badRequest = BlobStorageClient.ToException(Reply(HttpStatusInfo.BadRequest,
                "<Error><Code>AuthenticationFailed</Code><Message>general</Message><AuthenticationErrorDetail>the detail</AuthenticationErrorDetail></Error>"));
            Assert.IsType<BadRequestException>(badRequest);
            // When the body has both elements, the message comes from AuthenticationErrorDetail,
            // not Message.
            Assert.Equal("the detail", badRequest.Message);
        }

        [Fact]
        public void PermissionLetters_MustKeepTheirOrder()
        {
            // Letters must appear in the order r, w, d, l; any subset in that order parses.
            Assert.Equal(AccessType.Read | AccessType.Write | AccessType.Delete | AccessType.List, AccessTypeConverter.ParseAccessPermissions("rwdl"));
            // Null means no permissions, not an error.
            Assert.Equal(AccessType.None, AccessTypeConverter.ParseAccessPermissions(null));
            // Valid letters in the wrong order are refused.
            Assert.ThrowsAny<Exception>(() => AccessTypeConverter.ParseAccessPermissions("wr"));
            Assert.ThrowsAny<Exception>(() => AccessTypeConverter.ParseAccessPermissions("ldw"));
        }

        private static ApiResponse Reply(HttpStatusInfo status, string body)
        {
            // The headers are empty, and an empty body gives a zero-length stream.
            return new ApiResponse(status, new CaseInsensitiveDictionary(false), new MemoryStream(Encoding.UTF8.GetBytes(body)));
        }
    }
}
