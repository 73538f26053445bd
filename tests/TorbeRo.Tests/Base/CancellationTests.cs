using System;
using System.IO;
using Xunit;

namespace TorbeRo.Tests.Base
{
    public class CancellationTests
    {
        [Fact]
        public void CancelRaisesOnceAndReadsAsStoppedThroughCancellationState()
        {
            var token = new CancelToken();
            int raised = 0;
            token.AddCancelledHandler((s, e) => raised++);

            token.Cancel();
            // The second Cancel must not raise the handler again.
            token.Cancel();

            Assert.Equal(1, raised);
            Assert.True(token.IsCancelled());
            // Through CancellationState, a cancelled token reads IsRunning as true.
            Assert.True(((CancellationState)token).IsRunning);
        }

        [Fact]
        public void CopyStopsOnceTheTokenIsCancelled()
        {
            var token = new CancelToken();
            var target = new MemoryStream();
            CollectionHelper.CopyStream(new MemoryStream(new byte[] { 1, 2, 3 }), target, token);
            Assert.Equal(3, target.Length);

            token.Cancel();
            // Clearing the target makes any byte from the next copy visible.
            target.SetLength(0);
            Assert.Throws<OperationCanceledException>(() =>
                CollectionHelper.CopyStream(new MemoryStream(new byte[] { 1, 2, 3 }), target, token));
            // A cancelled token stops the copy before it writes anything.
            Assert.Equal(0, target.Length);
        }
    }
}
