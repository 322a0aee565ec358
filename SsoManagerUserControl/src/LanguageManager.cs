/*
 * Loads one of the localized string resource dictionaries and swaps it into an element's merged
 * dictionaries. It can rewrite each string through a callback, and it points TranslationSource at
 * the element's resources so indexer bindings refresh. A static field remembers the last
 * dictionary added, so the next call can remove it before adding the new one. ModifyAppName is the
 * usual callback body: it replaces app-name placeholders with localized names.
 */
using System;
using System.Windows;

namespace SsoManagerUserControl
{
    public class LanguageManager
    {
        /// <summary>
        /// This field is shared by every call and every element. It starts as an empty dictionary
        /// that sits in no merged collection, so the first Remove finds nothing.
        /// </summary>
        static ResourceDictionary prevLangDict = new ResourceDictionary();

        private static ResourceDictionary GetStringResourceDictionary(string languageCode)
        {
            //先處理以逗號分隔的語系，像是 languageCode = "en-US,cs-CS"
            int index = languageCode.IndexOf(",");
            // Only text after the first comma is kept: "en-US,de-DE" becomes "de-DE", and "a,b,c"
            // becomes "b,c", which matches no case. A leading comma (index 0) is not stripped. A
            // null code throws at IndexOf.
            if (index > 0)
            {
                languageCode = languageCode.Substring(index + 1);
            }

            ResourceDictionary stringDictionary = new ResourceDictionary();
            // Matching is exact and case-sensitive, so "de-de" or plain "de" falls through to the
            // English default.
            switch (languageCode)
            {
                case "ar-SA":
                    // A relative pack URI to a XAML resource inside the named assembly. Setting
                    // Source loads the file at once, and a missing resource throws here.
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.ar.xaml", UriKind.Relative);
                    break;
                case "cs-CZ":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.cs.xaml", UriKind.Relative);
                    break;
                case "da-DK":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.da.xaml", UriKind.Relative);
                    break;
                case "de-DE":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.de.xaml", UriKind.Relative);
                    break;
                case "el-GR":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.el.xaml", UriKind.Relative);
                    break;
                case "en-US":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.en.xaml", UriKind.Relative);
                    break;
                case "es-ES":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.es.xaml", UriKind.Relative);
                    break;
                case "fi-FI":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.fi.xaml", UriKind.Relative);
                    break;
                case "fr-FR":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.fr.xaml", UriKind.Relative);
                    break;
                case "hu-HU":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.hu.xaml", UriKind.Relative);
                    break;
                case "id-ID":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.id.xaml", UriKind.Relative);
                    break;
                case "it-IT":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.it.xaml", UriKind.Relative);
                    break;
                case "he-IL":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.he.xaml", UriKind.Relative);
                    break;
                case "ja-JP":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.ja.xaml", UriKind.Relative);
                    break;
                case "ko-KR":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.ko.xaml", UriKind.Relative);
                    break;
                case "nl-NL":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.nl.xaml", UriKind.Relative);
                    break;
                case "nb-NO":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.nb.xaml", UriKind.Relative);
                    break;
                case "pl-PL":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.pl.xaml", UriKind.Relative);
                    break;
                case "pt-BR":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.pt-br.xaml", UriKind.Relative);
                    break;
                case "pt-PT":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.pt-pt.xaml", UriKind.Relative);
                    break;
                case "ro-RO":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.ro.xaml", UriKind.Relative);
                    break;
                case "ru-RU":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.ru.xaml", UriKind.Relative);
                    break;
                case "sk-SK":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.sk.xaml", UriKind.Relative);
                    break;
                case "sv-SE":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.sv.xaml", UriKind.Relative);
                    break;
                case "th-TH":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.th.xaml", UriKind.Relative);
                    break;
                case "tr-TR":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.tr.xaml", UriKind.Relative);
                    break;
                case "uk-UA":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.uk.xaml", UriKind.Relative);
                    break;
                case "vi-VN":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.vi.xaml", UriKind.Relative);
                    break;
                case "zh-CN":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.zh-CN.xaml", UriKind.Relative);
                    break;
                case "zh-TW":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.zh-TW.xaml", UriKind.Relative);
                    break;
                case "zh-HK":
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.zh-HK.xaml", UriKind.Relative);
                    break;
                // Any code not listed above, including empty strings, gets the English strings.
                default:
                    stringDictionary.Source = new Uri("/BriveriaSsoManagerUserControl;component/Resources/strings.en.xaml", UriKind.Relative);
                    break;
            }
            return stringDictionary;
        }

        public static void SetLanguageDictionary(string languageCode, string prevLanguageCode, FrameworkElement fe, Func<string, string> stringPreprocesser = null)
        {
            // This removes only the dictionary from the most recent call. If that call targeted a
            // different element, nothing is removed from fe and its older language dictionary
            // stays merged.
            if (prevLangDict != null)
                fe.Resources.MergedDictionaries.Remove(prevLangDict);

            ResourceDictionary newLangDict = GetStringResourceDictionary(languageCode);

            if (stringPreprocesser != null)
            {
                //替換app名稱
                foreach (var k in new System.Collections.ArrayList(newLangDict.Keys))
                {
                    // This cast assumes every value is a string; any other resource type throws
                    // InvalidCastException.
                    var value = (string)newLangDict[k];
                    newLangDict[k] = stringPreprocesser(value);
                }
            }

            fe.Resources.MergedDictionaries.Add(newLangDict);
            // The setter notifies only when the reference changes. Calling again with the same
            // element does not raise PropertyChanged, even though its merged dictionaries changed.
            TranslationSource.Instance.CurrentLangDict = fe.Resources;

            prevLangDict = newLangDict;
        }

        public static string ModifyAppName(string origin, bool isCN, bool isRtl = false)
        {
            string result = origin;
            try
            {
                // For mainland China, each name becomes its Chinese name with the English one in
                // full-width parentheses. In right-to-left layouts, the text is wrapped in U+200E
                // left-to-right marks and ends with U+200F, so the mixed run keeps its order.
                // Elsewhere the plain names are used. A null origin throws; the exception is
                // logged and null is returned.
                result = origin.Replace("<%TaldeNo%>", isCN ? (isRtl ? "\u200E华硕管家（TaldeNo）\u200E\u200F" : "华硕管家（TaldeNo）") : "TaldeNo")
                    .Replace("<%GlideX%>", isCN ? (isRtl ? "\u200E多屏助手（GlideX）\u200E\u200F" : "多屏助手（GlideX）") : "GlideX");
            }
            catch (Exception e)
            {
                MiscUtils.WriteSsoExceptionLog(e);
            }

            return result;
        }
    }
}
