/*
 * Serves localized strings to bindings through a string indexer over the current language
 * dictionary. Region-dependent placeholder tokens in a string are replaced with other entries from
 * the same dictionary. When LanguageManager assigns a new dictionary, an all-properties change
 * notification makes every bound string refresh.
 */
using System.ComponentModel;
using System.Windows;

namespace AdvancedExperience
{
    public class TranslationSource : INotifyPropertyChanged
    {
        /// <summary>
        /// Created eagerly, so bindings built by LocalizationExtension all share this one source.
        /// </summary>
        private static readonly TranslationSource instance = new TranslationSource();
        public static TranslationSource Instance
        {
            get { return instance; }
        }
        public string this[string key]
        {
            get
            {
                // A missing key falls to the else branch, which returns null.
                if (currentLangDict[key] != null)
                {
                    // "WW" uses one set of replacement keys. Any other region, including an unset
                    // null, uses the second set. Only the first matching placeholder test is
                    // applied, and it replaces the angle-bracketed form of the token.
                    if (Global.region == "WW")
                    {
                        if (((string)currentLangDict[key]).Contains("%TaldeNo%"))
                            return ((string)currentLangDict[key]).Replace("<%TaldeNo%>", "TaldeNo");
                        else if (((string)currentLangDict[key]).Contains("%GlideX_AppName%"))
                            return ((string)currentLangDict[key]).Replace("<%GlideX_AppName%>", instance.CurrentLangDict["string22-6"].ToString());
                        else if (((string)currentLangDict[key]).Contains("%LinktoTaldeNo_AppName%"))
                            return ((string)currentLangDict[key]).Replace("<%LinktoTaldeNo_AppName%>", instance.CurrentLangDict["string15-53-01"].ToString());
                        else
                            return (string)currentLangDict[key];
                    }
                    else
                    {
                        if (((string)currentLangDict[key]).Contains("%TaldeNo%"))
                            return ((string)currentLangDict[key]).Replace("<%TaldeNo%>", instance.CurrentLangDict["string6-31-4"].ToString());
                        else if (((string)currentLangDict[key]).Contains("%GlideX_AppName%"))
                            return ((string)currentLangDict[key]).Replace("<%GlideX_AppName%>", instance.CurrentLangDict["string22-6-2"].ToString());
                        else if (((string)currentLangDict[key]).Contains("%LinktoTaldeNo_AppName%"))
                            return ((string)currentLangDict[key]).Replace("<%LinktoTaldeNo_AppName%>", instance.CurrentLangDict["string15-53-02"].ToString());
                        else
                            return (string)currentLangDict[key];
                    }
                }
                else
                {
                    return (string)currentLangDict[key];
                }
            }
        }

        /// <summary>
        /// Reads the whole application resource dictionary until LanguageManager assigns a specific
        /// language dictionary. This requires Application.Current to exist when the singleton is
        /// created.
        /// </summary>
        private ResourceDictionary currentLangDict = Application.Current.Resources;

        public ResourceDictionary CurrentLangDict
        {
            get
            {
                return currentLangDict;
            }
            set
            {
                // Assigning the same instance again raises no notification.
                if (currentLangDict != value)
                {
                    currentLangDict = value;
                    PropertyChangedEventHandler handler = this.PropertyChanged;
                    if (handler != null)
                    {
                        // An empty property name tells WPF that all properties changed, including
                        // the indexer, so every "[key]" binding is re-evaluated.
                        handler(this, new PropertyChangedEventArgs(string.Empty));
                    }
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
    }
}
