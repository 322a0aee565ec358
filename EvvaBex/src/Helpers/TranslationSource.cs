using System.Windows;
using System.ComponentModel;

namespace EvvaBex.Helpers
{
    public class TranslationSource : INotifyPropertyChanged
    {
        public static TranslationSource Instance { get; } = new TranslationSource();

        /// <summary>
        /// Captured when Instance is first accessed, so Application.Current must already exist.
        /// </summary>
        private ResourceDictionary currentLangDict = Application.Current.Resources;
        public string this[string key] => (string)currentLangDict[key];

        public ResourceDictionary CurrentLangDict
        {
            get => currentLangDict;
            set
            {
                if (currentLangDict != value)
                {
                    currentLangDict = value;
                    // An empty property name tells WPF that all properties changed, including
                    // every indexer binding.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
