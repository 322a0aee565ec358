/*
 * Chooses and loads the string resource file for the UI. The stored language setting has the form
 * "first,second", and only the part after the first comma picks the file; a string without a comma
 * is used whole. Each culture code in the switch maps to one XAML dictionary under
 * Resources\Language, and anything else falls back to English. The chosen dictionary is appended
 * to the application's merged dictionaries, which the FindResource calls in the dialogs reach when
 * looking up their texts.
 */
using System;
using System.Windows;

namespace ScreenMirroringDialog
{
    internal class LanguageManager
    {
        /// <summary>
        /// Returns a dictionary whose Source points at the language file; the comma split and the
        /// switch are the only inputs to that choice, and a null code would throw at IndexOf.
        /// </summary>
        private static System.Windows.ResourceDictionary GetResourceDictionary(string LanguageCode)
        {
            //Language1,Language2
            //Language1 for DataJson
            //Language2 for LinkToTaldeNo UI
            int _index = LanguageCode.IndexOf(",");
            // Only a comma past the first character splits the code: "en-US,de-DE" gives index 5
            // and Substring(6) yields "de-DE", while ",de-DE" has index 0, stays whole and matches
            // no case, so English is used.
            if (_index > 0)
            {
                LanguageCode = LanguageCode.Substring(_index + 1);
            }

            System.Windows.ResourceDictionary dictionary = new System.Windows.ResourceDictionary();
            // Matching is exact and case-sensitive, so "de-de" or a bare "de" falls through to the
            // default.
            switch (LanguageCode)
            {
                // Each case sets Source to a relative URI for one culture; pt-BR and pt-PT, and
                // zh-CN and zh-TW, are kept apart as separate files.
                case "ar-SA":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Arabic.xaml", UriKind.Relative);
                    break;
                case "cs-CZ":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Czech.xaml", UriKind.Relative);
                    break;
                case "da-DK":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Danish.xaml", UriKind.Relative);
                    break;
                case "de-DE":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.German.xaml", UriKind.Relative);
                    break;
                case "el-GR":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Greek.xaml", UriKind.Relative);
                    break;
                case "en-US":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.English.xaml", UriKind.Relative);
                    break;
                case "es-ES":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Spanish.xaml", UriKind.Relative);
                    break;
                case "fi-FI":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Finnish.xaml", UriKind.Relative);
                    break;
                case "fr-FR":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.French.xaml", UriKind.Relative);
                    break;
                case "hu-HU":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Hungarian.xaml", UriKind.Relative);
                    break;
                case "id-ID":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Indonesian.xaml", UriKind.Relative);
                    break;
                case "it-IT":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Italian.xaml", UriKind.Relative);
                    break;
                case "he-IL":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Hebrew.xaml", UriKind.Relative);
                    break;
                case "ja-JP":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Japanese.xaml", UriKind.Relative);
                    break;
                case "ko-KR":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Korean.xaml", UriKind.Relative);
                    break;
                case "nl-NL":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Dutch.xaml", UriKind.Relative);
                    break;
                case "nb-NO":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Norwegian.xaml", UriKind.Relative);
                    break;
                case "pl-PL":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Polish.xaml", UriKind.Relative);
                    break;
                case "pt-BR":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Portuguese-BR.xaml", UriKind.Relative);
                    break;
                case "pt-PT":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Portuguese.xaml", UriKind.Relative);
                    break;
                case "ro-RO":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Romanian.xaml", UriKind.Relative);
                    break;
                case "ru-RU":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Russian.xaml", UriKind.Relative);
                    break;
                case "sk-SK":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Slovak.xaml", UriKind.Relative);
                    break;
                case "sv-SE":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Swedish.xaml", UriKind.Relative);
                    break;
                case "th-TH":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Thai.xaml", UriKind.Relative);
                    break;
                case "tr-TR":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Turkish.xaml", UriKind.Relative);
                    break;
                case "uk-UA":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Ukrainian.xaml", UriKind.Relative);
                    break;
                case "vi-VN":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.Vietnamese.xaml", UriKind.Relative);
                    break;
                case "zh-CN":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.SimplifiedChinese.xaml", UriKind.Relative);
                    break;
                case "zh-TW":
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.TraditionalChinese.xaml", UriKind.Relative);
                    break;
                // Unknown, empty or unsupported codes load the same English file as "en-US".
                default:
                    dictionary.Source = new Uri("Resources\\Language\\StringResources.English.xaml", UriKind.Relative);
                    break;
            }
            return dictionary;
        }

        /// <summary>
        /// Adds the dictionary without removing earlier ones; in WPF a later merged dictionary wins
        /// when keys repeat, so a second call would override matching strings while keys only in
        /// the first stay available.
        /// </summary>
        public static void SetLanguageDictionary(string languageCode, Application app)
        {
            System.Windows.ResourceDictionary appRD = GetResourceDictionary(languageCode);
            // Must run before any dialog calls FindResource for localized text; App.InitLanguage
            // does this before the window is created.
            app.Resources.MergedDictionaries.Add(appRD);
        }        

    }

}
