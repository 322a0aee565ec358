/*
 * Calls the private static EscapeQuotedArgument by reflection and checks how it escapes quotes and
 * backslashes for the Windows command line, plus empty and null input.
 */
using System.Reflection;
using TaldeNoAgent;
using Xunit;

namespace TaldeNoAgentTests
{
    // Windows command-line quoting of the values the activator forwards (toast reply, snooze choice).
    public class EscapeQuotedArgumentTests
    {
        private static string Escape(string value)
        {
            MethodInfo m = typeof(NotificationActivatorManager).GetMethod("EscapeQuotedArgument", BindingFlags.NonPublic | BindingFlags.Static);
            return (string)m.Invoke(null, new object[] { value });
        }

        [Fact]
        public void Quote_is_escaped_and_its_backslashes_doubled()
        {
            Assert.Equal("say \\\"hi\\\"", Escape("say \"hi\""));
            // The input is a, backslash, quote, b. The backslash before the quote is doubled and
            // one more is added to escape the quote, so three backslashes come before it.
            Assert.Equal("a\\\\\\\"b", Escape("a\\\"b"));
        }

        [Fact]
        public void Trailing_backslashes_are_doubled()
        {
            Assert.Equal("C:\\dir\\\\", Escape("C:\\dir\\"));
        }

        [Fact]
        public void Empty_and_null_pass_through()
        {
            Assert.Equal(string.Empty, Escape(string.Empty));
            Assert.Null(Escape(null));
        }
    }
}
