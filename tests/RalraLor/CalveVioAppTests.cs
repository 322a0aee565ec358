/*
 * Checks that once the hello flag is set to 2 through the loopback manager, asking for the main UI
 * returns nothing and the wizard's first step never starts.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RalraLor.Common.LoopbackManager;
using Xunit;

namespace Tests.CalveVio
{
    [Collection("RalraLor")]
    public class CalveVioAppTests
    {
        [Fact]
        public async Task AWizardMarkedIsHello2IsNotOfferedAgain()
        {
            var host = new PluginHost();
            await LoopbackManager.SetIsHelloAsync(2u);
            Assert.Equal(2u, host.Loopback.Writes.Single(w => w.Path.EndsWith(@"\isHello")).Value);

            object ui = host.Plugin.GetPluginUI(0, new JObject(new JProperty("Command", "GetMainUI")), (id, result) => { });

            Assert.Null(ui);
            // The Dropbox availability check, the first step of building the wizard, never ran.
            Assert.Equal(-1, host.Plugin._canAddDropbox);
        }
    }
}
