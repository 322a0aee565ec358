/*
 * Selects a compiled XAML string dictionary from a culture code and makes it the single language
 * dictionary merged into the application resources. The same dictionary is published to
 * TranslationSource so that localized bindings refresh. The previously merged language dictionary
 * is tracked statically so it can be removed on the next switch.
 */
using System;
using System.Windows;

namespace AdvancedExperience
{
    class LanguageManager
    {
        /// <summary>
        /// Starts as an empty dictionary that was never merged, so the first removal finds nothing
        /// and does no harm.
        /// </summary>
        private static ResourceDictionary prevLangDict = new ResourceDictionary();

        /// <summary>
        /// Maps a culture code to a string-resource URI inside the component assembly. Unrecognised
        /// codes get the English file.
        /// </summary>
        private static ResourceDictionary GetResourceDictionary(string LanguageCode)
        {
            // Keeps only the part after the first comma. For example, "en,fr-FR" becomes "fr-FR".
            // A leading comma, as in ",fr-FR", gives i == 0, so the code is left as is, matches no
            // case and gets English.
            int i = LanguageCode.IndexOf(",");
            if (i > 0)
                LanguageCode = LanguageCode.Substring(i + 1);
            ResourceDictionary ret = new ResourceDictionary();
            switch (LanguageCode)
            {
                case "ar-SA":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Arabic.xaml", UriKind.Relative);
                    break;
                case "cs-CZ":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Czech.xaml", UriKind.Relative);
                    break;
                case "da-DK":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Danish.xaml", UriKind.Relative);
                    break;
                case "nl-NL":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Dutch.xaml", UriKind.Relative);
                    break;
                // "en-US" and the default case load the same English file.
                case "en-US":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.EditedEnglish.xaml", UriKind.Relative);
                    break;
                case "fi-FI":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Finnish.xaml", UriKind.Relative);
                    break;
                case "fr-FR":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.French.xaml", UriKind.Relative);
                    break;
                case "de-DE":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.German.xaml", UriKind.Relative);
                    break;
                case "el-GR":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Greek.xaml", UriKind.Relative);
                    break;
                case "he-IL":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Hebrew.xaml", UriKind.Relative);
                    break;
                case "hu-HU":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Hungarian.xaml", UriKind.Relative);
                    break;
                case "id-ID":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Indonesian.xaml", UriKind.Relative);
                    break;
                case "it-IT":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Italian.xaml", UriKind.Relative);
                    break;
                case "ja-JP":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Japanese.xaml", UriKind.Relative);
                    break;
                case "ko-KR":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Korean.xaml", UriKind.Relative);
                    break;
                case "nb-NO":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Norwegian.xaml", UriKind.Relative);
                    break;
                case "pl-PL":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Polish.xaml", UriKind.Relative);
                    break;
                case "pt-BR":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.PortugueseBrazilian.xaml", UriKind.Relative);
                    break;
                case "pt-PT":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.PortugueseEurope.xaml", UriKind.Relative);
                    break;
                case "ro-RO":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Romanian.xaml", UriKind.Relative);
                    break;
                case "ru-RU":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Russian.xaml", UriKind.Relative);
                    break;
                case "zh-CN":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.SimplifiedChinese.xaml", UriKind.Relative);
                    break;
                case "sk-SK":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Slovak.xaml", UriKind.Relative);
                    break;
                case "es-ES":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Spanish.xaml", UriKind.Relative);
                    break;
                case "sv-SE":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Swedish.xaml", UriKind.Relative);
                    break;
                case "th-TH":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Thai.xaml", UriKind.Relative);
                    break;
                case "zh-TW":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.TraditionalChinese.xaml", UriKind.Relative);
                    break;
                case "tr-TR":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Turkish.xaml", UriKind.Relative);
                    break;
                case "uk-UA":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Ukrainian.xaml", UriKind.Relative);
                    break;
                case "vi-VN":
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.Vietnamese.xaml", UriKind.Relative);
                    break;
                default:
                    ret.Source = new Uri("/DallaBex;component/Resources/Language/StringResources.EditedEnglish.xaml", UriKind.Relative);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Removing before adding keeps exactly one language dictionary merged, so old strings
        /// cannot shadow or linger beside new ones.
        /// </summary>
        public static void SetLanguageDictionary(string languageCode, Application app)
        {
            LogManager.Log("Set Language Dictionary\n", LogManager.LogLevel.None);
            if (prevLangDict != null)
                app.Resources.MergedDictionaries.Remove(prevLangDict);
            ResourceDictionary dict = GetResourceDictionary(languageCode);
            app.Resources.MergedDictionaries.Add(dict);
            // Assigning a new dictionary instance always differs from the current one, so
            // TranslationSource raises its change notification and every localized binding
            // re-reads.
            TranslationSource.Instance.CurrentLangDict = dict;
            // Remembered so that the next call can remove this exact instance from the merged
            // dictionaries.
            prevLangDict = dict;           
        }

    }
}
