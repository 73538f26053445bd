using Xunit;

namespace TorbeRo.Tests.Base
{
    public class CommandOptionTests
    {
        [Fact]
        public void MatchesNameOrAliasIgnoringCaseAndEnDash()
        {
            var option = new CommandOption("/startservice", "starts the service");
            option.Aliases.Add("-start");

            // Name matching ignores case.
            Assert.True(option.Matches("/StartService"));
            // An en dash (U+2013) is matched as if it were the alias's hyphen.
            Assert.True(option.Matches("\u2013start"));
            Assert.False(option.Matches("/stopservice"));
        }
    }
}
