using System;
using System.IO;
using Xunit;

namespace TorbeRo.Tests.Client
{
    public class LoggerTests
    {
        [Fact]
        public void ClientErrorReachesTheProgramsLogWithItsException()
        {
            string marker = "upload refused " + Guid.NewGuid();
            // As the drive's cache logs a failed upload: a format, the entry and the exception.
            Logger.Error("{0}", "entry", new IOException(marker));
            Assert.Contains("System.IO.IOException: " + marker, AppLogger.GetBufferedLog());
        }
    }
}
