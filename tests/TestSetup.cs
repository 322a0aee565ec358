using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tests
{
    /// <summary>
    /// Set-up for the whole test run (not a test).
    /// </summary>
    internal static class TestSetup
    {
        /// <summary>
        /// CydaVia's FileLogger3 takes its folder from WinRT ApplicationData when the type is first
        /// touched; on Linux it gets a temporary folder instead, before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTemporaryLogFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cs_plugin_tests");
            Directory.CreateDirectory(folder);
            typeof(Win32Utils.MiscUtils).GetField("LocalDataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, folder);
        }

        /// <summary>
        /// On Linux the WinRT module cannot join the COM apartment, so each WinRT call (ApplicationData.Current,
        /// which the code catches) left a half-made module whose finalizer crashed the test host. One module is
        /// set up front, with no finalizer; the WinRT calls still throw as before, at the activation factory.
        /// </summary>
        [ModuleInitializer]
        internal static void UseOneWinRTModule()
        {
            System.Type module = typeof(WinRT.ComWrappersSupport).Assembly.GetType("WinRT.WinRTModule");
            object instance = RuntimeHelpers.GetUninitializedObject(module);
            System.GC.SuppressFinalize(instance);
            module.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, instance);
        }
    }
}
