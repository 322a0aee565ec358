using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Promotion;
using Xunit;

namespace PromotionTests
{
    // PromotionPlugin.SetPluginData (which takes BriveriaDeviceStatus) also reaches the WPF page,
    // so it cannot be compiled here; the device filter it runs (InitChildPluginPath) is driven
    // directly, with the device kind that command would have set.
    public class PromotionTests
    {
        private static string[] ChildPathsFor(TaldeNoDeviceStatus device)
        {
            var plugin = new PromotionPlugin();
            typeof(PromotionPlugin).GetField("configDeviceStatus", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(plugin, device);
            typeof(PromotionPlugin).GetMethod("InitChildPluginPath", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
            return plugin.GetChildPluginPath()["Parameters"].Select(p => (string)p["PluginPath"]).ToArray();
        }

        [Fact]
        public void DeviceKindSelectsTheChildModules()
        {
            Assert.Equal(new[] { "..\\ModuleDll\\AppDeals\\BriveriaAPPDeals.dll", "..\\ModuleDll\\MessageCenter\\BriveriaNews.dll" },
                ChildPathsFor(TaldeNoDeviceStatus.BRIVERIA1000));
            Assert.Equal(new[] { "..\\ModuleDll\\MessageCenter\\BriveriaNews.dll" }, ChildPathsFor(TaldeNoDeviceStatus.SMode));
            Assert.Equal(new[] { "..\\ModuleDll\\MessageCenter\\BriveriaNews.dll" }, ChildPathsFor(TaldeNoDeviceStatus.NonBRIVERIA));
            // No module supports MB devices: the list stays empty (the empty-config error code is logged).
            Assert.Empty(ChildPathsFor(TaldeNoDeviceStatus.MB));
        }

        [Fact]
        public void ConfigFileIsReadCaseInsensitively()
        {
            string file = Path.Combine(Path.GetTempPath(), "promotion-config-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                File.WriteAllText(file, "{\"HamburgerMenuMainItem\":[{\"moduleName\":\"AppDeals\",\"dllPath\":\"x.dll\",\"supportBRIVERIA1000\":\"1\",\"supportNonBRIVERIA\":\"0\"}]}");
                HamburgerMenuMainItem item = Assert.Single(ConfigManager.ReadConfigJsonFile(file).HamburgerMenuMainItem);
                Assert.Equal("AppDeals", item.moduleName);
                Assert.Equal("1", item.supportBRIVERIA1000);
                Assert.Equal("0", item.supportNonBriveria);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
