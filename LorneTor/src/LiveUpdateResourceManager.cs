/*
 * Resolves localized UI strings from the embedded resource set, trying the current culture first
 * and then en-us, and fills the <%TaldeNo%> placeholder according to the web API region. Each
 * constructor turns a language code into a culture name, either from the stored setting or from
 * the code passed in. It writes that name and a matching flow direction into the shared
 * LiveUpdateManager.Instance state, then builds the lookup culture from that shared value. The
 * parameterless constructor normalizes only when currentLang is still empty, so it reuses whatever
 * an earlier instance stored. ThemeChangedEventArgs is a plain event payload holding two integers.
 */
using System;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Globalization;
using Windows.Storage;
using System.Windows;

namespace LorneTor
{
    /// <summary>
    /// Carries a style and a theme value as plain ints, set through the constructor and publicly
    /// settable afterwards.
    /// </summary>
    public class ThemeChangedEventArgs : EventArgs
    {
        public int Style
        {
            get; set;
        }
        public int Theme
        {
            get; set;
        }
        public ThemeChangedEventArgs(int style, int theme)
        {
            Style = style;
            Theme = theme;
        }
    }


    /// <summary>
    /// Loads localized strings for the culture in LiveUpdateManager.Instance.currentLang and fills
    /// the &lt;%TaldeNo%&gt; placeholder according to the web API region. Constructing an
    /// instance can overwrite the shared currentLang and currentFlowDirection, so the most recent
    /// parse decides the layout direction for everything that reads them.
    /// </summary>
    public class LiveUpdateResourceManager
    {
        /// <summary>
        /// Both constructors assign this before anything else can call GetString, and the same
        /// resource base name is used in each.
        /// </summary>
        private ResourceManager rm = null;

        /// <summary>
        /// Primary lookup culture: each constructor replaces it from the shared currentLang, and
        /// GetString(key, langCode) swaps it only for the duration of one call.
        /// </summary>
        private CultureInfo culture = new CultureInfo("en-us");
        /// <summary>
        /// Fallback culture, used when the primary lookup returns null or an empty string.
        /// </summary>
        private CultureInfo defaultCulture = new CultureInfo("en-us");
        #region Constructor

        public LiveUpdateResourceManager()
        {
            // The stored setting is read only when no language has been set yet; otherwise the
            // shared value is kept as it is, and the flow direction is not recomputed.
            if (string.IsNullOrEmpty(LiveUpdateManager.Instance.currentLang))
            {
                var langCode = GetDefaultLangCode();
                parsePluginLanguageCode(langCode);
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, categoryName: "LiveUpdateResourceManager", message: "PluginLanguageCode: " + langCode + " currentLangCode: " + LiveUpdateManager.Instance.currentLang, "LiveUpdateResourceManager");
            }
            rm = new ResourceManager("LiveUpdate.LiveUpdatePage_v2.Resources._LiveUpdate_Resource", Assembly.GetExecutingAssembly());
            // No try surrounds this, so a normalized code that CultureInfo rejects makes
            // construction throw.
            culture = new CultureInfo(LiveUpdateManager.Instance.currentLang);
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one always normalizes, so it overwrites the
        /// shared currentLang and flow direction even when they are already set.
        /// </summary>
        public LiveUpdateResourceManager(string langCodeFromMain)
        {
            parsePluginLanguageCode(langCodeFromMain);
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, categoryName: "LiveUpdateResourceManager", message: "PluginLanguageCode: " + langCodeFromMain + " currentLangCode: " + LiveUpdateManager.Instance.currentLang, "LiveUpdateResourceManager(string langCodeFromMain)");
            rm = new ResourceManager("LiveUpdate.LiveUpdatePage_v2.Resources._LiveUpdate_Resource", Assembly.GetExecutingAssembly());
            culture = new CultureInfo(LiveUpdateManager.Instance.currentLang);
        }

        #endregion

        #region Method

        /// <summary>
        /// A null or empty value falls back to en-us, and the placeholder is then replaced. For
        /// example, "Get &lt;%TaldeNo%&gt;" outside the CN region becomes "Get TaldeNo". A key
        /// missing in both cultures leaves value null, so Replace throws and the catch logs it and
        /// returns an empty string. Any resource lookup failure takes the same path.
        /// </summary>
        public string GetString(string key)
        {
            string value = string.Empty;
            try
            {
                value = rm.GetString(key, culture);
                if (string.IsNullOrEmpty(value))
                {
                    value = rm.GetString(key, defaultCulture);
                }

                // Only the CN region gets the localized product name. Every other region gets the
                // literal TaldeNo.
                if (LiveUpdateManager.Instance.currentWebApiRegion == "CN")
                {
                    // The localized name is looked up only in the primary culture, with no en-us
                    // fallback.
                    string taldeNoStringInCN = rm.GetString("TaldeNoInCNStr", culture);

                    // This checks the shared currentLang, not the culture field, so a call through
                    // GetString(key, langCode) adds marks based on the shared language rather than
                    // the requested one.
                    if (LiveUpdateManager.Instance.currentLang.Contains("ar-SA") || LiveUpdateManager.Instance.currentLang.Contains("he-IL"))
                    {
                        // Wraps the name in U+200E (left-to-right mark) and U+200F (right-to-left
                        // mark), so the bidi algorithm sees explicit directional marks at both
                        // ends.
                        taldeNoStringInCN = "\u200E" + taldeNoStringInCN + "\u200F";
                    }

                    // Asking for the name key itself returns the name with its marks instead of
                    // the raw resource value.
                    if (key == "TaldeNoInCNStr")
                    {
                        value = taldeNoStringInCN;
                    }
                    else
                    {
                        value = value.Replace("<%TaldeNo%>", taldeNoStringInCN);
                    }
                }
                else
                {
                    value = value.Replace("<%TaldeNo%>", "TaldeNo");
                }

                return value;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, categoryName: "LiveUpdateResourceManager", ex.Message, "GetString(" + key + ")", exceptionStackTrace: ex.StackTrace);
            }

            return string.Empty;
        }

        /// <summary>
        /// GetString in another language, such as the one shown before a language switch.
        /// </summary>
        public string GetString(string key, string langCode)
        {
            // The finally block restores the saved culture even if CultureInfo throws. An invalid
            // langCode escapes this method, because only the inner GetString catches exceptions.
            CultureInfo shown = culture;
            try
            {
                // langCode is not passed through parsePluginLanguageCode, so it must already be a
                // full culture name.
                culture = new CultureInfo(langCode);
                return GetString(key);
            }
            finally
            {
                culture = shown;
            }
        }

        /// <summary>
        /// Returns the stored PluginLanguageCode, or en-us when the key is absent. A stored value
        /// that is not a string fails the cast.
        /// </summary>
        private string GetDefaultLangCode()
        {
            ApplicationDataContainer localSettings = ApplicationData.Current.LocalSettings;
            if (localSettings.Values.ContainsKey("PluginLanguageCode"))
            {
                return (string)localSettings.Values["PluginLanguageCode"];
            }

            return "en-us";
        }

        /// <summary>
        /// Normalizes a code in three stages: a bare or script-tagged code becomes a regional
        /// culture, a comma list is reduced to one known entry, and the result sets the culture
        /// name and flow direction. The outcome goes into shared state, not a return value.
        /// </summary>
        private void parsePluginLanguageCode(string languageCode)
        {
            string cultureLangCode = "en-us";
            // Only these exact codes are expanded. Any other value, including "pt", passes through
            // unchanged.
            if (languageCode == "ar") { languageCode = "ar-SA"; }
            else if (languageCode == "en") { languageCode = "en-US"; }
            else if (languageCode == "cs") { languageCode = "cs-CZ"; }
            else if (languageCode == "da") { languageCode = "da-DK"; }
            else if (languageCode == "nl") { languageCode = "nl-NL"; }
            else if (languageCode == "fi") { languageCode = "fi-FI"; }
            else if (languageCode == "fr") { languageCode = "fr-FR"; }
            else if (languageCode == "de") { languageCode = "de-DE"; }
            else if (languageCode == "he") { languageCode = "he-IL"; }
            else if (languageCode == "hu") { languageCode = "hu-HU"; }
            else if (languageCode == "id") { languageCode = "id-ID"; }
            else if (languageCode == "it") { languageCode = "it-IT"; }
            else if (languageCode == "ja") { languageCode = "ja-JP"; }
            else if (languageCode == "ko") { languageCode = "ko-KR"; }
            else if (languageCode == "nb") { languageCode = "nb-NO"; }
            else if (languageCode == "pl") { languageCode = "pl-PL"; }
            else if (languageCode == "ro") { languageCode = "ro-RO"; }
            else if (languageCode == "ru") { languageCode = "ru-RU"; }
            else if (languageCode == "sk") { languageCode = "sk-SK"; }
            else if (languageCode == "es") { languageCode = "es-ES"; }
            else if (languageCode == "sv") { languageCode = "sv-SE"; }
            else if (languageCode == "th") { languageCode = "th-TH"; }
            else if (languageCode == "tr") { languageCode = "tr-TR"; }
            else if (languageCode == "uk") { languageCode = "uk-UA"; }
            else if (languageCode == "vi") { languageCode = "vi-VN"; }
            else if (languageCode == "el") { languageCode = "el-GR"; }
            else if (languageCode == "zh-Hant") { languageCode = "zh-TW"; }
            else if (languageCode == "zh-Hant-HK") { languageCode = "zh-TW"; }
            else if (languageCode == "zh-Hans-CN") { languageCode = "zh-CN"; }

            // Each check needs a preceding comma, so the first entry of a list never matches. When
            // several entries match, the order of this chain decides, not the order in the list.
            // For example, "fr-FR,de-DE,ja-JP" has no ",fr-FR", so the de-DE check wins before
            // ja-JP is tested. A list with no match stays whole.
            if (languageCode.Contains(",ar-SA")) { languageCode = "ar-SA"; }
            else if (languageCode.Contains(",en-US")) { languageCode = "en-US"; }
            else if (languageCode.Contains(",cs-CZ")) { languageCode = "cs-CZ"; }
            else if (languageCode.Contains(",da-DK")) { languageCode = "da-DK"; }
            else if (languageCode.Contains(",nl-NL")) { languageCode = "nl-NL"; }
            else if (languageCode.Contains(",fi-FI")) { languageCode = "fi-FI"; }
            else if (languageCode.Contains(",fr-FR")) { languageCode = "fr-FR"; }
            else if (languageCode.Contains(",de-DE")) { languageCode = "de-DE"; }
            else if (languageCode.Contains(",he-IL")) { languageCode = "he-IL"; }
            else if (languageCode.Contains(",hu-HU")) { languageCode = "hu-HU"; }
            else if (languageCode.Contains(",id-ID")) { languageCode = "id-ID"; }
            else if (languageCode.Contains(",it-IT")) { languageCode = "it-IT"; }
            else if (languageCode.Contains(",ja-JP")) { languageCode = "ja-JP"; }
            else if (languageCode.Contains(",ko-KR")) { languageCode = "ko-KR"; }
            else if (languageCode.Contains(",nb-NO")) { languageCode = "nb-NO"; }
            else if (languageCode.Contains(",pl-PL")) { languageCode = "pl-PL"; }
            else if (languageCode.Contains(",pt-BR")) { languageCode = "pt-BR"; }
            else if (languageCode.Contains(",pt-PT")) { languageCode = "pt-PT"; }
            else if (languageCode.Contains(",ro-RO")) { languageCode = "ro-RO"; }
            else if (languageCode.Contains(",ru-RU")) { languageCode = "ru-RU"; }
            else if (languageCode.Contains(",sk-SK")) { languageCode = "sk-SK"; }
            else if (languageCode.Contains(",es-ES")) { languageCode = "es-ES"; }
            else if (languageCode.Contains(",sv-SE")) { languageCode = "sv-SE"; }
            else if (languageCode.Contains(",th-TH")) { languageCode = "th-TH"; }
            else if (languageCode.Contains(",tr-TR")) { languageCode = "tr-TR"; }
            else if (languageCode.Contains(",uk-UA")) { languageCode = "uk-UA"; }
            else if (languageCode.Contains(",vi-VN")) { languageCode = "vi-VN"; }
            else if (languageCode.Contains(",el-GR")) { languageCode = "el-GR"; }
            else if (languageCode.Contains(",zh-TW")) { languageCode = "zh-TW"; }
            else if (languageCode.Contains(",zh-CN")) { languageCode = "zh-CN"; }

            // ar-EG, ar-AE and ar-SA all collapse to ar-SA. Arabic and he-IL get right-to-left
            // flow, and every other code keeps its name and gets left-to-right flow. For example,
            // "ar" becomes "ar-SA" and sets right-to-left.
            switch (languageCode)
            {
                case "ar-EG":
                case "ar-AE":
                case "ar-SA":
                    cultureLangCode = "ar-SA";
                    LiveUpdateManager.Instance.currentFlowDirection = FlowDirection.RightToLeft;
                    break;
                case "he-IL":
                    cultureLangCode = "he-IL";
                    LiveUpdateManager.Instance.currentFlowDirection = FlowDirection.RightToLeft;
                    break;
                default:
                    cultureLangCode = languageCode;
                    LiveUpdateManager.Instance.currentFlowDirection = FlowDirection.LeftToRight;
                    break;
            }

            // This shared value is what both constructors read when they build the lookup culture.
            LiveUpdateManager.Instance.currentLang = cultureLangCode;
        }
        #endregion
    }
}
