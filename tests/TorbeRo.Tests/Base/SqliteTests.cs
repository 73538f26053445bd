using System;
using System.IO;
using Xunit;

namespace TorbeRo.Tests.Base
{
    public class SqliteTests
    {
        private class ItemDatabase : SqliteDatabase
        {
            public ItemDatabase(string path)
            {
                // Opening the database runs GetInitialCommands, so the table exists before the
                // first insert.
                Open(path);
            }

            protected override CommandDefinition[] GetInitialCommands()
            {
                return new[] { new CommandDefinition("CREATE TABLE item (name TEXT, size INTEGER)") };
            }
        }

        [Fact]
        public void ParametersAreStoredAndReadBack()
        {
            // The GUID folder keeps runs apart, and the finally block deletes it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "items.db");
            try
            {
                var db = new ItemDatabase(path);
                // The apostrophe in "it's" checks that the values go through parameters.
                db.ExecuteNonQuery("INSERT INTO item (name, size) VALUES (?, ?)", "it's", 42L);
                // Convert.ToInt64 accepts whatever integer type the scalar comes back as.
                Assert.Equal(42L, Convert.ToInt64(db.ExecuteScalar("SELECT size FROM item WHERE name = ?", "it's")));
            }
            finally
            {
                // Pooled connections can keep the file open, so the pools are cleared before the
                // folder is deleted.
                SqliteDatabase.ClearPools();
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }
}
