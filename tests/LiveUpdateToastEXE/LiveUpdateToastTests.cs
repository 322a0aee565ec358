using System;
using System.Globalization;
using System.Reflection;
using FensaBex;
using LiveUpdateToast_test;
using LiveUpdateToastEXE.BackgroundTask;
using Xunit;

namespace LiveUpdateToastTests
{
    public class LiveUpdateToastTests
    {
        private static object CallMain(string name, params object[] args)
        {
            MethodInfo m = typeof(main).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            return m.Invoke(null, args);
        }

        [Fact]
        public void Main_returns_quietly_on_wrong_arguments()
        {
            // Wrong count, unknown switch, wrong case: logged and left. "-reboot" gets past the check
            // and, on Linux, stops at the WinRT settings read inside Main's own catch.
            foreach (string[] args in new[] { new string[0], new[] { "-reboot", "1", "2" }, new[] { "-foo" }, new[] { "-Reboot" }, new[] { "-reboot" } })
            {
                Assert.Null(Record.Exception(() => CallMain("Main", new object[] { args })));
            }
        }

        [Theory]
        [InlineData("de", "de-DE")]              // bare language
        [InlineData("zh-Hant-HK", "zh-TW")]      // script code
        [InlineData("en-US,fr-FR", "fr-FR")]     // list: the code after the comma
        [InlineData("ar-EG", "ar-SA")]           // Arabic folded
        [InlineData("pt", "pt")]                 // unmapped: passed through
        [InlineData(null, "en-us")]              // error path
        public void ParseLanguageCode(string input, string expected)
        {
            Assert.Equal(expected, CallMain("parseLanguageCode", input));
        }

        [Theory]
        [InlineData("3.1.4.0", true)]      // equal to the minimum
        [InlineData("3.1.3.9", false)]     // below the minimum
        [InlineData("3.2", true)]          // missing parts are 0
        [InlineData("3.1000.2.0", false)]  // in the rejected 3.1000.0.0 - 3.1001.4.0 range
        [InlineData("3.1001.4.0", true)]   // range end is excluded
        [InlineData("1.9.0.0", false)]     // service version 1
        [InlineData("0.0.0.0", false)]     // no service
        [InlineData("3.2.0.0.1", false)]   // more than four parts
        public void CheckValidServiceVersion(string version, bool expected)
        {
            Assert.Equal(expected, main.checkValidServiceVersion(version));
        }

        [Theory]
        [InlineData("3.1000.0.0", true)]
        [InlineData("3.999.9.9", false)]
        [InlineData("3.1001.4.0", false)]
        [InlineData("x", false)]
        public void IsVersionInRange_is_half_open(string target, bool expected)
        {
            Assert.Equal(expected, CallMain("isVersionInRange", target, "3.1000.0.0", "3.1001.4.0"));
        }

        [Fact]
        public void Service_gate_blocks_commands_when_the_service_does_not_answer()
        {
            // As Main does before -reboot/-shutdown/-auto/-bios.
            ALU_RPCClientRT myRPC = new ALU_RPCClientRT();
            myRPC.GetALUServiceVersion();
            Assert.Equal("0.0.0.0", myRPC.m_ServiceVersion);
            Assert.False(main.checkValidServiceVersion(myRPC.m_ServiceVersion));
        }

        [Fact]
        public void Toast_strings_fall_back_to_the_neutral_resources()
        {
            LanguageManager.Instance.currentCulture = new CultureInfo("fr-FR");
            Assert.Equal("Postpone", LanguageManager.Instance.GetStringByCurrentCulture("PostponeBtnContent_bg"));
            Assert.Equal(string.Empty, LanguageManager.Instance.GetStringByCurrentCulture("NoSuchKey"));
        }
    }
}
