/*
 * Binds one-way to TranslationSource's indexer, so the text follows language switches.
 */
using System.Windows.Data;

namespace AdvancedExperience
{
    class LocalizationExtension : Binding
    {
        public LocalizationExtension(string name) : base("[" + name + "]")
        {
            this.Mode = BindingMode.OneWay;
            this.Source = TranslationSource.Instance;
        }
    }

}
