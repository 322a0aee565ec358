/*
 * Maps a language code to a WPF resource dictionary loaded from one of the assembly's
 * string-resource XAML files. Matching is exact and case-sensitive: "CN" selects Simplified
 * Chinese, while "EN", "en", null or any other code falls back to the English file.
 */
using System;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace EvvaBex.Helpers
{
    class LanguageHelper
    {
        public static ResourceDictionary GetResourceDictionary(string languageCode)
        {
            var dictionary = new ResourceDictionary();

            switch (languageCode)
            {
                case "EN":
                    dictionary.Source = new Uri(@"\EvvaBex;Component\Languages\StringResources.EditedEnglish.xaml", UriKind.Relative);
                    break;
                case "CN":
                    dictionary.Source = new Uri(@"\EvvaBex;Component\Languages\StringResources.SimplifiedChinese.xaml", UriKind.Relative);
                    break;
                default:
                    dictionary.Source = new Uri(@"\EvvaBex;Component\Languages\StringResources.EditedEnglish.xaml", UriKind.Relative);
                    break;
            }

            return dictionary;
        }
    }
}
