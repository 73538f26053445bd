using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.SmartHeaders;
using Xunit;

namespace TorbeRo.Tests.Client
{
    public class TransferRulesTests
    {
        [Fact]
        public void ChunkRangesParseSortAndDetectOverlap()
        {
            // The input has the "bytes 100-199/1000" form, and ToHeaderValue writes the
            // "bytes=100-199" form of the same span.
            ChunkRange parsed = ChunkRange.Parse("bytes 100-199/1000");
            Assert.Equal(100, parsed.A());
            Assert.Equal(199, parsed.a());
            Assert.Equal(100, parsed.b());
            Assert.Equal("bytes=100-199", parsed.ToHeaderValue());

            // Added out of order, so only the sort can produce the order checked below.
            List<ChunkRange> ranges = new List<ChunkRange> { ChunkRange.A(200, 50), ChunkRange.Create(0, 100), parsed };
            ranges.Sort(ChunkRange.a);
            Assert.Equal(new long[] { 0, 100, 200 }, ranges.ConvertAll(r => r.A()).ToArray());
            Assert.False(ranges[0].A(ranges[1]));
            Assert.True(parsed.A(ChunkRange.A(150, 100)));
        }

        /// <summary>
        /// An uploader with no upload options, so the headers come only from the rules added to the
        /// observer.
        /// </summary>
        private class Target : IUploader
        {
            public void Upload(Stream stream, long length, ResumableRangeTracker tracker, CommandObserver observer) { }
            public IHeaderCollection UploadOptions() { return null; }
        }

        [Fact]
        public void HeaderChangesResolveByEachHeadersPriority()
        {
            CommandObserver observer = new CommandObserver(new Target());
            // Two rules set x-size from different sources. The FinalPreparation value "20" wins
            // over the OriginalFile one.
            observer.Add(new LegacyHeaderRules("x-size", 10), Sources.OriginalFile);
            observer.Add(new LegacyHeaderRules("x-size", 20), Sources.FinalPreparation);
            // Both rules touch the format header. The value preserved on the target stands over
            // the removal coming from the original file.
            observer.Add(new CopyMoveHeaderRules("plain"), Actions.Remove, Sources.OriginalFile);
            observer.Add(new CopyMoveHeaderRules("zip"), Sources.PreserveValueOnTarget);
            // A Remove from PreventFromEditing drops x-orig altogether.
            observer.Add(new ModernHeaderRules("x-orig", 5), Actions.Remove, Sources.PreventFromEditing);

            CaseInsensitiveDictionary headers = observer.CompleteHeaderProvider();

            Assert.Equal("20", headers["x-size"]);
            Assert.Equal("zip", headers[HeaderKeys.FormatHeader]);
            Assert.False(headers.ContainsKey("x-orig"));
            // TargetFile has no priority for this header, so adding it throws instead of being
            // ignored.
            Assert.Throws<MissingPriorityException>(() =>
                observer.Add(new LegacyHeaderRules("x-size", 1), Sources.TargetFile));
        }

        [Fact]
        public void SyncFilterSkipsByMaskAndFolder()
        {
            // The mask list is split on ';' with spaces trimmed, and it matches
            // case-insensitively, so "a.TXT" passes "*.txt".
            SyncFilter include = new SyncFilter { FilterType = FilterTypes.UseIncludeMask, FileMask = "*.txt; *.doc" };
            Assert.False(include.SkipByFileName("a.TXT"));
            Assert.True(include.SkipByFileName("a.exe"));

            SyncFilter exclude = new SyncFilter { FilterType = FilterTypes.UseExcludeMask, FileMask = "*.tmp", ExcludeFolders = "bin;obj" };
            Assert.True(exclude.FilterOn);
            Assert.True(exclude.SkipByFileName("x.tmp"));
            Assert.False(exclude.SkipByFileName("x.cs"));
            // A path is skipped when any one of its folder names is in ExcludeFolders.
            Assert.True(exclude.SkipByFoldersName(new[] { "src", "obj" }));
            // A default filter has FilterOn false.
            Assert.False(new SyncFilter().FilterOn);
        }
    }
}
