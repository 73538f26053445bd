using System;
using System.IO;
using Xunit;

namespace TorbeRo.Tests.Base
{
    public class SqliteTests
    {
        [Fact]
        public void ParametersAreStoredAndReadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var db = new SqliteDatabase2(path, new ThreadLock()))
                {
                    db.Open2();
                    using (var create = db.CreateCommand("CREATE TABLE item (name TEXT, size INTEGER)"))
                    {
                        create.ExecuteNonQuery2();
                    }
                    using (var insert = db.CreateCommand("INSERT INTO item (name, size) VALUES (?, ?)", "it's", 42L))
                    {
                        insert.ExecuteNonQuery2();
                    }
                    using (var query = db.CreateCommand("SELECT size FROM item WHERE name = ?", "it's"))
                    {
                        Assert.Equal(42L, Convert.ToInt64(query.ExecuteScalar2()));
                    }
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
