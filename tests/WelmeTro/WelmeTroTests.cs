using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace Tests.Part022
{
    public class WelmeTroTests
    {
        /// <summary>
        /// Runs the plugin's constructor (where the host's MEF creation decides region and language)
        /// under the given UI culture. With no saved WebApiRegion (LocalSettings has no runtime on
        /// Linux) the decision is made from the culture; the constructor then stops at its first
        /// unguarded LocalSettings write (RegionCode.CurrentLanguage), after the decision is kept.
        /// </summary>
        private static (string region, string lastWWRegion) Start(string uiCulture)
        {
            var plugin = (WelmeTro.WelmeTro)RuntimeHelpers.GetUninitializedObject(typeof(WelmeTro.WelmeTro));
            CultureInfo saved = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(uiCulture);
            try
            {
                typeof(WelmeTro.WelmeTro).GetConstructor(Type.EmptyTypes).Invoke(plugin, null);
            }
            catch (TargetInvocationException e) when (e.InnerException is DllNotFoundException)
            {
            }
            finally
            {
                CultureInfo.CurrentUICulture = saved;
            }
            FieldInfo Field(string name) => typeof(WelmeTro.WelmeTro).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return ((string)Field("WebApiRegion").GetValue(plugin), (string)Field("LastWWRegion").GetValue(plugin));
        }

        [Fact]
        public void RegionIsCNOnlyForAChineseMainlandUICulture()
        {
            // CN keeps the last worldwide language untouched.
            Assert.Equal(("CN", (string)null), Start("zh-CN"));
            // WW remembers the language it chose (the OS language) as the last worldwide one.
            Assert.Equal(("WW", Win32Utils.MiscUtils.GetOSLanguageTag()), Start("zh-TW"));
        }
    }
}
