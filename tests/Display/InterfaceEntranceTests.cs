using Display;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Display
{
    // The stop handshake is the part of the plugin that runs without WPF; the monitor page,
    // its view model (Visibility fields) and TranslationSource need the WPF runtime.
    public class InterfaceEntranceTests
    {
        private static (int id, string path, JObject json) Send(string command)
        {
            var plugin = new InterfaceEntrance();
            plugin.SetPluginID(7);
            (int, string, JObject) sent = (0, null, null);
            plugin.EventRequestPluginData += (id, path, json, reply) => sent = (id, path, json);
            plugin.ReceivePluginDataCallback(0, new JObject { ["Command"] = command });
            return sent;
        }

        [Fact]
        public void QueryStopPluginIsAnsweredOkToTheHost()
        {
            var (id, path, json) = Send("QueryStopPlugin");
            Assert.Equal(7, id);
            Assert.Equal("MainWindow", path);
            Assert.Equal("QueryStopPlugin", (string)json["Command"]);
            Assert.Equal("OK", (string)json["Parameters"][0]["Status"]);
        }

        [Fact]
        public void StopPluginIsAnsweredOkToTheHost()
        {
            var (_, path, json) = Send("StopPlugin");
            Assert.Equal("MainWindow", path);
            Assert.Equal("StopPlugin", (string)json["Command"]);
            Assert.Equal("OK", (string)json["Parameters"][0]["Status"]);
        }
    }
}
