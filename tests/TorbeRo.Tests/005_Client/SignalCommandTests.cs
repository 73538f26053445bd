using System.Threading;
using Xunit;

namespace TorbeRo.Tests.Client
{
    public class SignalCommandTests
    {
        private class Request : WorkItem
        {
            public ManualResetEvent Done;
            public bool ClosedBeforeSignal;
            public void CloseWebRequest() { ClosedBeforeSignal = !Done.WaitOne(0); }
        }

        private class Job : RunnableJob
        {
            public int Runs;
            public void DoWork() { Runs++; }
        }

        [Fact]
        public void SignallingCommandsRunTheirTagsCallThenReleaseTheWaiter()
        {
            // CommandBase.Cancel() runs the command.
            ManualResetEvent done = new ManualResetEvent(false);
            Request request = new Request { Done = done };
            new SignalingJob(request, done).Cancel();
            Assert.True(request.ClosedBeforeSignal);
            Assert.True(done.WaitOne(0));

            ManualResetEvent ran = new ManualResetEvent(false);
            Job job = new Job();
            new EventSignalJob(job, ran).Cancel();
            Assert.Equal(1, job.Runs);
            Assert.True(ran.WaitOne(0));

            // Any other tag: EventSignalJob runs nothing and leaves the waiter blocked.
            ManualResetEvent other = new ManualResetEvent(false);
            new EventSignalJob("no job", other).Cancel();
            Assert.False(other.WaitOne(0));
        }
    }
}
