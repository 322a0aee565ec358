using System.Collections;
using System.Linq;
using System.Resources;
using AdvancedExperience;
using Xunit;

namespace Tests.AdvancedExperience
{
    public class LanguageManagerTests
    {
        [Fact]
        public void HostCodePairUsesTheCodeAfterTheComma()
        {
            Assert.Equal("/DallaBex;component/Resources/Language/StringResources.French.xaml",
                LanguageManager.GetLanguageDictionaryUri("fr,fr-FR").OriginalString);
        }

        [Fact]
        public void UnknownOrWrongCaseCodeFallsBackToEnglish()
        {
            Assert.EndsWith("StringResources.EditedEnglish.xaml", LanguageManager.GetLanguageDictionaryUri("en-us").OriginalString);
        }

        [Fact]
        public void EveryMappedDictionaryShipsInTheAssembly()
        {
            string[] codes = { "ar-SA", "cs-CZ", "da-DK", "nl-NL", "en-US", "fi-FI", "fr-FR", "de-DE", "el-GR", "he-IL",
                "hu-HU", "id-ID", "it-IT", "ja-JP", "ko-KR", "nb-NO", "pl-PL", "pt-BR", "pt-PT", "ro-RO", "ru-RU", "zh-CN",
                "sk-SK", "es-ES", "sv-SE", "th-TH", "zh-TW", "tr-TR", "uk-UA", "vi-VN" };
            var asm = typeof(LanguageManager).Assembly;
            using var reader = new ResourceReader(asm.GetManifestResourceStream("DallaBex.g.resources"));
            var shipped = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToHashSet();
            foreach (var code in codes)
            {
                string path = LanguageManager.GetLanguageDictionaryUri(code).OriginalString
                    .Replace("/DallaBex;component/", "").Replace(".xaml", ".baml").ToLowerInvariant();
                Assert.Contains(path, shipped);
            }
            Assert.Equal(codes.Length, codes.Select(c => LanguageManager.GetLanguageDictionaryUri(c).OriginalString).Distinct().Count());
        }
    }
}
