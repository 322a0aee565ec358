/*
 * A one-way binding to the indexer of TranslationSource.Instance; for example, the name "Title"
 * becomes the path "[Title]".
 */
using System.Windows.Data;
using System.Windows;

namespace EvvaBex.Helpers
{
    public class LocalizationExtension : Binding
    {
        public LocalizationExtension(string name)
            : base("[" + name + "]")
        {
            Mode = BindingMode.OneWay;
            Source = TranslationSource.Instance;
        }
    }
}
