using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Strings;
using TorbeRo.S3Client.Glacier.Exceptions;
using Xunit;

namespace TorbeRo.Tests.S3Client
{
    /// <summary>
    /// The archive (Glacier) client's requests reach no server here (their verbs, paths and header
    /// names are hidden-string placeholders), and neither do the local store's own statements. These
    /// tests cover the rules the archive classes rest on: the tree hash of an upload, the archive
    /// description that carries a file's path and time, reading an inventory, and the local store
    /// running statements with parameters.
    /// </summary>
    public class GlacierTests
    {
        private static byte[] Sha256(byte[] data, int offset, int count)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(data, offset, count);
            }
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            return a.Concat(b).ToArray();
        }

        [Fact]
        public void TreeHashHashesMegabyteLeavesAndCombinesThemPairwise()
        {
            const int MiB = 1024 * 1024;
            byte[] data = new byte[2 * MiB + MiB / 2];
            new Random(7).NextBytes(data);
            byte[] h1 = Sha256(data, 0, MiB);
            byte[] h2 = Sha256(data, MiB, MiB);
            byte[] h3 = Sha256(data, 2 * MiB, MiB / 2);
            byte[] expected = Sha256(Concat(Sha256(Concat(h1, h2), 0, 64), h3), 0, 64);

            Assert.Equal(expected, TreeHash.ComputeTreeHash(new MemoryStream(data)));
            // One leaf: the tree hash is the plain hash.
            Assert.Equal(Sha256(data, 0, 1000), TreeHash.ComputeTreeHash(new MemoryStream(data, 0, 1000)));
        }

        [Fact]
        public void ArchiveDescriptionCarriesThePathTimeAndSizeInPrintableText()
        {
            DateTime modified = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            string text = new ArchiveChecksum("docs/Fär ö/a \"b\".txt", modified, ArchiveFlags.None, 1234).D();
            Assert.All(text, ch => Assert.InRange(ch, ' ', '~'));

            ArchiveChecksum read = ArchiveChecksum.Parse(text);
            Assert.True(read.HasMetadata());
            Assert.Equal("docs/Fär ö/a \"b\".txt", read.GetPath());
            Assert.Equal(modified, read.GetModifiedUtc());
            Assert.Equal(1234L, read.GetOriginalSize());

            Assert.False(ArchiveChecksum.Parse("backup of monday").HasMetadata());
            Assert.Throws<ArgumentException>(() => new ArchiveChecksum(new string('a', 1100), null, ArchiveFlags.None, null).D());
        }

        [Fact]
        public void InventoryCsvIsReadRowByRowAndNeedsItsHeader()
        {
            string header = string.Join(",", StringTable.fK(), StringTable.GetString924(), StringTable.fE(), StringTable.GetString944(), StringTable.ff());
            string description = new ArchiveChecksum("a/b, c.txt", null, ArchiveFlags.None, null).D();
            string csv = header + "\n"
                + "id1,\"" + description.Replace("\"", "\"\"") + "\",2021-05-06T07:08:09Z,42,abcd\n"
                + "not an archive\n"
                + "id2,plain text,2021-05-06T07:08:09Z,7,ef01\n";

            List<ArchiveRecord> records = GlacierClient.ReadInventoryCsv(new MemoryStream(Encoding.UTF8.GetBytes(csv))).ToList();

            Assert.Equal(new[] { "id1", "id2" }, records.Select(r => r.GetArchiveId()).ToArray());
            Assert.Equal("b, c.txt", records[0].GetName());
            Assert.Equal(42L, records[0].GetSize());
            Assert.Equal("abcd", records[0].GetTreeHash());
            Assert.Equal("plain text", records[1].GetName());

            Assert.Throws<CSVParseException>(() => GlacierClient.ReadInventoryCsv(new MemoryStream(Encoding.UTF8.GetBytes("ArchiveId,Size\n"))).ToList());
        }

        private sealed class ItemStore : DatabaseBase
        {
            public ItemStore(string path)
            {
                Init(path);
            }

            public int Version
            {
                get { return GetDbVersion(); }
            }

            protected override SqlDialect CreateSqlDialect()
            {
                return new SqliteDialect();
            }

            protected override CommandDefinition[] CreateSetupStatements()
            {
                return new[] { new CommandDefinition("CREATE TABLE items (id INTEGER PRIMARY KEY, name TEXT, size INTEGER)") };
            }

            protected override int GetTargetVersion()
            {
                return 3;
            }

            protected override void Initialize()
            {
                ExecuteQuerySetEvaluator("SELECT COUNT(*) FROM items", reader =>
                {
                    reader.Read();
                    SetDbVersion(Convert.ToInt32(reader.GetValue(0)));
                }, new object[0]);
            }
        }

        [Fact]
        public void LocalStoreTakesValuesAsParametersAndReturnsTheNewRowsId()
        {
            string path = Path.Combine(Path.GetTempPath(), "glacier-store-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                ItemStore store = new ItemStore(path);
                Assert.Equal(3, store.Version);

                int first = store.ExecuteInsertCommand("INSERT INTO items (name, size) VALUES (?, ?)", new object[] { "O'Brien'); DROP TABLE items; --", 5 });
                int second = store.ExecuteInsertCommand("INSERT INTO items (name, size) VALUES (?, ?)", new object[] { "b", 7 });
                Assert.Equal(first + 1, second);
                Assert.Equal("O'Brien'); DROP TABLE items; --", store.ExecuteScalarQuery("SELECT name FROM items WHERE id = ?", new object[] { first }));

                List<long> sizes = new List<long>();
                store.ExecuteQuerySetEvaluator("SELECT size FROM items WHERE size > ? ORDER BY size", reader =>
                {
                    while (reader.Read())
                    {
                        sizes.Add(reader.GetInt64(0));
                    }
                }, new object[] { 4 });
                Assert.Equal(new long[] { 5, 7 }, sizes.ToArray());

                // An existing file is not set up again: its version is read from it.
                Assert.Equal(2, new ItemStore(path).Version);
            }
            finally
            {
                SqliteDatabase.ClearPools();
                File.Delete(path);
            }
        }
    }
}
