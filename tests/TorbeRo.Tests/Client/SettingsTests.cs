using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests.Client
{
    public class SettingsTests
    {
        private static SettingsCollection RoundTrip(SettingsCollection accounts, out string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SettingsCollection));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, accounts);
                xml = writer.ToString();
            }
            using (StringReader reader = new StringReader(xml))
            {
                return (SettingsCollection)serializer.Deserialize(reader);
            }
        }

        [Fact]
        public void AccountsFileKeepsEachAccountWithItsTypeAndSecretButNotThePlainSecret()
        {
            S3Settings s3 = new S3Settings { Name = "s3", AWSKey = "AKIA1", AWSSecret = "plain-secret-1", IsGovCloudAccount = true };
            AzureSettings azure = new AzureSettings { Name = "az", Account = "acct", SharedKey = "plain-secret-2" };
            OpenStackSettings swift = new RackSpaceSettings { Name = "rs", UserName = "u", ApiKey = "plain-secret-3", AccountType = AccountType.UK };
            SettingsCollection accounts = new SettingsCollection { s3, azure, swift };

            string xml;
            SettingsCollection loaded = RoundTrip(accounts, out xml);

            Assert.DoesNotContain("plain-secret", xml);
            Assert.IsType<S3Settings>(loaded[0]);
            Assert.IsType<AzureSettings>(loaded[1]);
            Assert.IsType<RackSpaceSettings>(loaded[2]);
            Assert.Equal(s3.ID, loaded[0].ID);
            Assert.Equal("plain-secret-1", ((S3Settings)loaded[0]).AWSSecret);
            Assert.True(((S3Settings)loaded[0]).IsGovCloudAccount);
            Assert.Equal("plain-secret-2", ((AzureSettings)loaded[1]).SharedKey);
            Assert.Equal(AccountType.UK, ((RackSpaceSettings)loaded[2]).AccountType);
            Assert.True(loaded[0].Compare(s3));
        }

        [Fact]
        public void MasterPasswordProtectsTheWrittenSecretsAndAWrongPasswordFails()
        {
            try
            {
                Settings.MasterPassword = "master";
                SettingsCollection accounts = new SettingsCollection { new S3Settings { AWSKey = "k", AWSSecret = "s" } };
                string xml;
                SettingsCollection loaded = RoundTrip(accounts, out xml);
                Assert.Equal("s", ((S3Settings)loaded[0]).AWSSecret);

                string inner = Settings.Encrypt("s");
                string stored = Settings.Encrypt(inner, "master");
                Assert.Equal("s", Settings.Decrypt(Settings.Decrypt(stored, "master")));
                // A wrong password fails, or (when its garbage happens to end in valid padding) gives other text.
                string wrong = null;
                try { wrong = Settings.Decrypt(stored, "other"); } catch (CryptographicException) { }
                Assert.NotEqual(inner, wrong);
            }
            finally
            {
                Settings.MasterPassword = null;
            }
        }

        [Fact]
        public void CompareTellsWhenAnAccountNeedsARemount()
        {
            S3Settings stored = new S3Settings { Name = "a", AWSKey = "k", AWSSecret = "s" };
            S3Settings renamed = (S3Settings)stored.Clone();
            renamed.Name = "b";
            S3Settings newSecret = (S3Settings)stored.Clone();
            newSecret.AWSSecret = "other";
            S3Settings viaGateway = (S3Settings)stored.Clone();
            viaGateway.SGSettings = new SGSettings("acc", "login", "pw", "http://127.0.0.1/sg");

            Assert.True(stored.Compare(renamed));
            Assert.False(stored.Compare(newSecret));
            Assert.False(stored.Compare(viaGateway));
            Assert.False(stored.Compare(new WalrusSettings { AWSKey = "k", AWSSecret = "s" }));
        }

        [Fact]
        public void ACloneKeepsTheAccountsStoredFields()
        {
            GoogleSettings google = new GoogleSettings { ProjectID = "p", AuthType = GoogleAuthType.OAuth20, RefreshToken = "token" };
            GoogleSettings googleCopy = (GoogleSettings)google.Clone();
            Assert.Equal("token", googleCopy.RefreshToken);
            Assert.True(google.Compare(googleCopy));

            OpenStackSettings swift = new RackSpaceSettings { UserName = "u", RegionSeparator = "::" };
            Assert.Equal("::", ((OpenStackSettings)swift.Clone()).RegionSeparator);

            NirvanixSettings nirvanix = new NirvanixSettings { UserName = "u", AllowRequesterPay = true };
            Assert.True(((NirvanixSettings)nirvanix.Clone()).AllowRequesterPay);
        }

        [Fact]
        public void AListWhereEveryoneHasNoRightsAndTheOwnerAllIsDefault()
        {
            var acl = new TorbeRo.Client.Security.FakeCloudClientACL();
            acl.AddPrincipal(new TorbeRo.Base.Data.ACLPrincipal("o", "owner", false, TorbeRo.Base.Data.PrincipalType.Owner), true, true, true, true, true);
            acl.AddPrincipal(new TorbeRo.Base.Data.ACLPrincipal("e", "everyone", true, TorbeRo.Base.Data.PrincipalType.AllUsers), false, false, false, false, false);
            Assert.True(acl.IsDefault);

            acl.ACE[1].Read = true;
            Assert.False(acl.IsDefault);
        }

        [Fact]
        public void RemovingAnEntryThroughTheListTakesItOutOfTheInMemoryList()
        {
            var acl = new TorbeRo.Client.Security.FakeCloudClientACL();
            var ace = acl.AddPrincipal(new TorbeRo.Base.Data.ACLPrincipal("o", "owner", false), true, true, true, true, true);
            Assert.True(acl.Remove(ace));
            Assert.Equal(0, acl.Count);
        }

        [Fact]
        public void AListBuiltFromTheInMemoryListHoldsItsEntries()
        {
            var acl = new TorbeRo.Client.Security.FakeCloudClientACL();
            var ace = acl.AddPrincipal(new TorbeRo.Base.Data.ACLPrincipal("o", "owner", false), true, true, true, true, true);
            Assert.True(acl.Contains(ace));
            Assert.Same(ace, new System.Collections.Generic.List<TorbeRo.Client.Security.CloudClientACE>(acl)[0]);
        }
    }
}
