/*
 * Loads a language's string resource dictionary from a culture code and serves the current strings
 * to WPF bindings. LanguageHelper.GetResourceDictionary maps the code to a XAML file in the
 * assembly and records the code in a static field. TranslationSource is a singleton whose indexer
 * reads keys from its current dictionary, and LocalizationExtension binds a key to that indexer.
 * The steps are separate: the static code decides whether the indexer adds direction marks, while
 * the strings come from whatever dictionary was assigned to CurrentLangDict, so a caller needs
 * both for the two to match.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Display.Helpers
{
    class LanguageHelper
    {
        /// <summary>
        /// Holds the last code passed to GetResourceDictionary after comma stripping, even when no
        /// case matched, and is read by the TranslationSource indexer; it is en-US until the first
        /// call.
        /// </summary>
        public static string g_Language_Code = "en-US";
        /// <summary>
        /// A null languageCode throws at IndexOf; every call builds and returns a new dictionary.
        /// </summary>
        public static ResourceDictionary GetResourceDictionary(string languageCode)
        {
            int index;

            // check whether the languageCode string includes a comma.
            index = languageCode.IndexOf(",");

            // if includes a comma.
            if (index > 0)
            {
                // keep only the substring after the comma.
                languageCode = languageCode.Substring(index + 1);
            }

            // Stored before matching, so an unsupported code such as "en-GB" is kept here while
            // English strings are loaded.
            g_Language_Code = languageCode;

            ResourceDictionary dictionary = new ResourceDictionary();
            // Matching is exact and case-sensitive, so "de-de" does not match "de-DE" and gets the
            // default.
            switch (languageCode)
            {
                case "ar-SA":
                    // Each case points to a XAML file compiled into the BriveriaDisplay assembly;
                    // setting Source loads it at once, so a missing file fails here rather than
                    // later.
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Arabic.xaml", UriKind.Relative);
                    break;
                case "cs-CZ":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Czech.xaml", UriKind.Relative);
                    break;
                case "da-DK":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Danish.xaml", UriKind.Relative);
                    break;
                case "de-DE":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.German.xaml", UriKind.Relative);
                    break;
                case "el-GR":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Greek.xaml", UriKind.Relative);
                    break;
                // en-US and the default case load the same file.
                case "en-US":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.EditedEnglish.xaml", UriKind.Relative);
                    break;
                case "es-ES":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Spanish.xaml", UriKind.Relative);
                    break;
                case "fi-FI":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Finnish.xaml", UriKind.Relative);
                    break;
                case "fr-FR":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.French.xaml", UriKind.Relative);
                    break;
                case "hu-HU":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Hungarian.xaml", UriKind.Relative);
                    break;
                case "id-ID":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Indonesian.xaml", UriKind.Relative);
                    break;
                case "it-IT":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Italian.xaml", UriKind.Relative);
                    break;
                case "he-IL":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Hebrew.xaml", UriKind.Relative);
                    break;
                case "ja-JP":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Japanese.xaml", UriKind.Relative);
                    break;
                case "ko-KR":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Korean.xaml", UriKind.Relative);
                    break;
                case "nl-NL":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Dutch.xaml", UriKind.Relative);
                    break;
                case "nb-NO":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Norwegian.xaml", UriKind.Relative);
                    break;
                case "pl-PL":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Polish.xaml", UriKind.Relative);
                    break;
                case "pt-BR":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.PortugueseBrazilian.xaml", UriKind.Relative);
                    break;
                case "pt-PT":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.PortugueseEurope.xaml", UriKind.Relative);
                    break;
                case "ro-RO":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Romanian.xaml", UriKind.Relative);
                    break;
                case "ru-RU":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Russian.xaml", UriKind.Relative);
                    break;
                case "sk-SK":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Slovak.xaml", UriKind.Relative);
                    break;
                case "sv-SE":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Swedish.xaml", UriKind.Relative);
                    break;
                case "th-TH":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Thai.xaml", UriKind.Relative);
                    break;
                case "tr-TR":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Turkish.xaml", UriKind.Relative);
                    break;
                case "uk-UA":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Ukrainian.xaml", UriKind.Relative);
                    break;
                case "vi-VN":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.Vietnamese.xaml", UriKind.Relative);
                    break;
                case "zh-CN":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.SimplifiedChinese.xaml", UriKind.Relative);
                    break;
                case "zh-TW":
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.TraditionalChinese.xaml", UriKind.Relative);
                    break;
                // Any unlisted code, including an empty string, loads the English file.
                default:
                    dictionary.Source = new Uri(@"\BriveriaDisplay;Component" + @"\Resources\Languages\StringResources.EditedEnglish.xaml", UriKind.Relative);
                    break;
            }
            return dictionary;
        }
    }

    /// <summary>
    /// A binding whose path is the indexer of TranslationSource.Instance: the name "Title" gives
    /// the path "[Title]", which reads TranslationSource.Instance["Title"].
    /// </summary>
    public class LocalizationExtension : Binding
    {
        public LocalizationExtension(string name) : base("[" + name + "]")
        {
            // One-way because the indexer has no setter; updates come only from PropertyChanged on
            // the source.
            Mode = BindingMode.OneWay;
            Source = TranslationSource.Instance;
        }
    }

    public class TranslationSource : INotifyPropertyChanged
    {
        /// <summary>
        /// The field initializer below reads Application.Current, so this type must first be used
        /// after the WPF Application exists.
        /// </summary>
        private static readonly TranslationSource instance = new TranslationSource();

        public static TranslationSource Instance => instance;

        /// <summary>
        /// Until CurrentLangDict is set, keys resolve against the application-wide resources.
        /// </summary>
        private ResourceDictionary currentLangDict = Application.Current.Resources;

        /// <summary>
        /// A missing key yields null, and a value that is not a string throws at the cast.
        /// </summary>
        public string this[string key]
        {
            get
            {
                // Uses Contains rather than equality, so any code containing "ar-SA" or "he-IL"
                // matches.
                if ((LanguageHelper.g_Language_Code.Contains("ar-SA") || LanguageHelper.g_Language_Code.Contains("he-IL")))
                {
                    // Wraps the value in a left-to-right mark and a right-to-left mark, so "abc"
                    // comes back two characters longer; a missing key here gives just the two
                    // marks, because concatenation treats null as empty.
                    return '\u200E' + (string)currentLangDict[key] + '\u200F';
                }
                else
                {
                    return (string)currentLangDict[key];
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ResourceDictionary CurrentLangDict
        {
            get => currentLangDict;
            set
            {
                // Compares references, so assigning the same dictionary again raises no event.
                if (currentLangDict != value)
                {
                    currentLangDict = value;
                    // An empty property name tells WPF that every property, including the indexer,
                    // changed, so all LocalizationExtension bindings read their strings again.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }
    }
}
