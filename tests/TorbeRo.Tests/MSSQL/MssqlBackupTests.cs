using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SQLDMO;
using TorbeRo.Backup.MSSQL.Exceptions;
using Xunit;

namespace TorbeRo.Tests.MSSQL
{
    public class MssqlBackupTests
    {
        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mssql-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The SQL Server instance SQLEXPRESS (it runs before any client creates a device set on it),
        /// with its database Sales: 150000 bytes, two full buffers and a part.
        /// </summary>
        private static SqlServerInstance SalesServer(out byte[] data)
        {
            var folder = NewFolder();
            data = new byte[150000];
            new Random(7).NextBytes(data);
            File.WriteAllBytes(Path.Combine(folder, "Sales.mdf"), data);
            return new SqlServerInstance("SQLEXPRESS", folder);
        }

        /// <summary>
        /// Creates the client's device set and has the server back up Sales into it on its own thread.
        /// </summary>
        private static Task StartBackup(SqlServerInstance instance, SqlDmoWrapper set, string device)
        {
            var config = new CommandParameters { m_nStripesCount = 1, m_nBackupType = RequestMode.Full };
            set.ConnectWithLogin("SQLEXPRESS", device, ref config);
            return Task.Run(() => instance.BackupDatabase("Sales", device));
        }

        [Fact]
        public async Task BackupStreamsTheDatabaseThroughTheVirtualDevice()
        {
            var target = Path.Combine(NewFolder(), "Sales.bak");
            byte[] data;
            var instance = SalesServer(out data);
            using (var set = new SqlDmoWrapper())
            {
                var server = StartBackup(instance, set, "CBB_full_0");
                using (var stream = BufferedComStream.Open(set, "CBB_full_0"))
                using (var file = File.Create(target))
                {
                    // Reads smaller than a buffer, so buffers are served in parts and across their ends.
                    stream.CopyTo(file, 1000);
                }
                await server;
            }
            Assert.Equal(data, File.ReadAllBytes(target));
        }

        [Fact]
        public async Task AbortEndsTheStreamAfterTheBufferInHand()
        {
            byte[] data;
            var instance = SalesServer(out data);
            using (var set = new SqlDmoWrapper())
            {
                var server = StartBackup(instance, set, "CBB_abort_0");
                using (var stream = BufferedComStream.Open(set, "CBB_abort_0"))
                {
                    var buffer = new byte[1000];
                    int total = stream.Read(buffer, 0, buffer.Length), read;
                    set.Refresh();
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        total += read;

                    Assert.Equal(64 * 1024, total);
                    Assert.Equal(0, stream.Read(buffer, 0, buffer.Length));
                }
                await Assert.ThrowsAsync<OperationCanceledException>(() => server);
            }
        }

        [Fact]
        public async Task RequestFlushCompletesTheNextBufferAsAborted()
        {
            byte[] data;
            var instance = SalesServer(out data);
            using (var set = new SqlDmoWrapper())
            {
                var server = StartBackup(instance, set, "CBB_flush_0");
                using (var stream = BufferedComStream.Open(set, "CBB_flush_0"))
                {
                    var buffer = new byte[1000];
                    stream.Read(buffer, 0, buffer.Length);
                    stream.RequestFlush();
                    while (stream.Read(buffer, 0, buffer.Length) > 0)
                    {
                    }
                }
                var failure = await Assert.ThrowsAsync<IOException>(() => server);
                Assert.Contains("code 995", failure.Message);
            }
        }

        [Fact]
        public async Task DisposeCompletesTheBufferInHandAsAborted()
        {
            byte[] data;
            var instance = SalesServer(out data);
            using (var set = new SqlDmoWrapper())
            {
                var server = StartBackup(instance, set, "CBB_dispose_0");
                using (var stream = BufferedComStream.Open(set, "CBB_dispose_0"))
                    stream.Read(new byte[1000], 0, 1000);
                var failure = await Assert.ThrowsAsync<IOException>(() => server);
                Assert.Contains("code 995", failure.Message);
            }
        }

        [Fact]
        public void OnlyDeviceFailuresAreWrapped()
        {
            var timeout = ErrorCodeException.Wrap(new COMException("timeout", unchecked((int)0x80770006)));
            Assert.Equal(ErrorCode.VD_E_TIMEOUT, Assert.IsType<ErrorCodeException>(timeout).Kind);

            var other = new COMException("failure", unchecked((int)0x80004005));
            Assert.Same(other, ErrorCodeException.Wrap(other));
        }

        /// <summary>A database whose statistics are loaded already, as the server would give them.</summary>
        private static Database Loaded(DatabaseStatus state, string stateText, RecoveryModel model, string modelText)
        {
            var database = new Database(new SqlServerConnection("(local)"), "Sales");
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(Database).GetField("_state", fields).SetValue(database, new DatabaseInfo(state, stateText));
            typeof(Database).GetField("_recoveryModel", fields).SetValue(database, new RecoveryModelInfo(model, modelText));
            typeof(Database).GetField("_updated", fields).SetValue(database, true);
            return database;
        }

        [Fact]
        public void BackupOfADatabaseNotOnlineIsRefusedAndItsTargetRemoved()
        {
            var target = Path.Combine(NewFolder(), "Sales.bak");
            File.WriteAllText(target, "left over");
            var database = Loaded((DatabaseStatus)6, "OFFLINE", (RecoveryModel)1, "FULL");

            var refused = Assert.Throws<InvalidDatabaseStateException>(
                () => database.RunBackup(BackupType.FULL, target, true, false, false, new CancelRegistry()));

            Assert.Equal("You cannot backup a database in state OFFLINE", refused.Message);
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void LogBackupIsRefusedUnderTheHighRecoveryModel()
        {
            var database = Loaded(DatabaseStatus.Online, "ONLINE", RecoveryModel.High, "SIMPLE");

            var refused = Assert.Throws<InvalidRecoveryModelException>(
                () => database.RunBackup(BackupType.TRANSACTION_LOG, Path.Combine(NewFolder(), "Sales.trn"), true, false, false, new CancelRegistry()));

            Assert.Equal("You cannot backup a database in recovery mode SIMPLE", refused.Message);
        }

        private sealed class Instance : SqlInstance
        {
            private readonly Version _version;
            private readonly SqlEdition _edition;

            public Instance(string version, SqlEdition edition) : base("(local)")
            {
                _version = new Version(version);
                _edition = edition;
            }

            public override void ClearCache()
            {
            }

            public override List<Database> Databases() => new List<Database>();

            public override bool HasValidLogin() => true;

            public override Version ServerVersion() => _version;

            public override SqlEdition Edition() => _edition;
        }

        [Theory]
        [InlineData("12.0.2000.8", SqlEdition.Key2, true)]
        [InlineData("11.0.2100.60", SqlEdition.Key4, true)]
        [InlineData("11.0.2100.60", SqlEdition.Key2, false)]
        [InlineData("10.50.1600.1", SqlEdition.Key3, true)]
        [InlineData("10.50.1600.1", SqlEdition.Key4, false)]
        [InlineData("9.0.1399.6", SqlEdition.Key1, false)]
        public void SupportsBackupByVersionAndEdition(string version, SqlEdition edition, bool supported)
        {
            Assert.Equal(supported, new Instance(version, edition).SupportsBackup());
        }
    }
}
