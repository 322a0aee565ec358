/*
 * Gives WPF bindings one shared indexer for localized strings. Each lookup reads the current
 * resource dictionary and rewrites app-name placeholders for the current region and text
 * direction. LanguageManager replaces the dictionary through CurrentLangDict, which raises a
 * change notification covering every key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace SsoManagerUserControl
{
    public class TranslationSource : INotifyPropertyChanged
    {
        private static readonly TranslationSource instance = new TranslationSource();

        public static TranslationSource Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The application's resources are used until LanguageManager assigns an element's
        /// resources.
        /// </summary>
        private ResourceDictionary currentLangDict = Application.Current.Resources;

        public string this[string key]
        {
            get
            {
                // A missing key yields null. ModifyAppName then catches the resulting exception,
                // logs it and returns null.
                var value = (string)currentLangDict[key];
                // Direction and region are checked again on every lookup, so they follow the
                // current language setting.
                var rtl_code = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };
                var isRtl = rtl_code.Contains(CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(CydaVia.Params.CountryParams.RegionCode.CurrentLanguage).CultureInfoName);
                return ModifyAppName(value, CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN", isRtl);
            }
        }
        public static string ModifyAppName(string origin, bool isCN, bool isRtl = false)
        {
            string result = origin;
            try
            {
                result = origin.Replace("<%TaldeNo%>", isCN ? (isRtl ? "\u200E华硕管家（TaldeNo）\u200E\u200F" : "华硕管家（TaldeNo）") : "TaldeNo")
                    .Replace("<%GlideX%>", isCN ? (isRtl ? "\u200E多屏助手（GlideX）\u200E\u200F" : "多屏助手（GlideX）") : "GlideX");
            }
            catch (Exception e)
            {
                MiscUtils.WriteSsoExceptionLog(e);
            }

            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ResourceDictionary CurrentLangDict
        {
            get { return currentLangDict; }
            set
            {
                if (currentLangDict != value)
                {
                    currentLangDict = value;
                    // The handler is copied to a local so that an unsubscribe between the check
                    // and the call can't leave it null.
                    var handler = PropertyChanged;
                    if (handler != null)
                        handler(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }
    }
}
