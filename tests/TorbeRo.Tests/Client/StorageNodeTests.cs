using System;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests.Client
{
    /// <summary>
    /// 005's storage tree node as the S3 account's usage tree fills it from a listing with versions.
    /// </summary>
    public class StorageNodeTests
    {
        [Fact]
        public void FolderCountsOlderVersionsAsChildSize()
        {
            S3FolderNode folder = new S3FolderNode(new S3Storage(new S3Settings()), "bucket", "a/", "a");
            folder.AddRecord(new ObjectVersion("a/x.txt", DateTime.UtcNow, "e1", 100, null, null));
            folder.AddRecord(new ObjectVersion("a/x.txt", DateTime.UtcNow, "e0", 40, null, null) { IsLatest = false });
            folder.AddRecord(new ObjectEntry("a/y.txt", DateTime.UtcNow, "e2", 5, null, null));

            Assert.Equal(105, folder.GetLocalSize());
            Assert.Equal(40, folder.GetChildSize());
            Assert.Equal(145, folder.GetTotalSize());
            Assert.Equal(3, folder.GetItemCount());
        }
    }
}
