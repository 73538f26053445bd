using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace TorbeRo.Tests.Base
{
    public class RetryTests
    {
        // 011 also declares a global RetryPolicy, so the base library's one is reached by name.
        private static Func<Exception, bool> NewPolicy(int retries)
        {
            Type type = typeof(CancelToken).Assembly.GetType("RetryPolicy");
            // Arguments are the retry count and 0.
            object policy = Activator.CreateInstance(type, retries, 0);
            return e => (bool)type.GetMethod("ShouldRetry").Invoke(policy, new object[] { e });
        }

        [Fact]
        public void TransientWebErrorIsRetriedUntilTheAttemptsRunOut()
        {
            var shouldRetry = NewPolicy(1);
            var timeout = new WebException("timeout", WebExceptionStatus.Timeout);

            // Each call uses one attempt: with 1 retry, the first timeout is retried and the
            // second is not.
            Assert.True(shouldRetry(timeout));
            Assert.False(shouldRetry(timeout));
        }

        [Fact]
        public void ProtocolErrorsAndOtherExceptionsAreNotRetried()
        {
            // Attempts are left, but a protocol error is still never retried.
            Assert.False(NewPolicy(3)(new WebException("403", WebExceptionStatus.ProtocolError)));
            Assert.False(NewPolicy(3)(new InvalidOperationException()));
        }

        [Fact]
        public void BackoffCountsDownAttemptsAndGrowsTheDelay()
        {
            RequestOptions options = new ExponentialBackoff(2, 100);
            Assert.True(options.CanRetry);
            // Until the first Reset, there is no delay.
            Assert.Equal(TimeSpan.Zero, options.Delay);

            options.Reset();
            // With a base of 100 ms, the first Reset gives 200 ms and CurrentAttempt reads 2.
            Assert.Equal(TimeSpan.FromMilliseconds(200), options.Delay);
            Assert.Equal(2, options.CurrentAttempt());

            options.Reset();
            // After the second Reset, no attempts are left.
            Assert.False(options.CanRetry);
        }

        [Fact]
        public void SeekableResponseBodyReadsAsText()
        {
            var response = new HttpResponseWrapper(null, new MemoryStream(Encoding.UTF8.GetBytes("body")), null);
            Assert.Equal("body", response.ReadText());
            // Reading the text leaves the seekable body whole: Length is still 4.
            Assert.Equal(4, response.ContentStream.Length);
        }

        [Fact]
        public void OneSlotThrottleWaitsOnlyForTheSecondRequestInTheWindow()
        {
            // One request per 2000 ms window.
            var throttle = new RequestThrottle(1, 2000);
            var clock = Stopwatch.StartNew();
            throttle.WaitForSlot();
            // The first request takes the free slot at once.
            Assert.True(clock.ElapsedMilliseconds < 1000);

            throttle.WaitForSlot();
            // The second request waits for the window to end; 1900 leaves room for timer slack.
            Assert.True(clock.ElapsedMilliseconds >= 1900);
        }
    }
}
