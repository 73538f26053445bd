using Xunit;

namespace TorbeRo.Tests.Base
{
    public class MimeLookupTests
    {
        [Fact]
        public void RegisteredExtensionIsFoundByLaterLookups()
        {
            MimeLookup.RegisterExtension(".h1test", "application/x-h1test");

            Assert.Equal("application/x-h1test", MimeLookup.FindContentType("report.H1TEST"));
            Assert.Contains("application/x-h1test", MimeLookup.GetKnownContentTypes());
        }
    }
}
