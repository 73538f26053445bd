using System;
using System.IO;
using System.Linq;
using TorbeRo.Base;
using TorbeRo.Drive.Options;
using Xunit;

namespace TorbeRo.Tests.Drive
{
    /// <summary>
    /// The settings files the options program writes and the service reads.
    /// </summary>
    public class OptionsFilesTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, deleted in Dispose. Save is given paths inside it
        /// before the folder exists.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "drive-options-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MappedDrivesFileKeepsDrivesCacheAndLogging()
        {
            string file = Path.Combine(folder, "drives.xml");
            var drives = new MappedDrives();
            var drive = new MappedDriveSettings();
            // The SerialNumber read back is the first eight hex digits of this ID in upper case:
            // "0A1B2C3D".
            drive.ID = "0a1b2c3d-0000-0000-0000-000000000001";
            drive.DriveLetter = "Q";
            drive.Path = "bucket/docs";
            drive.VolumeLabel = "Docs";
            drive.AccountID = "account-1";
            drive.MountAtStartup = false;
            drives.MappedDriveCollection.Add(drive);
            drives.CacheOptions.FileCacheDirectory = "cache-here";
            drives.CacheOptions.FolderCacheExpirationTime = TimeSpan.FromSeconds(90);
            drives.Logging.Level = LoggingLevel.Debug;
            // The string form of LogReadDataMessages; "true" turns it on.
            drives.Logging.LogReadDataMessagesString = "true";
            drives.Logging.FileFilter = "*.txt";

            MappedDrives.Save(drives, file);
            MappedDrives loaded = MappedDrives.Load(file);

            // Equals compares the whole drive entry, so every field set above must survive the
            // file.
            Assert.True(loaded.MappedDriveCollection.Single().Equals(drive));
            Assert.Equal("0A1B2C3D", loaded.MappedDriveCollection[0].SerialNumber);
            Assert.Equal("cache-here", loaded.CacheOptions.FileCacheDirectory);
            Assert.Equal(TimeSpan.FromSeconds(90), loaded.CacheOptions.FolderCacheExpirationTime);
            ILoggingOptions logging = loaded.Logging;
            Assert.Equal(LoggingLevel.Debug, loaded.Logging.Level);
            Assert.True(logging.LogReadDataMessages);
            // Only Level and the read flag were set, yet error messages are on and write-data
            // messages are off.
            Assert.True(logging.LogErrorMessages);
            Assert.False(logging.LogWriteDataMessages);
            Assert.Equal("*.txt", logging.FileFilter);
        }

        [Fact]
        public void AccountsFileKeepsAccountsAndProxy()
        {
            string file = Path.Combine(folder, "accounts.xml");
            var accounts = new Accounts();
            var account = new TorbeRo.Client.Options.S3Settings();
            account.Name = "Backup bucket";
            accounts.SettingsCollection.Add(account);
            accounts.ProxySettings.UseDefault = false;
            accounts.ProxySettings.Address = "proxy.local";
            accounts.ProxySettings.Port = 3128;
            accounts.ProxySettings.Password = "secret";

            Accounts.Save(accounts, file);
            Accounts loaded = Accounts.Load(file);

            var loadedAccount = Assert.IsType<TorbeRo.Client.Options.S3Settings>(loaded.SettingsCollection.Single());
            Assert.Equal(account.ID, loadedAccount.ID);
            Assert.Equal("Backup bucket", loadedAccount.Name);
            Assert.False(loaded.ProxySettings.UseDefault);
            Assert.Equal("proxy.local", loaded.ProxySettings.Address);
            Assert.Equal(3128, loaded.ProxySettings.Port);
            Assert.Equal("secret", loaded.ProxySettings.Password);
            // The password loads back as set, but its text never appears in the file.
            Assert.DoesNotContain("secret", File.ReadAllText(file));
        }

        [Fact]
        public void UnreadableFileIsSetAsideAndDefaultsAreRead()
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "service.xml");
            File.WriteAllText(file, "<not settings");

            // Load does not throw. It moves the unreadable file aside and returns defaults, whose
            // Channel is "ipc".
            ServiceSettings loaded = ServiceSettings.Load(file);

            Assert.Equal("ipc", loaded.Channel);
            Assert.False(File.Exists(file));
            // Matched by pattern because the middle of the backup name varies; there must be
            // exactly one.
            Assert.Single(Directory.GetFiles(folder, "service.xml.*.bak"));
        }

        [Fact]
        public void ServiceSettingsFileKeepsChannelAndPort()
        {
            string file = Path.Combine(folder, "service.xml");
            var settings = new ServiceSettings();
            settings.Channel = "tcp";
            settings.Port = 8123;

            ServiceSettings.Save(settings, file);
            ServiceSettings loaded = ServiceSettings.Load(file);

            // "tcp" differs from the default "ipc", so this value can only have come from the
            // file.
            Assert.Equal("tcp", loaded.Channel);
            Assert.Equal(8123, loaded.Port);
        }
    }
}
