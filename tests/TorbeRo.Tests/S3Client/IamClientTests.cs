using System.IO;
using System.Net;
using System.Text;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.S3Client.IAM;
using TorbeRo.S3Client.IAM.Data;
using Xunit;

namespace TorbeRo.Tests.S3Client
{
    /// <summary>
    /// The IAM client's calls reach no server here (their HTTP verb is a hidden-string
    /// placeholder); this covers what its calls rest on: a page of a reply and the service's error.
    /// </summary>
    public class IamClientTests
    {
        private const string Ns = "https://iam.amazonaws.com/doc/2010-05-08/";

        [Fact]
        public void ReplyPagesAndServiceErrorsAreRead()
        {
            string page = "<ListUsersResponse xmlns=\"" + Ns + "\"><ListUsersResult><Users>"
                + "<member><Path>/</Path><UserName>bob</UserName><UserId>AID1</UserId><Arn>arn:aws:iam::123456789012:user/bob</Arn></member>"
                + "</Users><IsTruncated>true</IsTruncated><Marker>next</Marker></ListUsersResult>"
                + "<ResponseMetadata><RequestId>r1</RequestId></ResponseMetadata></ListUsersResponse>";
            ListUsersResult result = IamClient.ReadResponse<ListUsersResponse>(new MemoryStream(Encoding.UTF8.GetBytes(page))).ListUsersResult;
            Assert.Equal("bob", result.Users[0].UserName);
            Assert.True(result.IsTruncated);
            Assert.Equal("next", result.Marker);

            string error = "<ErrorResponse xmlns=\"" + Ns + "\"><Error><Type>Sender</Type><Code>DeleteConflict</Code>"
                + "<Message>must remove policies first</Message></Error><RequestId>r2</RequestId></ErrorResponse>";
            IamException e = IamClient.ReadError(new LightWebException("failed", new WebException("failed"), error));
            Assert.Equal(TorbeRo.S3Client.IAM.ErrorCode.DeleteConflict, e.Code);
            Assert.Equal("must remove policies first", e.Message);

            Assert.Null(IamClient.ReadError(new LightWebException("failed", new WebException("failed"), "<html>proxy</html>")));
        }

        [Fact]
        public void EmptyMetadataChildIsReadAsNull()
        {
            string reply = "<GetUserResponse xmlns=\"" + Ns + "\"><GetUserResult><User><UserName>bob</UserName></User></GetUserResult>"
                + "<ResponseMetadata><RequestId/><HostId>h1</HostId></ResponseMetadata></GetUserResponse>";
            GetUserResponse response = IamClient.ReadResponse<GetUserResponse>(new MemoryStream(Encoding.UTF8.GetBytes(reply)));
            Assert.Equal("bob", response.GetUserResult.User.UserName);
            Assert.Null(response.Metadata.MetaData["RequestId"]);
            Assert.Equal("h1", response.Metadata.MetaData["HostId"]);
        }
    }
}
